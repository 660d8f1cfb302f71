using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public partial class ObstacleRoad
    {
        private List<CDMPunkt> tempBcDataForDrawing;
        private List<CDMPunkt> tempUpperSectionPointsForDWGpoprzeczki;
        private List<CDMPunkt> tempLowerSectionPointsForDWGpoprzeczki;
        /// <summary>
        /// Builds the road cross-section for the canvas and, outside generator mode, rebuilds the CAD
        /// document; later steps read corner points stored by earlier ones, so the call order below
        /// matters.
        /// </summary>
        public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, bool definingObstacle, CadDocument CAD, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0)
        {
            // Outside generator mode the CAD document and the point lists are rebuilt on every call,
            // so repeated calls do not add to a previous drawing.
            if (ProgramWorkingMode != ProgramMode.BridgeGenerator)
            {
                CADdoc = new CadDocument();
                tempBcDataForDrawing = new List<CDMPunkt>();
                tempUpperSectionPointsForDWGpoprzeczki = new List<CDMPunkt>();
                tempLowerSectionPointsForDWGpoprzeczki = new List<CDMPunkt>();
            }

            this.definingObstacleDrawingMode = definingObstacle;
            drawingLinesScale = BridgeVarGen.Core.Drawing.Options.GiveLineScale(definingObstacle);
            CADgen = CAD;
            // Top points are collected again on each generator redraw; AddGauge appends to this
            // list, so it has to exist before the road is drawn.
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode) TopObstaclePoints = new List<CDMPunkt>();
            ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            // When nothing is considered, the empty element set is returned before p1 is set and
            // before any results are calculated.
            if (!RoadsData.RoadIsConsidered && !TrenchLeft.IsConsidered && !TrenchRight.IsConsidered &&
                !SidewalkLeft.IsConsidered && !SidewalkRight.IsConsidered) return elem;

            var data = RoadsData?.CurrentRoadData;
            double scaleFactor = 1;
            // While the obstacle is being defined it is drawn at the origin at true scale;
            // otherwise the caller's offset and scale factor apply.
            if (definingObstacle)
            {
                p1 = new CDMPunkt(0, 0);
                scaleFactor = 1;
            }
            else
            {
                p1 = new CDMPunkt(offsetX, offsetY);
                scaleFactor = imposedScaleFactor;
            }

            // Order matters: the road sets the corners and grade-line points, sidewalks start at
            // the road corners, shoulders start at the sidewalk or road ends, and trenches start
            // at the shoulder ends.
            AddDrawingTitle_DWG();
            ConsiderDrawingRoad(elem, data, scaleFactor, offsetX, offsetY);
            ConsiderDrawingSidewalks(elem, data, scaleFactor);
            ConsiderDrawingShoulders(elem, data, scaleFactor);
            ConsiderDrawingTrenches(elem, scaleFactor);

            // Results are calculated after drawing because the maximum height is read from the
            // gauge and trench points that were just placed.
            CalculateResults();
            AddSuperstructureLine(elem);
            AddResultsDimensions(elem, p1, data, scaleFactor);

            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacle)
            {
                FillListOfBottomPointsForSupportsHeightLocalization(offsetX, offsetY);
                FillTrenchTopPointsIfNeededForSupersctructureHeightAnalysis(offsetX, offsetY);
            }

            // DWG dla poprzeczek.
            if (ProgramWorkingMode != ProgramMode.BridgeGenerator)
            {
                // The lower outline is built from the upper points and the layer-bottom points
                // gathered while drawing, so it must come after all the drawing steps.
                List<CDMPunkt> lowerPoints = GivePreparedTotalPointListForBCpoprzeczki_Lower();
                CADdoc.AddData_fromCDM(tempBcDataForDrawing, shoulder_L_endPoint, shoulder_R_endPoint,
                    true, TrenchLeft.IsConsidered ? TrenchLeft.RightSideSlope : 0, TrenchRight.IsConsidered ? TrenchRight.LeftSideSlope : 0,
                    tempUpperSectionPointsForDWGpoprzeczki, lowerPoints);
            }

            return elem;
        }

        /// <summary>
        /// The title is added to the CAD document only in BC mode; it is placed HSK + 2 above
        /// p1, or 4 above it when no road is considered.
        /// </summary>
        private void AddDrawingTitle_DWG()
        {
            if (ProgramWorkingMode != ProgramMode.BC_przeszkoda) return;
            if (CADdoc == null) return;

            double dWidth = RoadsData.RoadIsConsidered ? RoadsData.CurrentRoadData.HSK + 2 : 4.0;

            string DWGtitle = RoadsData.RoadIsConsidered ? $"PRZEKRÓJ POPRZECZNY (droga klasy {RoadsData.CurrentRoadData.KLD}, typ {RoadsData.CurrentRoadData.TPR})" : $"PRZEKRÓJ POPRZECZNY";

            CADdoc.AddText_fromCDM(DWGtitle, p1.PolarG(dWidth), true, eWidth.G050, 0, MeasurementMode.EnumWidth, TextHorizontalJustification.Center,
                "DRPrzTyp-T", eWidth.G050, 0.8, true);
        }
    }
}
