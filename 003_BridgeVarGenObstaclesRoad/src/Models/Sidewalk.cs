/*
 * Models a sidewalk beside a road for a cross-section. It holds editable dimensions, slopes and
 * clearances with defaults set in the two- and three-argument constructors, plus min/max bounds,
 * and a TotalWidth that the width-related setters keep as the sum of road clearance, clearance
 * spacing, gauge overhang and sidewalk width. GiveElementsToDraw is the entry point: from a curb
 * point it builds the curb, sloped ground, sidewalk block and clearance gauge and adds them to the
 * on-screen collection. Depending on ProgramWorkingMode it also writes them to CADdoc or CADgen
 * and appends tagged points to the caller's lists. The block is drawn either as one plain polygon
 * or as a stack of layers built from a RoadLayers object by AddLayersFromLayersObject,
 * GiveSingleLayerPointCol and GiveEdgeOffsetFromNextLayer. GiveElementsToDraw first stores the
 * layers, line scale, label width and scale factor in fields that these helpers and
 * AddSidewalkDimensions read, so the helpers only work within a drawing call.
 */
using System.Windows;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using LC_Szkicowniki;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_CDM;

namespace BridgeVarGen.Obstacles.Road.Models
{
    /// <summary>
    /// Klasa przechowująca informacje o chodniku lub ciągu pieszodrożnym
    /// </summary>
    public class Sidewalk : RoadsBase, Core.Models.ICopyable<Sidewalk>
    {
        /// <summary>
        /// Copy of the scaleFactor last passed to GiveElementsToDraw. AddSidewalkDimensions reads
        /// this field instead of taking a parameter, so it only holds a meaningful value after a
        /// drawing call.
        /// </summary>
        double _scaleFactor;
        /// <summary>
        /// Label width refreshed from Options on each drawing call and passed to every on-screen
        /// DodajWymiar call in AddSidewalkDimensions.
        /// </summary>
        double shortLabW;
        double mediumLabW;
        /// <summary>
        /// Every on-screen line thickness is divided by this value, so a larger value gives thinner
        /// lines. It is refreshed from Options.GiveLineScale on each GiveElementsToDraw call,
        /// depending on definingObstacleDrawingMode.
        /// </summary>
        double drawingLinesScale; // wartość zostaje pobrana z Options i używana jest do skalowania cienkości linii wyświetlania
        /// <summary>
        /// Layer set stored by GiveElementsToDraw. AddSidewalkLayers, AddLayersFromLayersObject and
        /// GiveEdgeOffsetFromNextLayer read this field rather than a parameter, so they depend on
        /// that assignment having happened first.
        /// </summary>
        RoadLayers SidewalkLayers;

        // pola, które mogą być edytowane
        bool _isConsidered;
        bool _leftSide;
        double _roadClearanceFromCurb;
        double _clearanceSpacing;
        double _clearanceOverSidewalk;
        double _clearanceHeight;
        double _sidewalkSlope;
        double _groundSlope;
        double _curbHeight;
        double _sidewalkWidth;
        /// <summary>
        /// The setters of RoadClearanceFromCurb, ClearanceSpacing, ClearanceOverSidewalk and
        /// SidewalkWidth keep this equal to the sum of those four values. The public TotalWidth
        /// setter can still overwrite it directly without recomputing.
        /// </summary>
        double _totalWidth;

        /// <summary>
        /// Copies every editable value and all min/max bounds into target through its public
        /// setters, so target's change notifications fire and its TotalWidth is recomputed along
        /// the way. TotalWidth is assigned last, so target ends with this instance's stored value
        /// even if that value was set directly. ProgramWorkingMode and the drawing-state fields are
        /// not copied. A null target is ignored.
        /// </summary>
        public void CopyToOriginal(Sidewalk target)
        {
            if (target == null) return;
            target.IsConsidered = this.IsConsidered;
            target.LeftSide = this.LeftSide;
            target.RoadClearanceFromCurb = this.RoadClearanceFromCurb;
            target.ClearanceSpacing = this.ClearanceSpacing;
            target.ClearanceOverSidewalk = this.ClearanceOverSidewalk;
            target.ClearanceHeight = this.ClearanceHeight;
            target.SidewalkSlope = this.SidewalkSlope;
            target.GroundSlope = this.GroundSlope;
            target.CurbHeight = this.CurbHeight;
            target.SidewalkWidth = this.SidewalkWidth;
            target.TotalWidth = this.TotalWidth;

            // _sidewalkThickness has no property; it can be copied here because both objects are
            // of this class.
            target._sidewalkThickness = this._sidewalkThickness;
            target.ClearanceSpacing_min = this.ClearanceSpacing_min;
            target.ClearanceSpacing_max = this.ClearanceSpacing_max;
            target.ClearanceOverSidewalk_min = this.ClearanceOverSidewalk_min;
            target.ClearanceOverSidewalk_max = this.ClearanceOverSidewalk_max;
            target.ClearanceHeight_min = this.ClearanceHeight_min;
            target.ClearanceHeight_max = this.ClearanceHeight_max;
            target.SidewalkSlope_min = this.SidewalkSlope_min;
            target.SidewalkSlope_max = this.SidewalkSlope_max;
            target.GroundSlope_min = this.GroundSlope_min;
            target.GroundSlope_max = this.GroundSlope_max;
            target.CurbHeight_min = this.CurbHeight_min;
            target.CurbHeight_max = this.CurbHeight_max;
            target.SidewalkWidth_min = this.SidewalkWidth_min;
            target.SidewalkWidth_max = this.SidewalkWidth_max;
        }

        /// <summary>
        /// Selects where the drawing methods send output. BC_przeszkoda writes to CADdoc and fills
        /// the lower section points; BridgeGenerator writes to CADgen and always uses the plain
        /// sidewalk block.
        /// </summary>
        public ProgramMode ProgramWorkingMode { get; set; }

        /// <summary>
        /// When false, GiveElementsToDraw returns at once and draws nothing. This setter raises no
        /// change notification.
        /// </summary>
        public bool IsConsidered // czy chodnik uwzględniony w analizie? Defaultowo FALSE (jeśli konieczny to zmieniany przez użytkownika)
        {
            get { return _isConsidered; }
            set { _isConsidered = value; }
        } 

        /// <summary>
        /// Flips the horizontal direction of all geometry (through k1), the point IDs, the order in
        /// which points join the shared lists, and the sign of the grade labels.
        /// </summary>
        public bool LeftSide // czy chodnik po lewej stronie? (lub po prawej?). Defaultowo TRUE
        {
            get { return _leftSide; }
            set { _leftSide = value; }
        }

        /// <summary>
        /// Odgległość od razu do chodnika
        /// </summary>
        public double RoadClearanceFromCurb // Defaultowo = 0 
        {
            get { return _roadClearanceFromCurb; }
            // Recomputes TotalWidth but raises no notification. GiveElementsToDraw overwrites this
            // value with the caller's roadClearanceFromCerb on every drawing call.
            set { _roadClearanceFromCurb = value; CalculateTotalWidth(); }
        }

        /// <summary>
        /// Horizontal gap between the point lying RoadClearanceFromCurb from the curb and the inner
        /// edge of the clearance gauge. The drawing adds it to the length of the ground segment.
        /// </summary>
        public double ClearanceSpacing // defaultowo = 0.5 m. 
        {
            get => _clearanceSpacing;
            set { _clearanceSpacing = value; NotifyChange(nameof(ClearanceSpacing)); CalculateTotalWidth(); }
        }

        /// <summary>
        /// Horizontal distance by which the clearance gauge extends past each edge of the sidewalk
        /// surface. It is also part of the ground segment measured from the curb.
        /// </summary>
        public double ClearanceOverSidewalk // defaultowo = 0 lub 0.3
        {
            get => _clearanceOverSidewalk;
            set { _clearanceOverSidewalk = value; NotifyChange(nameof(ClearanceOverSidewalk)); CalculateTotalWidth(); }
        }

        /// <summary>
        /// Defaultowo = 2.5 metra
        /// </summary>
        public double ClearanceHeight
        {
            get => _clearanceHeight;
            // Vertical extent of the dashed gauge outline. It is not scaled by scaleFactor and
            // does not enter TotalWidth.
            set { _clearanceHeight = value; NotifyChange(nameof(ClearanceHeight)); }
        }

        /// <summary>
        /// Defaultowa = 2%
        /// </summary>
        public double SidewalkSlope
        {
            // Given in percent: 2.0 becomes -0.02 in the drawing, so a 3 m sidewalk changes Y by
            // -0.06 across its width. The same value is passed as the inclination of the layer
            // stack.
            get => _sidewalkSlope;
            set { _sidewalkSlope = value; NotifyChange(nameof(SidewalkSlope)); }
        }

        /// <summary>
        /// Defaultowa = 4%
        /// </summary>
        public double GroundSlope
        {
            // Given in percent and applied along the ground segment: 4.0 over a 0.8 m segment
            // changes Y by -0.032.
            get => _groundSlope;
            set { _groundSlope = value; NotifyChange(nameof(GroundSlope)); }
        }

        /// <summary>
        /// Defaultowo = 14 cm = 0.14 m
        /// </summary>
        public double CurbHeight
        {
            // Subtracted from the curb point's Y to get the foot of the curb segment, which shifts
            // every later point by the same amount.
            get { return _curbHeight; }
            set { _curbHeight = value; NotifyChange(nameof(CurbHeight)); }
        }

        /// <summary>
        /// Defaultowo 3 m
        /// </summary>
        public double SidewalkWidth
        {
            get { return _sidewalkWidth; }
            // Horizontal width of the sidewalk block, multiplied by scaleFactor in X. It is also
            // the distance over which SidewalkSlope is applied in Y.
            set { _sidewalkWidth = value; NotifyChange(nameof(SidewalkWidth)); CalculateTotalWidth(); }
        }

        public double TotalWidth // calkowita szerokosc od linii krawężnika do końca obszaru przeszkody (chodnika). Defaultowo 0
        {
            get { return _totalWidth;}
            set { _totalWidth = value; }
        }
        #region constraints
        /// <summary>
        /// Fallback edge offset in meters, returned by GiveEdgeOffsetFromNextLayer whenever no
        /// following layer supplies one.
        /// </summary>
        double sidewalkOds = 0.1; // odległość dolna pkt przyjętych warstw od krawędzi szerokości chodnika 
        /// <summary>
        /// Added to the Y of the two surface points to form the other two corners of the block. Not
        /// scaled by scaleFactor.
        /// </summary>
        double _sidewalkThickness = 0.2; // grubość chodnika (używany jest do rysowania)

        /// <summary>
        /// Bounds for the editable values, in the same units as the properties (meters, or percent
        /// for the slopes). Nothing in this class checks values against them; they are only stored
        /// and copied by CopyToOriginal.
        /// </summary>
        public double ClearanceSpacing_min { get; set; } = 0.0;
        public double ClearanceSpacing_max { get; set; } = 5.0;
        public double ClearanceOverSidewalk_min { get; set; } = 0.0;
        public double ClearanceOverSidewalk_max { get; set; } = 0.5;
        public double ClearanceHeight_min { get; set; } = 2.2;
        public double ClearanceHeight_max { get; set; } = 2.5;
        public double SidewalkSlope_min { get; set; } = -4.0;
        public double SidewalkSlope_max { get; set; } = 4.0;
        public double GroundSlope_min { get; set; } = -10.0;
        public double GroundSlope_max { get; set; } = 10.0;
        public double CurbHeight_min { get; set; } = 0.0;
        public double CurbHeight_max { get; set; } = 0.3;
        public double SidewalkWidth_min { get; set; } = 0.75;
        public double SidewalkWidth_max { get; set; } = 4.0;
        #endregion

        /// <summary>
        /// Konstruktor domyślny
        /// </summary>
        public Sidewalk() { }

        /// <summary>
        /// Konstruktor tworzący chodnik po lewej/prawej stronie drogi
        /// </summary>
        /// <param name="left"></param>
        public Sidewalk(bool left, ProgramMode programWorkingMode)
        {
            // The defaults below go through the setters, so notifying setters raise change events
            // and TotalWidth is recomputed after each width value. With RoadClearanceFromCurb left
            // at 0, TotalWidth ends as 0.5 + 0.3 + 3.0 = 3.8.
            ProgramWorkingMode = programWorkingMode;
            LeftSide = left;
            IsConsidered = false;
            // inicjalizacja wartości defaultowych
            ClearanceSpacing = 0.5;
            ClearanceOverSidewalk = 0.3;
            ClearanceHeight = 2.5;
            SidewalkSlope = 2.0;
            GroundSlope = 4.0;
            CurbHeight = 0.14;
            SidewalkWidth = 3.0;
        }

        public Sidewalk(bool left, ProgramMode programWorkingMode, bool isConsidered) : this(left, programWorkingMode)
        {
            // Runs after the two-argument constructor and replaces the IsConsidered = false it
            // set.
            IsConsidered = isConsidered;
        }

        #region internal methods
        /// <summary>
        /// Obliczanie szerokości szerokości chodnika. Obszar uważany nie od linii krawężnika, lecz od kubatury drogi
        /// </summary>
        void CalculateTotalWidth() { double val = RoadClearanceFromCurb + ClearanceSpacing + ClearanceOverSidewalk + SidewalkWidth; TotalWidth = val; }
        #endregion
        #region drawing
        /// <summary>
        /// Dodaje chodnik do kolekcji ElementówDoNarysowania
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="SidewalkLayers"></param>
        /// <param name="startPoint"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="definingObstacleDrawingMode"></param>
        /// <param name="roadClearanceFromCerb"></param>
        /// <param name="CADdoc"></param>
        /// <param name="CADgen"></param>
        /// <param name="endPoint"></param>
        /// <param name="tempBcDataForDrawing"></param>
        /// <param name="tempUpperSectionPointsForDWGpoprzeczki"></param>
        /// <param name="tempLowerSectionPointsForDWGpoprzeczki"></param>
        public void GiveElementsToDraw(ElementyDoNarysowania elem, RoadLayers SidewalkLayers, CDMPunkt startPoint,
                                       double scaleFactor, bool definingObstacleDrawingMode, double roadClearanceFromCerb,
                                       CadDocument CADdoc, CadDocument CADgen, ref CDMPunkt endPoint,
                                       ref List<CDMPunkt> tempBcDataForDrawing, ref List<CDMPunkt> tempUpperSectionPointsForDWGpoprzeczki,
                                       ref List<CDMPunkt> tempLowerSectionPointsForDWGpoprzeczki)
        {
            // When the sidewalk is not considered or there is no start point, nothing is drawn and
            // endPoint and all lists stay untouched.
            if (!IsConsidered || startPoint == null) return;
            // Stored for the helper methods below, which read this field instead of taking the
            // layers as a parameter.
            this.SidewalkLayers = SidewalkLayers;
            // odświeżanie skali rysowania
            shortLabW = Options.shortLabW;
            mediumLabW = Options.mediumLabW;
            drawingLinesScale = Options.GiveLineScale(definingObstacleDrawingMode);
            // Kept for AddSidewalkDimensions, which needs it to place its zero point.
            _scaleFactor = scaleFactor;

            // The setter also recomputes TotalWidth, so after this call the width seen by other
            // objects includes the current road clearance.
            RoadClearanceFromCurb = roadClearanceFromCerb; // ważna jest komunikacja 2-kierunkowa między obiektami wynikająca z tej właściwości
            double k1 = LeftSide ? -1.0 : 1.0; // współczynnik wpływający na kierunek od la strony lewej (-1.0) czy prawej (1.0) 

            // podstawa chodnika (z nachyleniem) - leftPoint = punkt krawężnika
            CDMPunkt leftPoint = startPoint;
            // Only X distances are multiplied by scaleFactor. All Y offsets (curb, slopes,
            // thickness, clearance height) stay unscaled, so scaleFactor stretches the section
            // horizontally only.
            CDMPunkt Pbase1leftDn = new CDMPunkt(leftPoint.X, leftPoint.Y - CurbHeight);
            // Length of the ground segment from the curb foot. Example with RoadClearanceFromCurb
            // 0 and the defaults: lActual = 0 + 0.5 + 0.3 = 0.8, incl1 = -0.04, dActual = -0.032.
            double lActual = RoadClearanceFromCurb + ClearanceSpacing + ClearanceOverSidewalk;
            double incl1 = GroundSlope / 100.0 * (-1.0);
            double dActual = lActual * incl1;
            // Pbase1right is the inner edge of the sidewalk surface. k1 puts it at smaller X on
            // the left side and at larger X on the right side.
            CDMPunkt Pbase1right = new CDMPunkt(Pbase1leftDn.X + k1 * lActual * scaleFactor, Pbase1leftDn.Y + dActual);

            double incl2 = SidewalkSlope / 100.0 * (-1.0);
            // With the defaults, dActual2 = 3.0 × -0.02 = -0.06, so Pbase2 lies 3.0 × scaleFactor
            // further out than Pbase1right and 0.06 less in Y.
            double dActual2 = SidewalkWidth * incl2;
            CDMPunkt Pbase2 = new CDMPunkt(Pbase1right.X + k1 * SidewalkWidth * scaleFactor, Pbase1right.Y + dActual2);
            // Returns the outer edge of the sidewalk surface to the caller.
            endPoint = Pbase2;
            // powierzchnie chodnika
            CDMPunkt PblockSidewalkTop = new CDMPunkt(Pbase2.X, Pbase2.Y + _sidewalkThickness);
            CDMPunkt PblockSidewalkBottom = new CDMPunkt(Pbase1right.X, Pbase1right.Y + _sidewalkThickness);
            // powierzchnie górnej warstwy rozbiorczej
            double ods = ClearanceOverSidewalk * scaleFactor;
            double odsY = ClearanceOverSidewalk * incl2;
            CDMPunkt Pgauge1left = new CDMPunkt(Pbase1right.X - k1 * ods, Pbase1right.Y - odsY);
            CDMPunkt Pgauge2right = new CDMPunkt(Pbase2.X + k1 * ods, Pbase2.Y + odsY);
            // The lower gauge corners lie ClearanceHeight from the upper ones in Y. col3 joins the
            // four corners without closing the outline along its sidewalk side.
            CDMPunkt Pgauge1leftDn = new CDMPunkt(Pgauge1left.X, Pgauge1left.Y - ClearanceHeight);
            CDMPunkt Pgauge2rightDn = new CDMPunkt(Pgauge2right.X, Pgauge2right.Y - ClearanceHeight);

            // col0 is the curb segment and col1 the ground segment; the two share Pbase1leftDn.
            CDMKolekcjaPunktow col0 = new CDMKolekcjaPunktow();
            col0.Add(leftPoint);
            col0.Add(Pbase1leftDn);    // odcinek krawężnika
            elem.DodajPolilinie(col0, Options.brushObstaclesMain, Options.lineThicknessObstacle / drawingLinesScale, 1, 1);
            CDMKolekcjaPunktow col1 = new CDMKolekcjaPunktow();
            col1.Add(Pbase1leftDn);
            col1.Add(Pbase1right);    // odcinek podłoża (ze spadkiem)
            elem.DodajPolilinie(col1, Options.brushObstaclesMain, Options.lineThicknessObstacle / drawingLinesScale, 1, 1);

            // col2 runs Pbase1right, Pbase2, the outer block corner, the inner block corner and
            // back to Pbase1right. AddSidewalkLayers relies on this index order: 0 and 1 lie on
            // the surface, 2 is the outer corner and 3 the inner corner of the opposite face.
            CDMKolekcjaPunktow col2 = new CDMKolekcjaPunktow();
            col2.Add(Pbase1right);
            col2.Add(Pbase2);
            col2.Add(PblockSidewalkTop);
            col2.Add(PblockSidewalkBottom);
            col2.Add(Pbase1right);    // blok chodnika
            AddSidewalkLayers(elem, col2, CADdoc, CADgen, scaleFactor, ref tempLowerSectionPointsForDWGpoprzeczki);

            CDMKolekcjaPunktow col3 = new CDMKolekcjaPunktow();
            col3.Add(Pgauge1left);
            col3.Add(Pgauge1leftDn);
            col3.Add(Pgauge2rightDn);
            col3.Add(Pgauge2right);
            elem.DodajPolilinie(col3, Options.brushObstaclesGauge, Options.lineThicknessObstacleThin / drawingLinesScale, 1, 1);

            // dodawanie wymiarów
            if (definingObstacleDrawingMode) AddSidewalkDimensions(elem, Pbase1leftDn, Pbase1right, Pbase2, Pgauge1left, Pgauge1leftDn, Pgauge2right, LeftSide, CADdoc);
            // Recomputes TotalWidth from the current values after drawing.
            CalculateTotalWidth();
            // dodanie wyniku do kadencviceUserControl.CADdoc
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null)
            {
                CADdoc.AddPolyline_fromCDM(col0, false, true, "DRPrzTyp-L", eWidth.G035, "Continuous");
                CADdoc.AddPolyline_fromCDM(col1, false, true, "DRPrzTyp-L", eWidth.G035, "Continuous");
                CADdoc.AddPolyline_fromCDM(col3, false, true, "DRPrzSkr-L", eWidth.G018, "DASHED");
                // poprzeczki BC przypisane do chodnika (dodawane są one po rozciągnięciu całej kolekcji)
                if(tempBcDataForDrawing != null)
                {
                    if(LeftSide)
                    {
                        Pbase1right.ID = "CL1";
                        Pbase2.ID = "CL2";
                    }
                    else
                    {
                        Pbase1right.ID = "CP1";
                        Pbase2.ID = "CP2";
                    }
                    tempBcDataForDrawing.Add(Pbase1right);
                    tempBcDataForDrawing.Add(Pbase2);
                }
                // dodawanie współrzęcnych do poprzeczek załatwiających odcinki Z
                if (tempUpperSectionPointsForDWGpoprzeczki != null)
                {
                    // Left-side points are inserted at the front as outer edge, inner edge, curb
                    // foot; right-side points are appended as curb foot, inner edge, outer edge.
                    // On both sides the three points therefore enter in increasing X, with left
                    // ones ahead of everything already in the list and right ones after it.
                    if (LeftSide)
                    {
                        List<CDMPunkt> temp_pkt_list = new List<CDMPunkt> { Pbase2, Pbase1right, Pbase1leftDn };
                        tempUpperSectionPointsForDWGpoprzeczki.InsertRange(0, temp_pkt_list); // wstawienie na 1. miejscu w kolekcji
                    }
                    else
                    {
                        tempUpperSectionPointsForDWGpoprzeczki.Add(Pbase1leftDn);
                        tempUpperSectionPointsForDWGpoprzeczki.Add(Pbase1right);
                        tempUpperSectionPointsForDWGpoprzeczki.Add(Pbase2);
                    }
                }

                // Each level block shows the negated Y with three decimals, so Y = -0.172 gives
                // 0.172. The fourth argument mirrors the block by side, and the curb-foot block is
                // mirrored opposite to the other two.
                CADdoc.AddInsert_fromCDM("00kota3", Pbase1leftDn, true, LeftSide ? 1 : -1, 1.0, 1.0, 0.0, new List<BlockAttribute> {new BlockAttribute { sTag = "%%P000.000", sValue = string.Format("{0:F3}", (-Pbase1leftDn.Y))}},
                                                        "DRPrzTyp-T", eWidth.G025, "Continuous");
                CADdoc.AddInsert_fromCDM("00kota3", Pbase1right, true, LeftSide ? -1 : 1, 1.0, 1.0, 0.0, new List<BlockAttribute> {new BlockAttribute { sTag = "%%P000.000", sValue = string.Format("{0:F3}", (-Pbase1right.Y))}},
                                                        "DRPrzTyp-T", eWidth.G025, "Continuous");
                CADdoc.AddInsert_fromCDM("00kota3", Pbase2, true, LeftSide ? 1 : -1, 1.0, 1.0, 0.0, new List<BlockAttribute> {new BlockAttribute { sTag = "%%P000.000", sValue = string.Format("{0:F3}", (-Pbase2.Y)) }},
                                                        "DRPrzTyp-T", eWidth.G025, "Continuous");
                // Pbase2 on the left and Pbase1right on the right are both the smaller-X end of
                // the sidewalk surface, so the ladder and legend start from the same relative edge
                // on both sides.
                AddLadderRoadLayersDescriptionAndLegendToCAD(CADdoc, SidewalkLayers, LeftSide ? Pbase2 : Pbase1right);
            }
            // dodanie wyniku do kadencviceGenUserControl.CADgen
            if(CADgen != null && ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
            {
                CADgen.AddPolyline_fromCDM(col0, false, true, "DRPrzTyp-L", eWidth.G025, "Continuous");
                CADgen.AddPolyline_fromCDM(col1, false, true, "DRPrzTyp-L", eWidth.G025, "Continuous");
                CADgen.AddPolyline_fromCDM(col3, false, true, "DRPrzSkr-L", eWidth.G018, "DASHED");
                // k2 flips the grade sign by side: a SidewalkSlope of 2.0 is written as 2 on the
                // left and -2 on the right, rounded to two decimals.
                double k2 = LeftSide ? 1.0 : -1.0;
                CADgen.AddGrade_fromCDM(CDM.Symetria(Pbase1right, Pbase2), revert_coordY: true, Math.Round(k2 * SidewalkSlope, 2), "DRPrzTyp-W", eWidth.G018);
                CADgen.AddGrade_fromCDM(CDM.Symetria(leftPoint, Pbase1right), revert_coordY: true, Math.Round(k2 * GroundSlope, 2), "DRPrzTyp-W", eWidth.G018);
            }
        }
        /// <summary>
        /// // kolekcja chodnik zawiera wierzchołki chodnika listaPkt[]: 0 - wewnętrzny wierzchołek chodnika na górze, 1 - wierzchołek chodnika na górze zewnętrzny, 2 - wierzchołek chodnika na dole zewnętrzny, 3 - wierzchołek chodnika na dole wewnętrzny, 4 - punkt zamykający
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="chodnik"></param>
        /// <param name="CADdoc"></param>
        /// <param name="CADgen"></param>
        void AddSidewalkLayers(ElementyDoNarysowania elem, CDMKolekcjaPunktow chodnik, CadDocument CADdoc, CadDocument CADgen,
                               double scaleFactor, ref List<CDMPunkt> tempLowerSectionPointsForDWGpoprzeczki)
        {
            // jeżeli brak warstw w chodniku, lub brak zdefiniowanych ladderoadlayers to dodanie po prostu wariant defaultowy rysowania (kolor szary)
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator || (ProgramWorkingMode == ProgramMode.BC_przeszkoda && (SidewalkLayers?.CurrentUpperLayersGroup == null || SidewalkLayers?.CurrentLowerLayersGroup == null)))
            {
                // kolekcja chodnik zawier wierzchołenik chodnika listaPkt[]: 0 - wewnętrzny wierzchołek chodnika na górze, 1 - wierzchołek chodnika na górze zewnętrzny, 2 - wierzchołek chodnika na dole zewnętrzny, 3 - wierzchołek chodnika na dole wewnętrzny, 4 - wierzchołek zamykający
                var colWarstwy = chodnik;
                // The plain filled block is drawn in BridgeGenerator mode always, and in obstacle
                // mode when either current layer group is missing. Every other case takes the
                // layered branch below.
                elem.DodajPoligon(chodnik, Options.distinctColor, Options.brushObstaclesMain, Options.lineThicknessObstacleThin / drawingLinesScale, 1, 1);

                // In obstacle mode the block's lower-face corners (indices 2 and 3) become the
                // lower section points. On the left the outer corner (smaller X) and then the
                // inner one go to positions 0 and 1; on the right the inner and then the outer are
                // appended, so both pairs enter in increasing X. The IDs are set on the same
                // objects held in col2.
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null)
                {
                    CADdoc.AddPolyline_fromCDM(colWarstwy, false, true, "DRPrzTyp-L", eWidth.G035, "Continuous");
                    CDMPunkt p0 = null; CDMPunkt p1 = null;
                    if (LeftSide)
                    {
                        p0 = colWarstwy.listaPkt[2]; p0.ID = "SLL";
                        p1 = colWarstwy.listaPkt[3]; p1.ID = "SLR";
                        tempLowerSectionPointsForDWGpoprzeczki.Insert(0, p0);
                        tempLowerSectionPointsForDWGpoprzeczki.Insert(1, p1);
                    }
                    else
                    {
                        p0 = colWarstwy.listaPkt[3]; p0.ID = "SRL";
                        p1 = colWarstwy.listaPkt[2]; p1.ID = "SRR";
                        tempLowerSectionPointsForDWGpoprzeczki.Add(p0);
                        tempLowerSectionPointsForDWGpoprzeczki.Add(p1);
                    }
                }
                // This write happens whenever CADgen is given, regardless of mode or the
                // obstacle-defining flag.
                if (CADgen != null)
                {
                    CADgen.AddPolyline_fromCDM(colWarstwy, false, true, "DRPrzTyp-L", eWidth.G025, "Continuous");
                }
            }
            else // gdy są warstwy zdefiniowane to rozpocznij rysowanie warstw od góry zaczynając od linii chodnika 
            {
                // In this branch col2 itself is not drawn; the layer polygons take its place,
                // starting from its two surface points.
                if (SidewalkLayers != null)
                {
                    // pLuInp is always the smaller-X surface corner (Pbase2 on the left,
                    // Pbase1right on the right), so in the layer methods L and R mean smaller and
                    // larger X on both sides.
                    CDMPunkt pLuInp = LeftSide ? chodnik.listaPkt[1] : chodnik.listaPkt[0];
                    CDMPunkt pRuInp = LeftSide ? chodnik.listaPkt[0] : chodnik.listaPkt[1];
                    CDMPunkt pLUnew = null;
                    CDMPunkt pRUnew = null;
                    // WARSTWY GÓRNE -------------------
                    AddLayersFromLayersObject(elem, CADdoc, SidewalkLayers.CurrentUpperLayersGroup, SidewalkLayers.CurrentLowerLayersGroup, true, pLuInp, pRuInp,
                                              SidewalkSlope, scaleFactor, ref pLUnew, ref pRUnew, ref tempLowerSectionPointsForDWGpoprzeczki);
                    // pierwsza linia na dole (wspólna dla obu rodzajów warstw)
                    CDMPunkt pLUnew2 = null;
                    CDMPunkt pRUnew2 = null;
                    // The lower stack continues from the bottom pair left by the upper stack.
                    // Passing the lower group as NextGroup in the first call lets the last upper
                    // layer take its bottom offset from the first lower layer, while null here
                    // makes the last lower layer fall back to sidewalkOds.
                    AddLayersFromLayersObject(elem, CADdoc, SidewalkLayers.CurrentLowerLayersGroup, null, false, pLUnew, pRUnew,
                                              SidewalkSlope, scaleFactor, ref pLUnew2, ref pRUnew2, ref tempLowerSectionPointsForDWGpoprzeczki);
               }
            }
        }
        /// <summary>
        /// Metoda, która otrzymuje współrzędne K/L i P/R i dodaje warstwy na górze lub na dole zgodnie z parametrem upper.
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="Group"></param>
        /// <param name="NextGroup"></param>
        /// <param name="upper"></param>
        /// <param name="pLu"></param>
        /// <param name="pRu"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="pLUnew"></param>
        /// <param name="pRUnew"></param>
        /// <returns></returns>
        void AddLayersFromLayersObject(ElementyDoNarysowania elem, CadDocument CADdoc, SingleLayersGroup Group, SingleLayersGroup NextGroup, bool upper,
                                       CDMPunkt pLu, CDMPunkt pRu, double incl, double scaleFactor, ref CDMPunkt pLUnew, ref CDMPunkt pRUnew, ref List<CDMPunkt> tempLowerSectionPointsForDWGpoprzeczki)
        {
            // When the group or its layer list is null, the method does nothing and pLUnew and
            // pRUnew keep the values the caller passed in.
            if (Group != null && Group.Layers != null)
            {
                // Layer outlines use half the thin obstacle line thickness.
                var lineThicknessWarstwy = 0.5 * Options.lineThicknessObstacleThin;
                // Fresh points at the input corners. If no layer has positive thickness, these
                // copies are what the method hands back and tags.
                pLUnew = new CDMPunkt(pLu.X, pLu.Y); pRUnew = new CDMPunkt(pRu.X, pRu.Y);
                for (int i = 0; i < Group.Layers.Count; i++)
                {
                    // Layers with zero or negative thickness are skipped and leave the current top
                    // corners unchanged.
                    if (Group.Layers[i].Thickness > 0)
                    {
                        // Thickness is stored in centimeters, so 5 becomes 0.05 m. The edge slope
                        // is looked up by layer ID in UpperLayersDic or BottomLayersDic, so every
                        // ID in the group must be a key of the matching dictionary.
                        double thickCurrentMeters = Group.Layers[i].Thickness * 0.01;
                        double edgeSlopeCurrent = upper ? SidewalkLayers.UpperLayersDic[Group.Layers[i].ID].EdgeSlope : SidewalkLayers.BottomLayersDic[Group.Layers[i].ID].EdgeSlope;
                        CDMKolekcjaPunktow col1 = GiveSingleLayerPointCol(pLUnew, pRUnew, thickCurrentMeters, incl, scaleFactor, edgeSlopeCurrent);
                        // A layer without its own brush is filled with
                        // Options.roadObstacleTexture.
                        var texture = Group.Layers[i].ColorBrush != null ? (SolidColorBrush)Group.Layers[i].ColorBrush : Options.roadObstacleTexture;
                        elem.DodajPoligon(col1, texture, Options.brushObstaclesMain, lineThicknessWarstwy / drawingLinesScale, 1.0, 0);
                        if(ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null)
                        {
                            CADdoc.AddPolyline_fromCDM(col1, true, true, "DRPrzTyp-L", eWidth.G035, "Continuous");
                            // The hatch pattern, scale, color and angle come from the same
                            // dictionary entry that supplied the edge slope.
                            var layerDefinition = upper ? SidewalkLayers.UpperLayersDic[Group.Layers[i].ID] : SidewalkLayers.BottomLayersDic[Group.Layers[i].ID];
                            CADdoc.AddHatch_fromCDM(col1, true, true, "DRPrzTyp-S", eWidth.G018,
                                                    layerDefinition.HatchPatterns, layerDefinition.HatchScale,
                                                    layerDefinition.R, layerDefinition.G, layerDefinition.B, layerDefinition.HatchAngle,
                                                    "Continuous");
                        }
                        // The next layer's top corners are this layer's bottom corners (indices 3
                        // and 2) moved by the edge offset of the layer below, with the matching
                        // slope change. Example: offset 0.1 and incl 2.0 give dy = 0.002, which
                        // PolarD receives as 0.002 for the left corner and -0.002 for the right.
                        double odsEdgeThisGroup = GiveEdgeOffsetFromNextLayer(i, Group.Layers.Count, Group, NextGroup, upper);
                        pLUnew = col1.listaPkt[3].PolarL(odsEdgeThisGroup, false, "").PolarD(Give_dy_fromInclination(incl, odsEdgeThisGroup), false, "");
                        pRUnew = col1.listaPkt[2].PolarP(odsEdgeThisGroup, false, "").PolarD(Give_dy_fromInclination(-incl, odsEdgeThisGroup), false, "");
                    }
                    // jeżeli pierwsze übergang (z warstwy na tzw. szeroki obrys zewnętrzny chodnika/przeszkody), to pierwsze współrzędne KP
                    if (ProgramWorkingMode != ProgramMode.BridgeGenerator && !upper && i == Group.Layers.Count - 1)
                    {
                        // After the last layer of the lower group, outside BridgeGenerator mode,
                        // the final bottom pair is recorded as lower section points, tagged and
                        // ordered like the plain-block branch. This also runs when that last layer
                        // was skipped for zero thickness.
                        if (LeftSide)
                        {
                            pLUnew.ID = "SLL";
                            pRUnew.ID = "SLR";
                            tempLowerSectionPointsForDWGpoprzeczki.Insert(0, pLUnew);
                            tempLowerSectionPointsForDWGpoprzeczki.Insert(1, pRUnew);
                        }
                        else
                        {
                            pLUnew.ID = "SRL";
                            pRUnew.ID = "SRR";
                            tempLowerSectionPointsForDWGpoprzeczki.Add(pLUnew);
                            tempLowerSectionPointsForDWGpoprzeczki.Add(pRUnew);
                        }
                    }
                }
            }
        }      
        /// <summary>
        /// Metoda zwracająca współrzędne pojedynczej warstwy
        /// </summary>
        /// <param name="pLu"></param>
        /// <param name="pRu"></param>
        /// <param name="thickCurrent"></param>
        /// <param name="incl"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="edgeSlope"></param>
        /// <returns></returns>
        CDMKolekcjaPunktow GiveSingleLayerPointCol(CDMPunkt pLu, CDMPunkt pRu, double thickCurrent, double incl, double scaleFactor, double edgeSlope)
        {
            // Each bottom corner is the top corner moved by PolarL or PolarP by thickness ×
            // edgeSlope × scaleFactor, and by PolarD by thickness plus its slope change. Example:
            // 0.05 m, edgeSlope 1 and incl 2.0 give a horizontal step of 0.05 × scaleFactor and
            // vertical steps of 0.051 on the left and 0.049 on the right.
            CDMPunkt pLd = pLu.PolarL(thickCurrent * edgeSlope * scaleFactor, false, "").PolarD(thickCurrent + Give_dy_fromInclination(incl, thickCurrent), false, "");
            CDMPunkt pRd = pRu.PolarP(thickCurrent * edgeSlope * scaleFactor, false, "").PolarD(thickCurrent + Give_dy_fromInclination(-incl, thickCurrent), false, "");
            // Points go top-left, top-right, bottom-right, bottom-left, so callers read indices 3
            // and 2 as the bottom corners. The ring is not closed here; the CAD polyline is closed
            // through its flag.
            CDMKolekcjaPunktow col1 = new CDMKolekcjaPunktow();
            col1.Add(pLu);
            col1.Add(pRu);
            col1.Add(pRd);
            col1.Add(pLd);
            return col1;
        }
        /// <summary>
        /// Metoda znajdujące odpowiednie odsunięcie dolnej linii bieżącej grupy warstw, od zależy od wysokości kolejnej grupy/warstwy (jeżeli nie występują wpodaje defaultową wartość 10cm
        /// </summary>
        /// <param name="Group"></param>
        /// <returns></returns>
        double GiveEdgeOffsetFromNextLayer(int current_i, int nrOfLayers, SingleLayersGroup CurrentGroup, SingleLayersGroup NextGroup, bool upper)
        {
            // nrOfLayers powinno być zawsze > 0 inacze wyskakuje poza pętle

            if (CurrentGroup != null && SidewalkLayers.UpperLayersDic != null && SidewalkLayers.BottomLayersDic != null)
            {
                // The offset is taken from the layer below the current one: the next layer in the
                // same group or, for the last layer, the first layer of NextGroup looked up in the
                // other dictionary. EdgeOffset is in centimeters, so 15 returns 0.15. A missing
                // group, layer or dictionary returns sidewalkOds.
                bool upperTemp = upper; // bieżący stan
                SingleLayerData SelectedLayer = null;
                if (current_i < nrOfLayers - 1) // w celu uniknięcia null reference exception
                {
                    SelectedLayer = CurrentGroup.Layers[current_i + 1];
                    upperTemp = upper;
                }
                // Example: in an upper group of three layers, i = 2 reads NextGroup.Layers[0], and
                // because upperTemp is flipped it is looked up in BottomLayersDic.
                if (current_i == nrOfLayers - 1) // gdy dolna warstwa w grupie to weź ją z następnej grupy
                {
                    if (NextGroup?.Layers != null && NextGroup?.Layers?.Count > 0)
                    {
                        SelectedLayer = (NextGroup.Layers[0]);
                        upperTemp = !upper;
                    }
                    else return sidewalkOds; // jeśli brak dodatkowych Grup to wyłóż default'owo 10 cm
                }
                if (SelectedLayer == null) return sidewalkOds;
                else return upperTemp ? SidewalkLayers.UpperLayersDic[SelectedLayer.ID].EdgeOffset * 0.01 : SidewalkLayers.BottomLayersDic[SelectedLayer.ID].EdgeOffset * 0.01;
            }
            else return sidewalkOds;
        }
        /// <summary>
        /// Metoda wyliczająca dy od zadanego nachylenia i odległości od x
        /// </summary>
        /// <param name="incl"></param>
        /// <param name="sidewalkWidth"></param>
        /// <returns></returns>
        double Give_dy_fromInclination(double incl, double dX)
        {
            // incl is in percent and the sign of dX is dropped, so only the caller's sign of incl
            // sets the direction: incl 2.0 with dX -0.1 gives 0.002.
            return incl * 0.01 * Math.Abs(dX);
        }
        /// <summary>
        /// Dodaje wymiary chodnika i drogi z nim sąsiadującej
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="p1">Pbase1leftDn</param>
        /// <param name="p2">Pbase1right</param>
        /// <param name="p3">Pbase2</param>
        /// <param name="c0">Pgauge1left</param>
        void AddSidewalkDimensions(ElementyDoNarysowania elem, CDMPunkt p1, CDMPunkt p2, CDMPunkt p3, CDMPunkt c0, CDMPunkt c1, CDMPunkt c3, bool left, CadDocument CADdoc)
        {
            // kd only sets the side of the vertical clearance-height dimension.
            KierOdsuniecia kd = left ? KierOdsuniecia.Lewo : KierOdsuniecia.Prawo;
            var k1 = LeftSide ? -1.0 : 1.0; // współczynnik wpływający na kierunek od la strony lewej (-1.0) czy prawej (1.0)
            // zeroPoint is the curb foot moved RoadClearanceFromCurb along k1. c1 sits
            // (RoadClearanceFromCurb + ClearanceSpacing) × _scaleFactor from the curb, so the two
            // X values differ by exactly ClearanceSpacing × _scaleFactor and the dimension
            // measures the spacing.
            CDMPunkt zeroPoint = new CDMPunkt(p1.X + k1 * RoadClearanceFromCurb * _scaleFactor, p1.Y);
            // dodaj wymiarowanie
            if (left)
            {
                // Every on-screen dimension takes its two points in increasing X, which is why the
                // argument order swaps between sides. The displayed text is the stored value with
                // two decimals, not a measured distance.
                elem.DodajWymiar(c1, zeroPoint, KierOdsuniecia.Gora, c1.PolarG(Options.dimsUpper1, false, ""), Brushes.Black, "CLd",
                         $"{ClearanceSpacing:F2}", true, 2,
                         Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            else
            {
                elem.DodajWymiar(zeroPoint, c1, KierOdsuniecia.Gora, c1.PolarG(Options.dimsUpper1, false, ""), Brushes.Black, "CPd",
                         $"{ClearanceSpacing:F2}", true, 2,
                         Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            // CAD dimensions are written only in obstacle mode and only for values greater than
            // zero.
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && ClearanceSpacing > 0) CADdoc.AddDimension_fromCDM(true, c1, zeroPoint, Options.BCdim_upper_row0_point, 0, 90.0, 0.0, eWidth.G025, "DRPrzTyp-W", "Continuous", "", 32);

            // The gauge overhang is dimensioned twice: at the inner edge (p2 to c0) and at the
            // outer edge (c3 to p3).
            if (left)
            {
                elem.DodajWymiar(p2, c0, KierOdsuniecia.Dol, Options.dimsLower1point, Brushes.Black, "CLs",
                         $"{ClearanceOverSidewalk:F2}", true, 2, 
                         Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
                elem.DodajWymiar(c3, p3, KierOdsuniecia.Dol, Options.dimsLower1point, Brushes.Black, "CLs",
                         $"{ClearanceOverSidewalk:F2}", false, 2, Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            else
            {
                elem.DodajWymiar(c0, p2, KierOdsuniecia.Dol, Options.dimsLower1point, Brushes.Black, "CPs",
                         $"{ClearanceOverSidewalk:F2}", true, 2, Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
                elem.DodajWymiar(p3, c3, KierOdsuniecia.Dol, Options.dimsLower1point, Brushes.Black, "CPs",
                         $"{ClearanceOverSidewalk:F2}", false, 2, Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && ClearanceOverSidewalk > 0)
            {
                CADdoc.AddDimension_fromCDM(true, c0, p2, Options.BCdim_upper_row0_point, -1, 90.0, 0.0, eWidth.G025, "DRPrzTyp-W", "Continuous", "", 32);
                CADdoc.AddDimension_fromCDM(true, c3, p3, Options.BCdim_upper_row0_point, -1, 90.0, 0.0, eWidth.G025, "DRPrzTyp-W", "Continuous", "", 32);
            }

            // The sidewalk width runs between the two surface points, one row further out
            // (Options.dimsLower2point) than the overhang dimensions.
            if (left)
            {
                elem.DodajWymiar(p3, p2, KierOdsuniecia.Dol, Options.dimsLower2point, Brushes.Black, "CL", 
                         $"{SidewalkWidth:F2}", true, 2, Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            else
            {
                elem.DodajWymiar(p2, p3, KierOdsuniecia.Dol, Options.dimsLower2point, Brushes.Black, "CP",
                         $"{SidewalkWidth:F2}", true, 2, Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && SidewalkWidth > 0)
            {
                CADdoc.AddDimension_fromCDM(true, p2, p3, Options.BCdim_upper_row0_point, 0, 90.0, 0.0, eWidth.G025, "DRPrzTyp-W", "Continuous", "", 32);
            }             

            // The height dimension spans the gauge's inner edge from c0 to c1, offset sideways by
            // Options.dimsVert1 on the side chosen by left.
            if (left)
            {
                elem.DodajWymiar(c0, c1, kd, left ? c1.PolarL(Options.dimsVert1, false, "") : c1.PolarP(Options.dimsVert1, false, ""), Brushes.Black, "HSL",
                         $"{ClearanceHeight:F2}", true, 2,
                         Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }
            else
            {
                elem.DodajWymiar(c0, c1, kd, left ? c1.PolarL(Options.dimsVert1, false, "") : c1.PolarP(Options.dimsVert1, false, ""), Brushes.Black, "HSP",
                         $"{ClearanceHeight:F2}", true, 2,
                         Options.obstacleDimsOpacity, 12.0, shortLabW, 20.0, 7.0);
            }

            // Slope labels show one decimal and a percent sign, so 2.0 becomes "2.0%". Each label
            // is placed Options.inclinationDy from the point CDM.Symetria gives for the segment's
            // ends.
            string text_inclination1 = $"{SidewalkSlope:F1}%";
            elem.DodajTekst1(CDM.Symetria(p2, p3).PolarG(Options.inclinationDy, false, ""), Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, text_inclination1, 40, 14, 1, 0.0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
            string text_inclination2 = $"{GroundSlope:F1}%";
            elem.DodajTekst1(CDM.Symetria(p1, p2).PolarG(Options.inclinationDy, false, ""), Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, text_inclination2, 40, 14, 1, 0.0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);

            // Applies the same side-dependent sign and rounding as the BridgeGenerator grades in
            // GiveElementsToDraw, but writes to CADdoc.
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
            {
                double k2 = LeftSide ? 1.0 : -1.0;
                CADdoc.AddGrade_fromCDM(CDM.Symetria(p2, p3), revert_coordY: true, Math.Round(k2 * SidewalkSlope, 2), "DRPrzTyp-W", eWidth.G018);
                CADdoc.AddGrade_fromCDM(CDM.Symetria(p1, p2), revert_coordY: true, Math.Round(k2 * GroundSlope, 2), "DRPrzTyp-W", eWidth.G018);

            }
        }
        /// <summary>
        /// Metoda dodająca wyliczenie warstw oraz legendę do rysowania na dokumencie BricCAD
        /// </summary>
        /// <param name="CADdoc"></param>
        /// <param name="SidewalkLayers"></param>
        void AddLadderRoadLayersDescriptionAndLegendToCAD(CadDocument CADdoc, RoadLayers SidewalkLayers, CDMPunkt leftPoint)
        {
            // Returns without output unless the layer set, both layer lists and both current
            // groups are all set.
            if (SidewalkLayers == null || SidewalkLayers.UpperLayers == null || SidewalkLayers.BottomLayers == null || SidewalkLayers.CurrentUpperLayersGroup == null || SidewalkLayers.CurrentLowerLayersGroup == null) return;
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && IsConsidered)
            {
                // The ladder anchor lies 0.5 × SidewalkWidth - 0.5 from leftPoint and is not
                // scaled, so a 3.0 m sidewalk gives 1.0.
                CDMPunkt pBottomLadderEnd = leftPoint.PolarP(0.5*SidewalkWidth - 0.5, false, "").PolarG(0.2, false, "");
                var actualUpperLayerObj = SidewalkLayers.CurrentUpperLayersGroup;
                var actualBottomLayerObj = SidewalkLayers.CurrentLowerLayersGroup;
                List<string> ladderLayersUpperList = actualUpperLayerObj.GiveGroupLadderDescriptionList();
                List<string> ladderLayersBottomList = actualBottomLayerObj.GiveGroupLadderDescriptionList();
                // Upper-group descriptions come first, followed by the lower-group ones, each in
                // the order its group returns them.
                List<string> jointLadderUpAndDown = ladderLayersUpperList.Concat(ladderLayersBottomList).ToList();

                CADdoc.AddLader_fromCDM(pBottomLadderEnd, pBottomLadderEnd.PolarD(2.0,false,""), jointLadderUpAndDown, true, eWidth.G025, "DRPrzTyp-T", eWidth.G018, 0.8, "CDMSTYLE", "Continuous");

                // dodawanie legendy rodzaju warstw
                List<string> legendRoadLayersList = SidewalkLayers.GiveLegendRoadLayersListToCAD();
                // The legend title names the side, and the legend is placed 10.0 from leftPoint
                // through PolarD.
                string obocznicaName = LeftSide ? "lewy" : "prawy";
                CADdoc.AddLegend_fromCDM(leftPoint.PolarD(10.0, false, ""), legendRoadLayersList, "LEGENDA (chodnik " + obocznicaName + "):", true, eWidth.G025, eWidth.G035, "DRPrzTyp-T", eWidth.G018, 0.8, "CDMSTYLE", "Continuous");
            }
        }
        #endregion
    }
}
