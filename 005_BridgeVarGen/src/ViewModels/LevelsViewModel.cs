/*
 * Keeps a bridge's road line and terrain line, each loaded from a two-column CSV file, together
 * with the P1 range and the terrain mode for the outer supports, and draws them on the levels
 * canvas with the obstacles and the bridge area. Setters for the range, the terrain mode and the
 * designed levels call DrawPicture. DrawPicture raises AnyLevelsDataChanged and sets DrawingIsOK
 * to true when it finishes, while OnAnyObstaclesDataChanged sets DrawingIsOK back to false. An
 * import asks before clearing an already loaded line, reads and checks the CSV, appends the
 * points, sets the loaded flag and, for the road line, derives the designed terrain levels. The
 * firstStart flag holds back events and drawing until the constructor has finished.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Models;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BridgeVarGen.ViewModels
{

    /// <summary>
    /// Most properties forward to the Levels model held by the base class, so the model stays the
    /// single store of the data.
    /// </summary>
    public class LevelsViewModel : ViewModelBase<Levels>
    {
        /// <summary>
        /// Text file in the base directory from FilesOper that keeps the last CSV folder, so the
        /// next file dialog opens there.
        /// </summary>
        private readonly string lastPathFile;
        /// <summary>
        /// True once DrawPicture has finished and false when the picture is out of date. The
        /// constructor's reading mode and later obstacle changes set it.
        /// </summary>
        private bool _drawingIsOK;
        /// <summary>
        /// Created on the first draw and reused for every later draw.
        /// </summary>
        private DraftDesigner? draftDesigner;
        /// <summary>
        /// True only while the constructor runs, so neither OnAnyLevelsDataChanged nor DrawPicture
        /// acts during construction.
        /// </summary>
        private bool firstStart;
        /// <summary>
        /// Collection handed in by the owner and read on every draw. This class only reads it.
        /// </summary>
        private readonly ObservableCollection<IObstacle>? ObstaclesList;
        public System.Windows.Input.ICommand ImportRoadLineCommand { get; }
        public System.Windows.Input.ICommand ImportTerrainCommand { get; }
        public System.Windows.Input.ICommand RedrawCommand { get; }
        /// <summary>
        /// Raised by OnAnyLevelsDataChanged: on each DrawPicture after construction, when a point
        /// collection is replaced, and when DrawingIsOK turns false.
        /// </summary>
        public event System.EventHandler? AnyLevelsDataChanged;
        /// <summary>
        /// Assigning a new collection raises AnyLevelsDataChanged but sends no NotifyChange.
        /// Imports fill the existing collection in place and never call this setter.
        /// </summary>
        public CDMKolekcjaPunktow RoadLinePoints
        {
            get => Model.RoadLinePoints;
            set
            {
                Model.RoadLinePoints = value;
                OnAnyLevelsDataChanged();
            }
        }
        public CDMKolekcjaPunktow TerrainLinePoints
        {
            get => Model.TerrainLinePoints;
            set
            {
                Model.TerrainLinePoints = value;
                OnAnyLevelsDataChanged();
            }
        }
        /// <summary>
        /// These flags pass straight to the model and raise no notification; UpdateLineFlags sets
        /// them after a successful import.
        /// </summary>
        public bool RoadLineAlreadyLoaded { get => Model.RoadLineAlreadyLoaded; set { Model.RoadLineAlreadyLoaded = value; } }
        public bool TerrainLineAlreadyLoaded { get => Model.TerrainLineAlreadyLoaded; set { Model.TerrainLineAlreadyLoaded = value; } }
        /// <summary>
        /// The equality check stops repeated notifications. Only a change to false raises
        /// AnyLevelsDataChanged, because a change to true comes from DrawPicture, which has already
        /// raised it.
        /// </summary>
        public bool DrawingIsOK
        {
            get => _drawingIsOK;
            set
            {
                if (_drawingIsOK == value)
                    return;

                _drawingIsOK = value;
                NotifyChange(nameof(DrawingIsOK));

                if (!_drawingIsOK)
                    OnAnyLevelsDataChanged();
            }
        }
        /// <summary>
        /// Storing the range recomputes P1_minKM in the model. The picture is redrawn without
        /// centering, and only when a road line with at least two points is loaded.
        /// </summary>
        public int P1_minRange
        {
            get => Model.P1_minRange;
            set
            {
                Model.P1_minRange = value;
                NotifyChange(nameof(P1_minRange));
                P1_minKM = Model.CalculateP1MinMaxKM(true);
                if (RoadLineAlreadyLoaded && RoadLinePoints != null)
                {
                    if (RoadLinePoints?.Count > 1) DrawPicture(false);
                }
            }
        }
        /// <summary>
        /// Same steps as P1_minRange, but CalculateP1MinMaxKM(false) gives the upper station.
        /// </summary>
        public int P1_maxRange
        {
            get => Model.P1_maxRange;
            set
            {
                Model.P1_maxRange = value;
                NotifyChange(nameof(P1_maxRange));
                P1_maxKM = Model.CalculateP1MinMaxKM(false);
                if (RoadLineAlreadyLoaded && RoadLinePoints != null)
                {
                    if (RoadLinePoints?.Count > 1) DrawPicture(false);
                }
            }
        }
        /// <summary>
        /// These station values send no change notification; the redraw started by the range
        /// setters shows them.
        /// </summary>
        public int P1_minKM { get => Model.P1_minKM; set { Model.P1_minKM = value; } }
        public int P1_maxKM { get => Model.P1_maxKM; set { Model.P1_maxKM = value; } }
        /// <summary>
        /// Redraws only on a real change, which avoids a redraw when the same value is set again;
        /// the view is not recentered.
        /// </summary>
        public OuterSupportsTerrainDefinition TerrainDefForOuterSup
        {
            get { return Model.TerrainDefForOuterSup; }
            set
            {
                if (value != Model.TerrainDefForOuterSup)
                {
                    Model.TerrainDefForOuterSup = value;
                    NotifyChange(nameof(TerrainDefForOuterSup));
                    DrawPicture(false);
                }
            }
        }
        public double DesignedTerrainLevel_left
        {
            get => Model.DesignedTerrainLevel_left;
            set
            {
                Model.DesignedTerrainLevel_left = value;
                NotifyChange(nameof(DesignedTerrainLevel_left));
                // The designed levels appear only in designedTerrain mode, so in other modes a change is
                // stored without a redraw.
                if (TerrainDefForOuterSup == OuterSupportsTerrainDefinition.designedTerrain) DrawPicture(false);
            }
        }
        public double DesignedTerrainLevel_right
        {
            get => Model.DesignedTerrainLevel_right;
            set
            {
                Model.DesignedTerrainLevel_right = value;
                NotifyChange(nameof(DesignedTerrainLevel_right));
                if (TerrainDefForOuterSup == OuterSupportsTerrainDefinition.designedTerrain) DrawPicture(false);
            }
        }

        /// <summary>
        /// The constructor sets DrawingIsOK while firstStart is true, so even a false value raises
        /// no AnyLevelsDataChanged during construction.
        /// </summary>
        public LevelsViewModel(Levels model, ObservableCollection<IObstacle> ObstaclesList) : base(model)
        {
            firstStart = true;
            this.ObstaclesList = ObstaclesList;
            ImportRoadLineCommand = new RelayCommand(ImportRoadLine);
            ImportTerrainCommand = new RelayCommand(ImportTerrain);
            // RedrawCommand takes the center flag as its command parameter.
            RedrawCommand = new RelayCommand<bool>(DrawPicture);

            string dllDirectory = FilesOper.GiveAndCreateBaseDirectory();
            lastPathFile = Path.Combine(dllDirectory, "lastLevelsPath.txt");

            // In BridgeCadJSON reading mode the picture counts as valid from the start; in other
            // modes it starts as needing a draw.
            if (App.StartupContext.DataReadingMode == DataReading.BridgeCadJSON) DrawingIsOK = true;
            else DrawingIsOK = false;

            // From here on, data changes raise AnyLevelsDataChanged and DrawPicture can draw.
            firstStart = false;
        }
        public void OnAnyLevelsDataChanged()
        {
            if (!firstStart) AnyLevelsDataChanged?.Invoke(this, System.EventArgs.Empty);
        }
        /// <summary>
        /// ImportLineData catches its own GeneratorExceptions, so the stations are recomputed and
        /// the centered redraw runs even when the user cancels or the import fails.
        /// </summary>
        private void ImportRoadLine()
        {
            ImportLineData(
                LineType.roadLine,
                RoadLineAlreadyLoaded,
                RoadLinePoints,
                "Niweleta została już wczytana",
                "Wczytywanie nowej niwelety",
                "Wybierz plik CSV z niweletą drogi"
            );

            P1_minKM = Model.CalculateP1MinMaxKM(true);
            P1_maxKM = Model.CalculateP1MinMaxKM(false);
            DrawPicture(true);
        }
        /// <summary>
        /// Like ImportRoadLine, but the stations are not recomputed because they follow the road
        /// line only.
        /// </summary>
        private void ImportTerrain()
        {
            ImportLineData(
                LineType.terrainLine,
                TerrainLineAlreadyLoaded,
                TerrainLinePoints,
                "Linia terenu została już wczytana",
                "Wczytywanie nowego terenu",
                "Wybierz plik CSV z danymi terenu"
            );

            DrawPicture(true);
        }
        /// <summary>
        /// Only GeneratorException is caught and shown as a warning notification; any other
        /// exception reaches the caller.
        /// </summary>
        private void ImportLineData(
            LineType type,
            bool lineAlreadyExists,
            CDMKolekcjaPunktow points,
            string? text1,
            string? text2,
            string? text3
        )
        {
            try
            {
                ImportLineDataInternal(
                    type,
                    lineAlreadyExists,
                    points,
                    text1,
                    text2,
                    text3
                );
            }
            catch (GeneratorException e)
            {
                NotificationService.Instance.Warning(e.Message);
            }
        }
        /// <summary>
        /// The steps run in this order: confirm a reload, pick a file, read it, check its shape,
        /// append the points, set the flag, then derive levels. If the line is not loaded yet,
        /// result stays Yes and no question is asked; if the user answers No, nothing changes.
        /// </summary>
        private void ImportLineDataInternal(
            LineType type,
            bool lineAlreadyExists,
            CDMKolekcjaPunktow points,
            string? text1,
            string? text2,
            string? text3
        )
        {
            Guard.NotNull(points, "ERR_NULL_REFERENCE", "Kolekcja punktów jest nullem.");

            MessageBoxResult result = MessageBoxResult.Yes;

            if (lineAlreadyExists && points != null)
            {
                result = MessageBox.Show(
                    text1 + ". Czy usunąć istniejące dane, by umożliwić ponowne podegranie pliku?",
                    text2 ?? "",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning
                );

                if (result == MessageBoxResult.Yes)
                {
                    // Clears the shared collection in place, so the model keeps the same object
                    // that later gets the new points.
                    points.listaPkt.Clear();
                }
            }

            if (result != MessageBoxResult.Yes)
                return;

            // Both the stored folder and the path of the file that stores it go to the dialog.
            string? lastPath = FilesOper.GetLastDirectory(lastPathFile);

            string? filePath = FilesOper.OpenFileDialog_CSV(
                text3 ?? "",
                lastPath,
                lastPathFile
            );

            // A cancelled or empty choice ends the import with no further change.
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            Guard.FileExists(filePath);

            // ---------------------------------
            // ASSEMBLE AND READ
            // ---------------------------------
            const int correctColumnDataNr = 2;
            const int correctMinRowDataNr = 3;

            List<List<string>>? data = FilesOper.ReadCSVfile(filePath);

            Guard.NotNull(data, "ERR_CSV_READ", "Nie udało się odczytać pliku CSV: " + filePath);

            // Runs before the checks below, so they see the data after this call.
            FilesOper.ClearDataFromEmptyStrings(data, correctColumnDataNr);

            Guard.IsTrue(
                data.Count >= correctMinRowDataNr,
                "ERR_CSV_STRUCTURE",
                $"Plik CSV musi zawierać minimum {correctMinRowDataNr} wiersze."
            );

            // Only the header row must have exactly two columns; each data row is checked in
            // LoadPointsFromCsv for at least two.
            Guard.IsTrue(
                data[0].Count == correctColumnDataNr,
                "ERR_CSV_STRUCTURE",
                $"Plik CSV musi zawierać {correctColumnDataNr} kolumny."
            );

            // The points go into the collection before the flag is set and before
            // UpdateTerrainLevels reads the first and last point.
            LoadPointsFromCsv(data, points, correctColumnDataNr);
            UpdateLineFlags(type);
            UpdateTerrainLevels(type, points);

            string label = type == LineType.terrainLine ? "terenu" : "niwelety";

            NotificationService.Instance.Success(
                "Pomyślnie zaimportowano dane " + label
            );
        }
        /// <summary>
        /// Appends one point per data row, from index 1 so the header is skipped. Row numbers in
        /// messages are 1-based and count the header, so i = 1 is reported as row 2.
        /// </summary>
        private void LoadPointsFromCsv(
            List<List<string>> data,
            CDMKolekcjaPunktow points,
            int correctColumnDataNr
        )
        {
            for (int i = 1; i < data.Count; i++) // start from 1 (skip header)
            {
                List<string> row = data[i];

                Guard.NotNull(
                    row,
                    "ERR_CSV_STRUCTURE",
                    $"Wiersz {i + 1} jest nullem."
                );

                Guard.IsTrue(
                    row.Count >= correctColumnDataNr,
                    "ERR_CSV_STRUCTURE",
                    $"Wiersz {i + 1} ma niepoprawną liczbę kolumn."
                );

                double X = HelpMet.ConvertToDouble(string.Format("{0:F2}", row[0]));
                double Y = HelpMet.ConvertToDouble(string.Format("{0:F2}", row[1]));

                // X is floored to an integer and Y keeps its fraction: an X of 1234.56 with a Y of
                // 210.40 gives the point (1234, 210.40).
                CDMPunkt point = new CDMPunkt(
                    (int)System.Math.Floor(X),
                    Y
                );

                Guard.NotNull(
                    point,
                    "ERR_NULL_REFERENCE",
                    $"Nie udało się utworzyć punktu dla wiersza {i + 1}."
                );

                points.Add(point);
            }
        }
        /// <summary>
        /// Marks the line as loaded so the next import of the same type asks before clearing it.
        /// </summary>
        private void UpdateLineFlags(LineType type)
        {
            if (type == LineType.roadLine)
                RoadLineAlreadyLoaded = true;

            if (type == LineType.terrainLine)
                TerrainLineAlreadyLoaded = true;
        }
        /// <summary>
        /// Only road lines with at least two points change the designed levels, so a terrain import
        /// leaves them as they are.
        /// </summary>
        private void UpdateTerrainLevels(
            LineType type,
            CDMKolekcjaPunktow points
        )
        {
            if (type != LineType.roadLine)
                return;

            Guard.NotNull(
                points,
                "ERR_NULL_REFERENCE",
                "Kolekcja punktów jest nullem."
            );

            if (points.Count <= 1)
                return;

            Guard.NotNull(
                points.listaPkt.FirstOrDefault(),
                "ERR_NULL_REFERENCE",
                "Brak pierwszego punktu."
            );

            Guard.NotNull(
                points.listaPkt.LastOrDefault(),
                "ERR_NULL_REFERENCE",
                "Brak ostatniego punktu."
            );

            // Each designed terrain level starts 5 below its end of the road line. A road starting
            // at 210.40 gives a left level of 205.40. The setters redraw only in designedTerrain mode.
            DesignedTerrainLevel_left =
                points.listaPkt[0].Y - 5;

            DesignedTerrainLevel_right =
                points.listaPkt.Last().Y - 5;
        }
        /// <summary>
        /// Returns early when CanvasBaseLevels is null or during construction. The parts are built
        /// in this order: lines, designed terrain, obstacles, bridge area. The obstacles must come
        /// before the bridge area because they give the depth that sizes the area.
        /// </summary>
        public void DrawPicture(bool center)
        {
            if (CanvasBaseLevels == null)
                return;

            if (firstStart)
                return;

            OnAnyLevelsDataChanged();

            // The actual canvas size, truncated to whole units, sets up every element set below.
            int canvasH = (int)CanvasLevels.ActualHeight;
            int canvasW = (int)CanvasLevels.ActualWidth;

            Skala scale = Options.DrawingInLevelsScale;
            Jednostki units = Jednostki.zycie;
            double coordX = 0.5;
            double coordY = 0.5;

            double offsetX = 0.0; // offset for road/terrain lines
            double offsetY = 0.0; // offset for road/terrain lines
            ElementyDoNarysowania elementyDoNarysowania = GiveLineElementsToDraw(
                canvasH, canvasW, coordX, coordY, scale, units, ref offsetX, ref offsetY);

            if (TerrainDefForOuterSup == OuterSupportsTerrainDefinition.designedTerrain)
            {
                ElementyDoNarysowania elementyTeren = GiveDesignedTerrainLinesToDraw(
                    canvasH, canvasW, coordX, coordY, scale, units, offsetX, offsetY);
                elementyDoNarysowania += elementyTeren;
            }

            CadDocument? CAD = null;
            // Starts at 0, so obstacles raise it only with positive depths below the reference
            // height.
            double maxOffYBelowRoadLine = 0.0;

            List<ElementyDoNarysowania> obstacleElements = GiveObstaclesToDraw(
            canvasH, canvasW, coordX, coordY, scale, units, offsetX, offsetY, CAD, ref maxOffYBelowRoadLine);

            foreach (ElementyDoNarysowania elementy in obstacleElements)
            {
                elementyDoNarysowania += elementy;
            }

            ElementyDoNarysowania elemWaznosciMostu = GiveBridgeAreaToDraw(
                canvasH, canvasW, coordX, coordY, scale, units, offsetX, offsetY, maxOffYBelowRoadLine);

            elementyDoNarysowania += elemWaznosciMostu;


            // The set is drawn even when it holds no lines, so the canvas shows the current state.
            draftDesigner ??= new DraftDesigner();
            draftDesigner.DrawOnCanvas(
                CanvasLevels, elementyDoNarysowania, null
            );

            #region wycentrowanie rysunku
            // Imports pass true to fit the drawing to the view; property setters pass false and
            // keep the user's view.
            if (center == true)
            {
                Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasLevels, CanvasBaseLevels, true, false);
            }
            #endregion
            // Set last, so a draw that fails earlier leaves the flag as it was.
            DrawingIsOK = true;
        }
        public void CenterMyCanvas()
        {
            Draftsman.WysrodkujOrazSkalujMyCanvasa(CanvasLevels, CanvasBaseLevels, true, false);
        }
        /// <summary>
        /// Computes the reference offsets and returns them through the ref parameters for the other
        /// parts. offsetY comes from the middle heights: a road spanning 200–210 (middle 205) with
        /// terrain spanning 190–200 (middle 195) gives 200. A middle height of exactly 0 counts as
        /// no line. offsetX is the first road X.
        /// </summary>
        public ElementyDoNarysowania GiveLineElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, LC_Szkicowniki.Skala scale, Jednostki units, ref double offsetX, ref double offsetY)
        {
            ElementyDoNarysowania elementyDoNarysowania = new(canvasH, canvasW, coordX, coordY, units, scale);
            double roadY = GiveMiddleHeightValue(RoadLinePoints);
            double terrainY = GiveMiddleHeightValue(TerrainLinePoints);

            if (roadY != 0 && terrainY != 0)
            {
                offsetY = (roadY + terrainY) / 2.0;
            }
            else if (roadY != 0)
            {
                offsetY = roadY;
            }
            else if (terrainY != 0)
            {
                offsetY = terrainY;
            }
            else
            {
                offsetY = 0;
            }
            if (RoadLinePoints != null && RoadLinePoints.Count > 0)
            {
                offsetX = RoadLinePoints.listaPkt[0].X;
                // The drawn copy is shifted by offsetX and offsetY and passed through
                // OdwrocZnakWspY; RoadLinePoints itself stays unchanged.
                CDMKolekcjaPunktow punktyWOffsetRoad = RoadLinePoints.PolarL(offsetX, false).PolarD(-offsetY, false).OdwrocZnakWspY();
                elementyDoNarysowania.DodajPolilinie(punktyWOffsetRoad, ba: Options.brushLineRoute, szerokoscBazowa: 1.0, szerokoscLinii: 1.0);
                CDMPunkt pt1 = punktyWOffsetRoad.listaPkt[0];
                CDMPunkt pt2 = RoadLinePoints.listaPkt[0];
                // Labels use the unshifted model point, so the marks show real levels rounded to 2
                // decimals while the positions come from the shifted copy.
                elementyDoNarysowania.DodajZnakKoty(pt1, Math.Round(pt2.Y, 2), 1.5, 0.5, 10, 16, Brushes.Black, Options.brushLineRoute, Brushes.Black, false, true, 5, 50, "", 2);
                elementyDoNarysowania.DodajZnakKoty(punktyWOffsetRoad.listaPkt.Last(), Math.Round(RoadLinePoints.listaPkt.Last().Y, 2), 1.5, 0.5, 10, 16, Brushes.Black, Options.brushLineRoute, Brushes.Black, false, true, 5, 50, "", 2);
                // A short vertical tick above the start, with the start station to one decimal
                // written next to it.
                elementyDoNarysowania.DodajLinie(pt1.PolarG(5), pt1.PolarG(9), Options.brushLineRoute, 0.7);

                elementyDoNarysowania.DodajTekst(
                    pt1.PolarG(10).PolarP(0.5, false),
                    Options.brushLineRoute,
                    Brushes.Transparent,
                    Brushes.Transparent,
                    strokeThickness: 1.0,
                    fontSize: 10.0,
                    text: $"{pt2.X:F1}",
                    alignmentWidth: 50,
                    textRotation: 16
                );
                // The same tick and station text at the last road point.
                CDMPunkt ptL1 = punktyWOffsetRoad.listaPkt.Last();
                CDMPunkt ptL2 = RoadLinePoints.listaPkt.Last();
                elementyDoNarysowania.DodajLinie(ptL1.PolarG(5), ptL1.PolarG(9), Options.brushLineRoute, 0.7);
                elementyDoNarysowania.DodajTekst(
                    ptL1.PolarG(10).PolarP(0.5, false),
                    Options.brushLineRoute,
                    Brushes.Transparent,
                    Brushes.Transparent,
                    strokeThickness: 1.0,
                    fontSize: 10.0,
                    text: $"{ptL2.X:F1}",
                    alignmentWidth: 50,
                    textRotation: 16
                );
            }
            if (TerrainLinePoints != null && TerrainLinePoints.Count > 0)
            {
                // The terrain start becomes the origin only when no road line is loaded.
                if (RoadLinePoints == null || RoadLinePoints.Count == 0) offsetX = TerrainLinePoints.listaPkt[0].X;
                // Uses the same offsets as the road line so both lines line up vertically and
                // horizontally on the canvas.
                CDMKolekcjaPunktow punktyWOffsetTerrain = TerrainLinePoints.PolarL(offsetX, false).PolarD(-offsetY, false).OdwrocZnakWspY();
                elementyDoNarysowania.DodajPolilinie(punktyWOffsetTerrain, ba: Options.brushLineTerrain, szerokoscBazowa: 1.0, szerokoscLinii: 1.0);
                CDMPunkt pt1 = punktyWOffsetTerrain.listaPkt[0];
                CDMPunkt pt2 = TerrainLinePoints.listaPkt[0];
                // Terrain marks differ from road marks only in size and brush, and they have no
                // station ticks.
                elementyDoNarysowania.DodajZnakKoty(pt1, Math.Round(pt2.Y, 2), 1.5, 0.5, 8, 16, Brushes.Black, Options.brushLineTerrain, Brushes.Black, false, true, 5, 50, "", 1);
                elementyDoNarysowania.DodajZnakKoty(punktyWOffsetTerrain.listaPkt.Last(), Math.Round(TerrainLinePoints.listaPkt.Last().Y, 2), 1.5, 0.5, 8, 16, Brushes.Black, Options.brushLineTerrain, Brushes.Black, false, true, 5, 50, "", 1);
            }
            return elementyDoNarysowania;
        }
        /// <summary>
        /// Draws a 7-unit level line with its elevation mark 5 units outside each end of the P1
        /// range. It returns an empty set unless there are at least two road points and
        /// designedTerrain mode is on. With offsetX 1000, P1_minKM 1020 and P1_maxKM 1080, p1 sits
        /// 15 units right of pt1.X and p2 sits 85 right.
        /// </summary>
        public ElementyDoNarysowania GiveDesignedTerrainLinesToDraw(int canvasH, int canvasW, double coordX, double coordY, LC_Szkicowniki.Skala scale, Jednostki units, double offsetX, double offsetY)
        {
            ElementyDoNarysowania result = new(canvasH, canvasW, coordX, coordY, units, scale);
            if (RoadLinePoints == null || RoadLinePoints.Count < 2 || TerrainDefForOuterSup != OuterSupportsTerrainDefinition.designedTerrain)
                return result;
            CDMPunkt pt1 = RoadLinePoints.listaPkt[0].PolarL(offsetX, false);

            // Same vertical transform as the lines: subtract offsetY, then negate.
            double y1 = -(DesignedTerrainLevel_left - offsetY);
            CDMPunkt p1 = new(pt1.X + P1_minKM - offsetX - 5, y1);
            result.DodajLinie(p1, p1.PolarP(7.0), Options.brushDesignedTerrainLine, 1.0, 1.0);
            result.DodajZnakKoty(p1, Math.Round(DesignedTerrainLevel_left, 2), 1.5, 0.5, 8, 16, Brushes.Black, Options.brushDesignedTerrainLine, Brushes.Black, false, true, 5, 50, "", 2);

            double y2 = -(DesignedTerrainLevel_right - offsetY);
            CDMPunkt p2 = new(pt1.X + P1_minKM - offsetX + (P1_maxKM - P1_minKM) + 5, y2);
            result.DodajLinie(p2, p2.PolarL(7.0), Options.brushDesignedTerrainLine, 1.0, 1.0);
            result.DodajZnakKoty(p2, Math.Round(DesignedTerrainLevel_right, 2), 1.5, 0.5, 8, 16, Brushes.Black, Options.brushDesignedTerrainLine, Brushes.Black, false, true, 5, 50, "", 2);

            return result;
        }
        /// <summary>
        /// Places each obstacle by RouteKm minus offsetX and offsetY minus AbsoluteAltitude.
        /// maxOffY keeps the largest such depth for the bridge area. mnoznikX is 1 for an angle of
        /// 0, which avoids dividing by sin 0; otherwise it is 1/sin, so 30° gives 2.
        /// </summary>
        public List<ElementyDoNarysowania> GiveObstaclesToDraw(int canvasH, int canvasW, double coordX, double coordY, LC_Szkicowniki.Skala scale, Jednostki units, double offsetX, double offsetY, CadDocument? CAD, ref double maxOffY)
        {
            List<ElementyDoNarysowania> result = [];
            if (ObstaclesList != null && ObstaclesList.Count > 0)
            {
                foreach (var obst in ObstaclesList)
                {
                    double X1 = obst.RouteKm - offsetX;
                    double Y1 = offsetY - obst.AbsoluteAltitude;
                    if (Y1 > maxOffY) maxOffY = Y1;
                    double mnoznikX = obst.ObstacleAngle == 0 ? 1.0 : 1.0 / Math.Sin(CDM.Deg_Rad(obst.ObstacleAngle));
                    ElementyDoNarysowania el = obst.GiveElementsToDraw(
                        canvasH, canvasW, coordX, coordY, scale, units, false, CAD, mnoznikX, X1, Y1);
                    result.Add(el);
                }
            }
            return result;
        }
        /// <summary>
        /// Fills a polygon from P1_minKM to P1_maxKM that starts 2 units above the reference point
        /// and reaches deep enough to cover the terrain and the obstacles. Example: road ends 210
        /// and 212 give a delta of 2, lowest terrain 195 gives 2+210−195 = 17, and an obstacle
        /// depth of 8 gives 2+8+2 = 12. The height is then max(17, 7, 12) + 4 = 21.
        /// </summary>
        private ElementyDoNarysowania GiveBridgeAreaToDraw(int canvasH, int canvasW, double coordX, double coordY, LC_Szkicowniki.Skala scale, Jednostki units, double offsetX, double offsetY, double maxOffYBelowRoadLine)
        {
            var ed = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);
            if (RoadLinePoints == null || RoadLinePoints.Count < 2) return ed;
            double roadLineDelta = Math.Max(0.0, Math.Abs(RoadLinePoints.listaPkt.Last().Y - RoadLinePoints.listaPkt[0].Y));
            CDMPunkt offsetRoadLinePt = RoadLinePoints.listaPkt[0].PolarL(offsetX, false).PolarD(-offsetY + roadLineDelta, false).OdwrocZnakWspY();
            double vertDelta = 2.0;

            CDMPunkt ptP_min = offsetRoadLinePt.PolarP(P1_minKM - offsetX, false).PolarG(vertDelta);
            CDMPunkt ptP_max = ptP_min.PolarP(P1_maxKM - P1_minKM);
            double roadToTerrainDiff = 0;
            if (TerrainLinePoints != null && TerrainLinePoints.Count > 1)
            {
                // Sorting by Y only serves to find the lowest terrain point in sortTer[0].
                List<CDMPunkt> sortTer = [.. TerrainLinePoints.listaPkt.OrderBy(x => x.Y)];
                roadToTerrainDiff = roadLineDelta + RoadLinePoints.listaPkt[0].Y - sortTer[0].Y;
            }
            // 7 is the least depth below the top before the 2×vertDelta margin is added.
            double lengVert = Math.Max(Math.Max(roadToTerrainDiff, 7.0), roadLineDelta + maxOffYBelowRoadLine + 2.0) + 2.0 * vertDelta;
            CDMPunkt ptP_max2 = ptP_max.PolarD(lengVert);
            CDMPunkt ptP_min2 = ptP_min.PolarD(lengVert);

            CDMKolekcjaPunktow pts = new CDMKolekcjaPunktow();
            pts.Add(ptP_min);
            pts.Add(ptP_max);
            pts.Add(ptP_max2);
            pts.Add(ptP_min2);

            ed.DodajPoligon(pts, Options.brushBridgeArea, Brushes.Transparent);

            // Dividing by Mnoznik keeps the gap under the station text at 14 canvas units at any
            // scale.
            double indent = 14.0 / ed.Mnoznik;
            ed.DodajTekst1(ptP_min2, Options.brushBridgeAreaKm, Brushes.Transparent, Brushes.Transparent, 1.0, 8, $"{P1_minKM:F1}", 40, 14, Align.L, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
            ed.DodajLinie(ptP_min2.PolarD(indent), ptP_min2.PolarD(indent + 1), Options.brushBridgeAreaKm, 0.7);
            ed.DodajTekst1(ptP_max2, Options.brushBridgeAreaKm, Brushes.Transparent, Brushes.Transparent, 1.0, 8, $"{P1_maxKM:F1}", 40, 14, Align.L, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
            ed.DodajLinie(ptP_max2.PolarD(indent), ptP_max2.PolarD(indent + 1), Options.brushBridgeAreaKm, 0.7);
            return ed;
        }
        /// <summary>
        /// Returns the midpoint between the lowest and highest Y, or 0 for a null or empty
        /// collection; GiveLineElementsToDraw treats that 0 as no line.
        /// </summary>
        private double GiveMiddleHeightValue(CDMKolekcjaPunktow pts)
        {
            if (pts == null || pts.listaPkt.Count == 0) return 0.0;
            double minY = pts.listaPkt.Min(p => p.Y);
            double maxY = pts.listaPkt.Max(p => p.Y);

            return (minY + maxY) / 2.0;
        }
        /// <summary>
        /// Only marks the picture out of date when a loaded line has points. The switch to false
        /// raises AnyLevelsDataChanged if the flag was true.
        /// </summary>
        public void OnAnyObstaclesDataChanged()
        {
            if ((RoadLineAlreadyLoaded && RoadLinePoints != null && RoadLinePoints.Count > 0) ||
                (TerrainLineAlreadyLoaded && TerrainLinePoints != null && TerrainLinePoints.Count > 0))
            {
                DrawingIsOK = false;
            }
        }
    }
}
