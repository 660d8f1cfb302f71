/*
 * Models a river crossing as a channel with a bank slope and a shelf on each side, derives its
 * elevations and widths from the entered levels, slopes and widths, and draws its cross-section.
 * The entered properties feed read-only derived properties. Those in turn feed CalculateResults,
 * the validation limits in the borderConditions region and GiveElementsToDraw. GiveElementsToDraw
 * refreshes results and builds the section points around a base point standing for the measured
 * water level. It keeps the bank corner points in fields and adds polylines, dimensions and level
 * marks, plus CAD entities when a CadDocument is passed.
 * FillListOfBottomPointsForSupportsHeightLocalization reads those kept corners, so it yields
 * points only after a drawing has been produced.
 */
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;


namespace BridgeVarGen.Obstacles.River.Models
{
    /// <summary>
    /// River obstacle whose section runs, left to right: left shelf, left bank slope, channel
    /// bottom, right bank slope, right shelf. The water surface lies between the two slopes at
    /// LvlWaterMeasured.
    /// </summary>
    public class ObstacleRiver : ObstacleBase, ICopyable<ObstacleRiver>
    {
        /// <summary>
        /// Backing store for LvlWaterMeasured; the setter keeps AbsoluteAltitude equal to it.
        /// </summary>
        private double _lvlWaterMeasured;
        /// <summary>
        /// Bank corner points saved by the last GiveElementsToDraw call, in canvas coordinates
        /// including the base-point offset. They stay null until that call runs and are read by
        /// FillListOfBottomPointsForSupportsHeightLocalization.
        /// </summary>
        private CDMPunkt pBottomL;
        private CDMPunkt pBottomR;
        private CDMPunkt pShelfEndL;
        private CDMPunkt pShelfEndR;
        // other data:

        public ProgramMode ProgramWorkingMode { get; set; }

        /// <summary>
        /// When a wall flag is true, AddDimensions drops that side's slope dimension and slope
        /// label and measures the shelf from its end straight to the bottom corner.
        /// </summary>
        public bool LeftWallIsConsidered { get; set; }
        public bool RightWallIsConsidered { get; set; }

        /// <summary>
        /// Level of the high water in river
        /// </summary>
        public double LvlWaterHigh { get; set; }

        // Core parameter:

        /// <summary>
        /// Level of the defined water level in river (it is defined during sounding)
        /// </summary>
        public double LvlWaterMeasured
        {
            get => _lvlWaterMeasured;
            set
            {
                _lvlWaterMeasured = value;
                // Any write, including from the constructors and CopyToOriginal, moves
                // AbsoluteAltitude too, and the CAD water level block prints AbsoluteAltitude.
                AbsoluteAltitude = _lvlWaterMeasured;
            }
        }
        /// <summary>
        /// Level of the left shelf
        /// </summary>
        public double LvlShelfLeft { get; set; }
        /// <summary>
        /// Level of the right shelf
        /// </summary>
        public double LvlShelfRight { get; set; }
        /// <summary>
        /// Depth to the river bottom measured from the level of the water measured
        /// </summary>
        public double DepthToRiverBottom { get; set; }
        /// <summary>
        /// Width of the surface of the water measured
        /// </summary>
        public double WdtWaterSurface { get; set; }
        /// <summary>
        /// Width of the left shelf, between left structure's support axis and end of the shelf
        /// </summary>
        public double WdtShelfLeft { get; set; }
        /// <summary>
        /// Width of the right shelf, between right structure's support axis and end of the shelf
        /// </summary>
        public double WdtShelfRight { get; set; }
        /// <summary>
        /// Slope of the left bank (H:1)
        /// </summary>
        public double SlopeLeft { get; set; }
        /// <summary>
        /// Slope of the right bank (H:1)
        /// </summary>
        public double SlopeRight { get; set; }
        /// <summary>
        /// Clear of the structure above shelves (between life of the bottom structure and higher shelf head)
        /// </summary>
        public double ClrAboveShelves { get; set; }

        // Elevations and other derived values:
        public double LvlRiverBottom { get => LvlWaterMeasured - DepthToRiverBottom; }
        /// <summary>
        /// Full bank height from the bottom up to each shelf; with the defaults (bottom 89, shelves
        /// 92 and 91) these are 3 and 2.
        /// </summary>
        public double HeightSlopeLeft { get => LvlShelfLeft - LvlRiverBottom; }
        public double HeightSlopeRight { get => LvlShelfRight - LvlRiverBottom; }
        /// <summary>
        /// Horizontal run of each whole bank, height times the H:1 slope: 3 * 1.5 = 4.5 on the left
        /// and 2 * 1.5 = 3 on the right.
        /// </summary>
        public double DxSlopeLeft { get => HeightSlopeLeft * SlopeLeft; }
        public double DxSlopeRight { get => HeightSlopeRight * SlopeRight; }
        /// <summary>
        /// Bottom width is the surface width less the run of each bank below the water: 10 - 1 *
        /// 1.5 - 1 * 1.5 = 7. It turns negative once depth exceeds GetMaxDepthGeometry.
        /// </summary>
        public double WdtRiverBottom { get => WdtWaterSurface - DepthToRiverBottom * SlopeLeft - DepthToRiverBottom * SlopeRight; }

        /// <summary>
        /// Equal shelves count as left-higher, so ties pick the left shelf here and in
        /// AddDimensions.
        /// </summary>
        public bool IsLeftShelfHigher { get => LvlShelfLeft >= LvlShelfRight; }
        public double LvlHighestShelf
        {
            get
            {
                if (!IsLeftShelfHigher)
                    return LvlShelfRight;
                else
                    return LvlShelfLeft;
            }
        }
        /// <summary>
        /// The structure underside sits ClrAboveShelves over the higher shelf: 92 + 4 = 96 with the
        /// defaults.
        /// </summary>
        public double LvlStructureBottom { get => LvlHighestShelf + ClrAboveShelves; }
        /// <summary>
        /// Sum of the five section parts from left shelf end to right shelf end: 4 + 4.5 + 7 + 3 +
        /// 5 = 23.5. TotalHeight below gives 96 - 89 = 7.
        /// </summary>
        public double TotalWidth { get => WdtShelfLeft + DxSlopeLeft + WdtRiverBottom + DxSlopeRight + WdtShelfRight; }
        public double TotalHeight { get => LvlStructureBottom - LvlRiverBottom; }

        #region borderConditions
        // new stuff - borders of the validation
        public double GetMinShelfLeftGeometry()
        {
            // Lowest allowed left shelf level, never below the measured water. conditionalLimit
            // equals 2 * LvlWaterHigh - ClrAboveShelves - LvlStructureBottom and raises the limit
            // only when the right shelf lies below it. Defaults: 188 - 4 - 96 = 88; the right
            // shelf at 91 is not below that, so 90 is returned.
            var globalLimit = LvlWaterMeasured;
            var conditionalLimit = (LvlWaterHigh - ClrAboveShelves) - (LvlStructureBottom - LvlWaterHigh);
            return LvlShelfRight < conditionalLimit ? Math.Max(globalLimit, conditionalLimit) : globalLimit;
        }
        /// <summary>
        /// The upper bound keeps the shelf within maxDistancefromBottom of the channel bottom, e.g.
        /// 89 + 5 = 94.
        /// </summary>
        public double GetMaxShelfLeftGeometry(double maxDistancefromBottom) => LvlRiverBottom + maxDistancefromBottom;
        public double GetMinShelfRightGeometry()
        {
            // Mirror of GetMinShelfLeftGeometry, with the left shelf tested in the condition.
            var globalLimit = LvlWaterMeasured;
            var conditionalLimit = (LvlWaterHigh - ClrAboveShelves) - (LvlStructureBottom - LvlWaterHigh);
            return LvlShelfLeft < conditionalLimit ? Math.Max(globalLimit, conditionalLimit) : globalLimit;
        }
        public double GetMaxShelfRightGeometry(double maxDistancefromBottom) => LvlRiverBottom + maxDistancefromBottom;
        /// <summary>
        /// Depth at which the bottom width reaches zero: 10 / (1.5 + 1.5) ≈ 3.33. Vertical banks
        /// (slope sum 0) set no limit.
        /// </summary>
        public double GetMaxDepthGeometry => (SlopeLeft + SlopeRight > 0) ? (WdtWaterSurface / (SlopeLeft + SlopeRight)) : double.PositiveInfinity;
        /// <summary>
        /// Lowest measured water that keeps the higher shelf within maxDistancefromBottom of the
        /// bottom, since bottom = water - depth; e.g. 92 - 5 + 1 = 88.
        /// </summary>
        public double GetMinMeasuredWaterLevelGeometry(double maxDistancefromBottom) => LvlHighestShelf - maxDistancefromBottom + DepthToRiverBottom;
        /// <summary>
        /// Largest left slope that keeps WdtRiverBottom at or above zero: 10 / 1 - 1.5 = 8.5. A
        /// depth of zero or less sets no limit.
        /// </summary>
        public double GetMaxSlopeLeftGeometry => (DepthToRiverBottom > 0 ) ? ((WdtWaterSurface / DepthToRiverBottom) - SlopeRight) : double.PositiveInfinity;
        public double GetMaxSlopeRightGeometry => (DepthToRiverBottom > 0) ? ((WdtWaterSurface / DepthToRiverBottom) - SlopeLeft) : double.PositiveInfinity;
        /// <summary>
        /// Smallest surface width that keeps the bottom width at or above zero: 1 * (1.5 + 1.5) =
        /// 3.
        /// </summary>
        public double GetMinWaterSurfaceGeometry => DepthToRiverBottom * (SlopeLeft + SlopeRight);
        /// <summary>
        /// Measured water must stay at or below both shelves and the high water: min(92, 91, 94) =
        /// 91.
        /// </summary>
        public double GetMaxMeasuredWaterLevelGeometry => Math.Min(Math.Min(LvlShelfLeft, LvlShelfRight), LvlWaterHigh);
        /// <summary>
        /// High water must lie between the measured water and the structure underside.
        /// </summary>
        public double GetMinHighWaterLevelGeometry => LvlWaterMeasured;
        public double GetMaxHighWaterLevelGeometry => LvlStructureBottom;
        /// <summary>
        /// Smallest clearance that keeps the structure underside at or above high water: 94 - 92 =
        /// 2.
        /// </summary>
        public double GetMinClrAboveShelves => LvlWaterHigh - LvlHighestShelf;
        #endregion

        #region drawingVariables
        /// <summary>
        /// Dimension row offsets and label widths are copied from Options when the instance is
        /// created, so later changes to Options do not reach an existing instance.
        /// </summary>
        private double dimsLower1 = Options.dimsLower1;
        private double dimsLower2 = Options.dimsLower2;
        private double dimsLower3 = Options.dimsLower3;

        private double dimsUpper1 = Options.dimsUpper1;
        private double dimsUpper2 = Options.dimsUpper2;
        private double dimsUpper3 = Options.dimsUpper3;

        private double dimVert1 = Options.dimsVert1;
        private double dimVert2 = Options.dimsVert2;
        private double dimVert3 = Options.dimsVert3;

        private double shortLabW = Options.shortLabW;
        private double mediumLabW = Options.mediumLabW;
        #endregion

        /// <summary>
        /// Leaves every value at its default. Results and the mode are not set, so CalculateResults
        /// returns early, or throws if BridgeGenerator is later set while Results is still null.
        /// </summary>
        public ObstacleRiver()
        {
            // nothing to do
        }
        /// <summary>
        /// Sets a default section with the measured water at 90: bottom 89, shelves 92 and 91, high
        /// water 94, structure underside 96. Results are not computed here.
        /// </summary>
        public ObstacleRiver(ProgramMode programMode)
        {
            ProgramWorkingMode = programMode;
            Id = System.Guid.NewGuid();
            Name = "Rzeka";
            ObstacleType = ObstacleType.River;

            LeftWallIsConsidered = false;
            RightWallIsConsidered = false;

            LvlWaterHigh = 94;
            LvlWaterMeasured = 90;

            LvlShelfLeft = 92;
            LvlShelfRight = 91;

            DepthToRiverBottom = 1;
            WdtWaterSurface = 10;

            WdtShelfLeft = 4;
            WdtShelfRight = 5;

            SlopeLeft = 1.5;
            SlopeRight = 1.5;

            ClrAboveShelves = 4;


        }

        /// <summary>
        /// Places the obstacle at a route position with a fresh Id, fixes the mode to
        /// BridgeGenerator, derives the default section from altitude and computes Results at once.
        /// CalculateResults writes into Results, so Results must already exist by then.
        /// </summary>
        public ObstacleRiver(int nr, string name, double km, double angle, double altitude)
        {
            Nr = nr;
            Name = name;
            RouteKm = km;
            ObstacleAngle = angle;
            // LvlWaterMeasured is set before SetSomeStartData because every level that method sets
            // is derived from it.
            LvlWaterMeasured = altitude;
            AbsoluteAltitude = altitude;
            Id = System.Guid.NewGuid();
            ObstacleType = ObstacleType.River;
            ProgramWorkingMode = ProgramMode.BridgeGenerator;
            SetSomeStartData();
            CalculateResults();
        }

        /// <summary>
        /// Like the constructor above, but it takes the caller's mode and does not compute Results.
        /// </summary>
        public ObstacleRiver(ProgramMode _programWorkingMode, int nr, int routeKm, double absoluteAlt, double angle)
        {
            ProgramWorkingMode = _programWorkingMode;
            Nr = nr;
            RouteKm = routeKm;
            Name = "Rzeka1";
            ObstacleType = ObstacleType.River;
            ObstacleAngle = angle;
            LvlWaterMeasured = absoluteAlt;
            AbsoluteAltitude = absoluteAlt;
            SetSomeStartData();
        }

        private void SetSomeStartData()
        {
            // All levels are offsets from LvlWaterMeasured, so it must be set before this runs.
            // For 90 this gives the same section as the ProgramMode constructor.
            LvlWaterHigh = LvlWaterMeasured + 4;

            LvlShelfLeft = LvlWaterMeasured + 2;
            LvlShelfRight = LvlWaterMeasured + 1;

            DepthToRiverBottom = 1;
            WdtWaterSurface = 10;

            WdtShelfLeft = 4;
            WdtShelfRight = 5;

            SlopeLeft = 1.5;
            SlopeRight = 1.5;

            ClrAboveShelves = 4;
        }

        /// <summary>
        /// Builds a BridgeGenerator-mode river, fills Results and draws it once in defining mode
        /// without CAD, which also stores the bank corner points.
        /// </summary>
        public static ObstacleRiver CreateTestData(int nr, int routeKm, double absoluteAlt, double angle)
        {
            var riv = new ObstacleRiver(ProgramMode.BridgeGenerator, nr, routeKm, absoluteAlt, angle);
            riv.CalculateResults();
            riv.GiveElementsToDraw(5000, 10000, 0.5, 0.5, Skala.m_1_100, Jednostki.mm, true, null);
            return riv;
        }


        private List<CDMPunkt> tempBcDataForDrawing;


        #region copying
        /// <summary>
        /// Copies the entered section values and Results into target; derived values follow from
        /// the copied inputs. This method does not copy the wall flags or ProgramWorkingMode.
        /// </summary>
        public void CopyToOriginal(ObstacleRiver target)
        {
            if (target == null) return;

            // Copy base properties first
            base.CopyToOriginal(target);

            // Copy ObstacleRiver-specific properties
            target.LvlWaterHigh = this.LvlWaterHigh;
            // Written after the base copy, so its setter leaves target.AbsoluteAltitude equal to
            // this water level.
            target.LvlWaterMeasured = this.LvlWaterMeasured;
            target.LvlShelfLeft = this.LvlShelfLeft;
            target.LvlShelfRight = this.LvlShelfRight;
            target.DepthToRiverBottom = this.DepthToRiverBottom;
            target.WdtWaterSurface = this.WdtWaterSurface;
            target.WdtShelfLeft = this.WdtShelfLeft;
            target.WdtShelfRight = this.WdtShelfRight;
            target.SlopeLeft = this.SlopeLeft;
            target.SlopeRight = this.SlopeRight;
            target.ClrAboveShelves = this.ClrAboveShelves;

            // Copy results if needed
            if (this.Results != null)
            {
                // A missing target Results is created first so the values have somewhere to go.
                // When this Results is null, the target's is left as it is.
                if (target.Results == null)
                    target.Results = new ObstacleResults();
                this.Results.CopyToOriginal(target.Results);
            }
        }
        #endregion

        /// <summary>
        /// Fills Results from the derived widths; the numbers below use the ProgramMode constructor
        /// defaults.
        /// </summary>
        public override void CalculateResults()
        {
            // Results are filled only in BridgeGenerator mode. In any other mode the earlier Results values
            // are left as they are, so the dimensions that read Results show whatever they held
            // before.
            if (ProgramWorkingMode != ProgramMode.BridgeGenerator) return;

            // dy1 and dy2 are the bank runs below the water, so dxs1 and dxs2 are the runs above
            // it, (shelf - water) * slope: 4.5 - 1.5 = 3 and 3 - 1.5 = 1.5.
            var dy1 = DepthToRiverBottom * SlopeLeft;
            var dy2 = DepthToRiverBottom * SlopeRight;

            var dxs1 = DxSlopeLeft - dy1;
            var dxs2 = DxSlopeRight - dy2;

            // Distance from the water-surface centre, the obstacle axis, to each shelf end: 5 + 3
            // + 4 = 12 on the left, 5 + 1.5 + 5 = 11.5 on the right, 23.5 in total, equal to
            // TotalWidth. GiveElementsToDraw places the shelf ends at these same distances.
            var leftDistans = WdtWaterSurface / 2 + dxs1 + WdtShelfLeft;
            var rightDistans = WdtWaterSurface / 2 + dxs2 + WdtShelfRight;


            Results!.LeftAxisDistans = Math.Round(leftDistans, 2);
            Results.RightAxisDistans = Math.Round(rightDistans, 2);
            Results.TotalWidth = Math.Round(leftDistans + rightDistans, 2);
            // Height from the measured water up to the structure underside: 96 - 90 = 6.
            Results.MaxHeightAboveAbsoluteAlt = Math.Round(LvlStructureBottom - LvlWaterMeasured, 2);
        }


        public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY)
        {
            // The list is rebuilt on every call, holding up to four points left to right: left
            // shelf end, left bottom corner, right bottom corner, right shelf end. Any corner not
            // yet drawn is skipped.
            BottomObstaclePoints = new List<CDMPunkt>();


            var waterLevelOffset = 0.0;

            if (pShelfEndL != null)
            {
                if(WdtShelfLeft >= 0.5)
                {
                    // Subtracting the offsets turns canvas points back into coordinates relative
                    // to the base point that GiveElementsToDraw uses outside defining mode.
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndL.X - offsetX, pShelfEndL.Y - offsetY));
                }
                else
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndL.X - offsetX, (pShelfEndL.Y - offsetY) + waterLevelOffset));
                }

                
            }

            if (pBottomL != null) BottomObstaclePoints.Add(new CDMPunkt(pBottomL.X - offsetX, (pBottomL.Y - offsetY) + waterLevelOffset));
            if (pBottomR != null) BottomObstaclePoints.Add(new CDMPunkt(pBottomR.X - offsetX, (pBottomR.Y - offsetY) + waterLevelOffset));

            if (pShelfEndR != null)
            {
                if (WdtShelfRight >= 0.5)
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndR.X - offsetX, pShelfEndR.Y - offsetY));
                }
                else
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndR.X - offsetX, (pShelfEndR.Y - offsetY) + waterLevelOffset));
                }
            }
        }


        public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, bool definingObstacle, CadDocument CADgen, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0)
        {

            // preparace
            if(ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacle) TopObstaclePoints = new List<CDMPunkt>();
            // Stored so that AddDimensions, which has no such parameter, knows the mode; it draws
            // dimensions only in defining mode.
            definingObstacleDrawingMode = definingObstacle;
            drawingLinesScale = Options.GiveLineScale(definingObstacle);
            var eleDoNarysowania = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);
            CDMPunkt basePoint;
            // Maps a level to canvas Y relative to the base point, which stands for
            // LvlWaterMeasured. Higher levels get smaller Y, e.g. a shelf at 92 over water at 90
            // gives basePoint.Y - 2. Vertical differences are not multiplied by imposedFactor.
            double ToCanvasY(double realY)
            {
                double yOffsetDiff = realY - LvlWaterMeasured;
                return basePoint.Y - yOffsetDiff;
            }


            double imposedFactor;
            // In defining mode the section is drawn at the origin at factor 1. Otherwise it is
            // drawn at the caller's offset with imposedScaleFactor, whose default 0 would put
            // every point on basePoint.X.
            if (definingObstacle)
            {
                basePoint = new CDMPunkt(0, 0);
                imposedFactor = 1;
            }
            else
            {
                basePoint = new CDMPunkt(offsetX, offsetY);
                imposedFactor = imposedScaleFactor;
            }

            // Results are refreshed before drawing; the OOL and OOP labels are taken from the
            // section's widths, as Results are left alone outside BridgeGenerator mode.
            CalculateResults();

            // points gerration
            double yy = basePoint.Y;

            // Canvas Y of each level; with the defaults at the origin: bottom 1, shelves -2 and
            // -1, high water -4, structure underside -6.
            var yBottom = ToCanvasY(LvlRiverBottom);

            var yWaterHigh = ToCanvasY(LvlWaterHigh);
            var yStructBottom = ToCanvasY(LvlStructureBottom);
            var yShelfL = ToCanvasY(LvlShelfLeft);
            var yShelfR = ToCanvasY(LvlShelfRight);

            // Points are built outward from the axis: water edges first, then bottom corners moved
            // inward by the under-water run, shelf edges moved outward by the whole bank run, and
            // shelf ends moved outward by the shelf width. Defaults at factor 1: water ±5, bottom
            // ±3.5, shelf edges -8 and 6.5, shelf ends -12 and 11.5.
            var waterSideGap = WdtWaterSurface / 2.0;
            var pWwl = new CDMPunkt(basePoint.X - waterSideGap * imposedFactor, yy);
            var pWwp = new CDMPunkt(basePoint.X + waterSideGap * imposedFactor, yy);
            var dy1 = DepthToRiverBottom * SlopeLeft;
            var dy2 = DepthToRiverBottom * SlopeRight;
            // These two corners and the shelf ends are kept in fields for
            // FillListOfBottomPointsForSupportsHeightLocalization.
            pBottomL = new(pWwl.X + dy1 * imposedFactor, yBottom);
            pBottomR = new(pWwp.X - dy2 * imposedFactor, yBottom);

            var pShL = new CDMPunkt(pBottomL.X - DxSlopeLeft * imposedFactor, yShelfL);
            var pShR = new CDMPunkt(pBottomR.X + DxSlopeRight * imposedFactor, yShelfR);

            pShelfEndL = new(pShL.X - WdtShelfLeft * imposedFactor, yShelfL);
            pShelfEndR = new(pShR.X + WdtShelfRight * imposedFactor, yShelfR);

            // polyline drawings
            var polilineStr = new CDMKolekcjaPunktow();
            // Ground profile as an open polyline from the left shelf end to the right shelf end.
            polilineStr.Add(pShelfEndL);
            polilineStr.Add(pShL);
            polilineStr.Add(pBottomL);
            polilineStr.Add(pBottomR);
            polilineStr.Add(pShR);
            polilineStr.Add(pShelfEndR);
            eleDoNarysowania.DodajPolilinie(polilineStr, Options.brushObstaclesMain, Options.lineThicknessObstacle / drawingLinesScale);

            var polilineWater = new CDMKolekcjaPunktow();
            // Water body as a closed trapezoid: the surface left to right, then the bottom right
            // to left, so the outline does not cross itself.
            polilineWater.Add(pWwl);
            polilineWater.Add(pWwp);
            polilineWater.Add(pBottomR);
            polilineWater.Add(pBottomL);
            eleDoNarysowania.DodajPoligon(polilineWater, Brushes.LightBlue, Options.brushObstaclesMain, Options.lineThicknessObstacleThin / drawingLinesScale);

            // other lines
            var pWl = new CDMPunkt(pShelfEndL.X, yWaterHigh);
            var pWr = new CDMPunkt(pShelfEndR.X, yWaterHigh);
            // High water is drawn dashed across the full width between the shelf ends.
            eleDoNarysowania.DodajLiniePrzerywana(pWl, pWr, Options.brushObstaclesGauge, Options.lineThicknessObstacleThin / drawingLinesScale, drawingLinesScale * 0.8, drawingLinesScale * 0.4);

            // Structure underside line across the same width. In BridgeGenerator mode outside
            // defining mode, its ends become TopObstaclePoints relative to the base point.
            var pSl = new CDMPunkt(pShelfEndL.X, yStructBottom);
            var pSr = new CDMPunkt(pShelfEndR.X, yStructBottom);
            eleDoNarysowania.DodajLiniePrzerywana(pSl, pSr, Options.brushObstaclesSuperstructure, Options.lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 0.7, drawingLinesScale * 0.3);

            if (ProgramWorkingMode == Core.Models.ProgramMode.BridgeGenerator && !definingObstacle)
            {
                TopObstaclePoints.Add(new CDMPunkt(pSl.X - offsetX, pSl.Y - offsetY));
                TopObstaclePoints.Add(new CDMPunkt(pSr.X - offsetX, pSr.Y - offsetY));
            }

            // Axis through the base point, running from near the structure underside down below
            // the water.
            eleDoNarysowania.DodajLinieOsiowa(new CDMPunkt(basePoint.X, yStructBottom - 2), basePoint.PolarD(2.5), Options.brushObstaclesAxis, Options.lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 0.5, drawingLinesScale * 0.2, drawingLinesScale * 0.25);
            if (!definingObstacleDrawingMode)
            {
                // Route kilometre label above the structure line, drawn only outside defining
                // mode.
                var pA = new CDMPunkt(basePoint.X, yStructBottom);
                eleDoNarysowania.DodajLinie(pA.PolarG(4), pA.PolarG(7.0), Options.brushObstaclesAxis, Options.lineThicknessObstacleAxis / (1.5 * drawingLinesScale), thickConstant: 5);
                eleDoNarysowania.DodajTekst(pA.PolarG(8.0).PolarP(0.5), Options.brushObstaclesAxis, Brushes.Transparent, Brushes.Transparent, 1.0, 8.0, $"{RouteKm:F1}", 50, 16, 0, 0.0, HorizontalAlignment.Left, VerticalAlignment.Center, 10);
            }

            // Side boundary lines from just above each structure end down past the shelf ends.
            eleDoNarysowania.DodajLiniePrzerywana(pSl.PolarG(1), pShelfEndL.PolarD(2), Options.brushObstaclesBorders, Options.lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 1.0, drawingLinesScale * 0.4);
            eleDoNarysowania.DodajLiniePrzerywana(pSr.PolarG(1), pShelfEndR.PolarD(2), Options.brushObstaclesBorders, Options.lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 1.0, drawingLinesScale * 0.4);


            // dimensions
            AddDimensions(eleDoNarysowania, pShelfEndL, pShelfEndR, pShL, pShR, pBottomL, pBottomR, pWwl, pWwp, pSl, pSr, pWl, pWr, basePoint);


            // levels
            if (!definingObstacle)
            {
                // Measured water level mark. The bottom points are then taken from the corners
                // just computed, which is why this call comes after the point generation.
                var rsl = definingObstacleDrawingMode ? Options.levelsFontSizeML : Options.levelsFontSize;
                eleDoNarysowania.DodajZnakKoty(LC_CDM.CDM.Symetria(pWwl, pWwp), Math.Round(LvlWaterMeasured, 2), drawingLinesScale * 0.5,
              0.5 / drawingLinesScale, rsl, rsl + 4, Brushes.Black, Options.brushDistinctColor, Brushes.Black, false, true,
              typZnaku: 6, dlOlowka: 70, komentarzOznacz: "");
                FillListOfBottomPointsForSupportsHeightLocalization(offsetX, offsetY);
            }


            // drawings in CAD
            if (CADgen != null && !definingObstacle)
            {
                // Lines and polylines go to the layer with suffix -L; text and level blocks go to
                // the layer with suffix -T.
                var layrA = CADoptions.layerObst + "-L";

                var layrTxt = CADoptions.layerObst + "-T";

                CADgen.AddPolyline_fromCDM(polilineWater, true, true, layrA, CADoptions.ObsLineNormal);
                CADgen.AddPolyline_fromCDM(polilineStr, false, true, layrA, CADoptions.ObsLineThick);
                CADgen.AddLine_fromCDM(pWl, pWr, true, layrA, CADoptions.ObsLineThin, CADoptions.DashedLineName);
                CADgen.AddLine_fromCDM(basePoint.PolarG(2.5), basePoint.PolarD(2), true, layrA, CADoptions.ObsAxisLine, CADoptions.ObsAxisLineName);

                // Obstacle name, rotated 90 degrees, placed beside the axis; skipped when Name is
                // empty.
                if(!string.IsNullOrEmpty(Name)) CADgen.AddText_fromCDM(Name, basePoint.PolarL(0.15).PolarG(1.0), 
                    true, CADoptions.TextHeightNormal, 90, LC_DWGJson.MeasurementMode.EnumWidth, 
                    LC_DWGJson.TextHorizontalJustification.Center, layrTxt, CADoptions.TextColorThick, CADoptions.TextWidthFactor, false);

                // The water level block shows AbsoluteAltitude, which the LvlWaterMeasured setter
                // keeps equal to the water level.
                CADgen.AddInsert_fromCDM(CADoptions.kotaObst, LC_CDM.CDM.Symetria(pWwl, pWwp), true, 1, 1, 1, 0.0,
                   new List<BlockAttribute>() { new BlockAttribute() { sTag=CADoptions.kotaObstTag, sValue=$"{AbsoluteAltitude:F2}" } },
                    layrTxt, CADoptions.TextHeightNormal);

                CADgen.AddInsert_fromCDM(CADoptions.kotaObst, LC_CDM.CDM.Symetria(pWl, pWr), true, 1, 1, 1, 0.0,
                   new List<BlockAttribute>() { new BlockAttribute() { sTag = CADoptions.kotaObstTag, sValue = $"{LvlWaterHigh:F2} (PWW)" } },
                    layrTxt, CADoptions.TextHeightNormal);

            }

            return eleDoNarysowania;
        }


        /// <summary>
        /// Adds dimensions, slope labels and level marks. It reads definingObstacleDrawingMode set
        /// by GiveElementsToDraw, so it does nothing outside defining mode.
        /// </summary>
        private void AddDimensions(ElementyDoNarysowania elem,
            CDMPunkt pShelfEndL, CDMPunkt pShelfEndR,
            CDMPunkt pShelfL, CDMPunkt pShelfR,
            CDMPunkt pBottomL, CDMPunkt pBottomR,
            CDMPunkt pWaterL, CDMPunkt pWaterR,
            CDMPunkt pStructL, CDMPunkt pStructR,
            CDMPunkt pHighWaterL, CDMPunkt pHighWaterR,
            CDMPunkt basePoint)
        {
            // lower level dims
            if (!definingObstacleDrawingMode) return;

            // Without a left wall the shelf is dimensioned alone and the bank run gets its own
            // dimension. With a wall, one dimension spans from the shelf end to the bottom corner
            // and is still labelled with WdtShelfLeft.
            if (!LeftWallIsConsidered)
            {
                elem.DodajWymiar(pShelfEndL, pShelfL, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SPL", WdtShelfLeft.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            }
            else
            {
                elem.DodajWymiar(pShelfEndL, pBottomL, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SPL", WdtShelfLeft.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            }

            if (!LeftWallIsConsidered)
                elem.DodajWymiar(pShelfL, pBottomL, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SLx", DxSlopeLeft.ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            // Every part in row one is placed at dimsLower1 below the left bottom corner, so the
            // parts line up in one row.
            elem.DodajWymiar(pBottomL, pBottomR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SDR", WdtRiverBottom.ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            if (!RightWallIsConsidered)
                elem.DodajWymiar(pBottomR, pShelfR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SPx", DxSlopeRight.ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);

            if (!RightWallIsConsidered)
            {
                elem.DodajWymiar(pShelfR, pShelfEndR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SPP", WdtShelfRight.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            }
            else
            {
                elem.DodajWymiar(pBottomR, pShelfEndR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower1),
                    Brushes.Black, "SPP", WdtShelfRight.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            }


            // summaric data row
            elem.DodajWymiar(pShelfEndL, pShelfEndR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower3), Brushes.Black,
                "CSP", TotalWidth.ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            // Row two splits the width at the axis, using the same sums as leftDistans and
            // rightDistans in CalculateResults: 12.00 and 11.50 with the defaults.
            elem.DodajWymiar(pShelfEndL, basePoint.PolarD(2.5), KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower2), Brushes.Black,
                "OOL", Math.Round(WdtWaterSurface / 2 + DxSlopeLeft - DepthToRiverBottom * SlopeLeft + WdtShelfLeft, 2).ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            elem.DodajWymiar(basePoint.PolarD(2.5), pShelfEndR, KierOdsuniecia.W_DoI, pBottomL.PolarD(dimsLower2), Brushes.Black,
                "OOP", Math.Round(WdtWaterSurface / 2 + DxSlopeRight - DepthToRiverBottom * SlopeRight + WdtShelfRight, 2).ToString("F2"), false, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);


            // upper level
            elem.DodajWymiar(pWaterL, pWaterR, KierOdsuniecia.W_GorI, pWaterL.PolarG(dimsUpper1), Brushes.Black,
                "SZW", WdtWaterSurface.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);

            // vertical level
            elem.DodajWymiar(pBottomR, pWaterR, KierOdsuniecia.P_LewI, pWaterR.PolarP(dimVert1), Brushes.Black,
                "GWP", DepthToRiverBottom.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            // The clearance dimension sits on the side of the higher shelf, right of the left
            // shelf edge or left of the right one; ties use the left side.
            var highLvlP = IsLeftShelfHigher ? pShelfL : pShelfR;
            if (IsLeftShelfHigher)
                elem.DodajWymiar(highLvlP, pStructL, KierOdsuniecia.P_LewI, highLvlP.PolarP(dimVert1), Brushes.Black,
                "SUN", ClrAboveShelves.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);
            else
                elem.DodajWymiar(highLvlP, pStructR, KierOdsuniecia.L_PraI, highLvlP.PolarL(dimVert1), Brushes.Black,
                "SUN", ClrAboveShelves.ToString("F2"), true, 2, Options.obstacleDimsOpacity, 12, 70d, 20, 7);

            // slope indicators
            if (!LeftWallIsConsidered)
            {
                // Slope text is placed near the middle of each bank, shifted up and outward, and
                // shows the ratio with one decimal, e.g. 1:1.5.
                var slopeP = CDM.Symetria(pShelfL, pBottomL).PolarG(Options.slopeDy).PolarL(Options.slopeDx + 0.05);
                elem.DodajTekst1(slopeP, Options.inclinationFontColor, 
                    Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, $"1:{SlopeLeft:F1}", 40, 14, 1, 
                    0.0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
            }
            if (!RightWallIsConsidered)
            {
                var slopeP = CDM.Symetria(pShelfR, pBottomR).PolarG(Options.slopeDy).PolarP(Options.slopeDx + 0.05);
                elem.DodajTekst1(slopeP, Options.inclinationFontColor,
                    Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, $"1:{SlopeRight:F1}", 40, 14, 1,
                    0.0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
            }


            // other levels
            var rsl = definingObstacleDrawingMode ? Options.levelsFontSizeML : Options.levelsFontSize;

            // Level marks for both shelves, the measured water and the high water, each rounded to
            // two decimals. Here rsl is always levelsFontSizeML, as this code runs only in
            // defining mode.
            elem.DodajZnakKoty(LC_CDM.CDM.Symetria(pShelfL, pShelfEndL), Math.Round(LvlShelfLeft, 2), drawingLinesScale*0.5,
              0.5 / drawingLinesScale, rsl, rsl + 4, Brushes.Black, Options.brushDistinctColor, Brushes.Black, false, true,
              typZnaku: 2, dlOlowka: 70, komentarzOznacz: " (PPL)");
            elem.DodajZnakKoty(LC_CDM.CDM.Symetria(pShelfR, pShelfEndR), Math.Round(LvlShelfRight, 2), drawingLinesScale*0.5,
                0.5 / drawingLinesScale, rsl, rsl+4, Brushes.Black, Options.brushDistinctColor, Brushes.Black, false, true,
                typZnaku: 2, dlOlowka: 70, komentarzOznacz: " (PPP)");

            elem.DodajZnakKoty(LC_CDM.CDM.Symetria(pWaterL, pWaterR), Math.Round(LvlWaterMeasured, 2), drawingLinesScale*0.5,
                0.5 / drawingLinesScale, rsl, rsl+4, Brushes.Black, Options.brushDistinctColor, Brushes.Black, false, true,
                typZnaku: 2, dlOlowka: 70, komentarzOznacz: " (PWP)");

            elem.DodajZnakKoty(LC_CDM.CDM.Symetria(pHighWaterL, pHighWaterR), Math.Round(LvlWaterHigh, 2), drawingLinesScale*0.5,
                0.5 / drawingLinesScale, rsl, rsl+4, Brushes.Black, Options.brushDistinctColor, Brushes.Black, false, true,
                typZnaku: 2, dlOlowka: 70, komentarzOznacz: " (PWW)");



        }

    }
}
