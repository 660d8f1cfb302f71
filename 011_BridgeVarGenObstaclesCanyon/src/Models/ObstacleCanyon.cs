/*
 * Models a canyon crossed by a route as a cross-section: a flat shelf on each side at its own
 * level, sloped walls down to a flat bottom, and a structure line set a clearance above the higher
 * shelf. Setting either shelf level or the depth recomputes LvlBottom from the lower shelf and
 * copies it into AbsoluteAltitude. The read-only properties derive widths, heights and input
 * limits from the stored values. GiveElementsToDraw turns the levels into canvas points and draws
 * the profile, axis and labels, adds dimensions in defining mode only, and can also write CAD
 * entities. The corner points it keeps in fields are what
 * FillListOfBottomPointsForSupportsHeightLocalization reads, so that method yields points only
 * after a draw.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System.Windows;
using System.Windows.Media;

namespace BridgeVarGen.Obstacles.Canyon.Models
{
    /// <summary>
    /// Levels are absolute heights and widths are horizontal lengths. Each slope is a horizontal
    /// run per unit of height, shown as 1:n, and every slope and width formula below relies on that
    /// convention.
    /// </summary>
    public class ObstacleCanyon : ObstacleBase, ICopyable<ObstacleCanyon>
    {
        private List<CDMPunkt> tempBcDataForDrawing;
        /// <summary>
        /// These copy the Options values once, when the instance is created, so later changes to
        /// Options do not reach an existing obstacle.
        /// </summary>
        double dimsLower1 = Options.dimsLower1;
        double dimsLower2 = Options.dimsLower2;
        double dimsLower3 = Options.dimsLower3;
        double dimsUpper1 = Options.dimsUpper1;
        double dimsUpper2 = Options.dimsUpper2;
        double dimsUpper3 = Options.dimsUpper3;
        double dimVert1 = Options.dimsVert1;
        double dimVert2 = Options.dimsVert2;
        double dimVert3 = Options.dimsVert3;
        double shortLabW = Options.shortLabW;
        double mediumLabW = Options.mediumLabW;

        /// <summary>
        /// Outside BridgeGenerator mode, CalculateResults does nothing and GiveElementsToDraw
        /// neither resets nor fills TopObstaclePoints.
        /// </summary>
        public ProgramMode ProgramWorkingMode {get; set;}

        private double _lvlShelfLeft;
        public double LvlShelfLeft
        {
            get => _lvlShelfLeft;
            // Each of the three level setters recomputes LvlBottom and then AbsoluteAltitude, so
            // the bottom stays consistent whatever order the inputs are set in.
            set
            {
                _lvlShelfLeft = value;
                UpdateBottomLvl();
                AbsoluteAltitude = LvlBottom;
            }
        }

        private double _lvlShelfRight;
        public double LvlShelfRight
        {
            get => _lvlShelfRight;
            set
            {
                _lvlShelfRight = value;
                UpdateBottomLvl();
                AbsoluteAltitude = LvlBottom;
            }
        }

        /// <summary>
        /// Public field that the setters keep equal to LvlLowestShelf - DepthToBottom. A direct
        /// assignment holds only until the next setter call or UpdateBottomLvl.
        /// </summary>
        public double LvlBottom;

        private double _depthToBottom;
        public double DepthToBottom
        {
            get => _depthToBottom;
            set
            {
                _depthToBottom = value;
                UpdateBottomLvl();
                AbsoluteAltitude = LvlBottom;
            }
        }

        public double WdtUp { get; set; }

        public double WdtShelfLeft { get; set; }
        public double WdtShelfRight { get; set; }
        public double SlopeLeft { get; set; }
        public double SlopeRight { get; set; }
        public double ClrAboveShelves { get; set; }

        /// <summary>
        /// With equal shelves, both IsLeftShelfLower and IsLeftShelfHigher are true, so the left
        /// shelf counts as both the lowest and the highest.
        /// </summary>
        public bool IsLeftShelfLower => LvlShelfLeft <= LvlShelfRight;

        public double LvlLowestShelf => IsLeftShelfLower ? LvlShelfLeft : LvlShelfRight;

        public void UpdateBottomLvl()
        {
            // Example: shelves at 92 and 91 with depth 2 give 91 - 2 = 89. Each level setter calls
            // this, so the depth is always measured from the lower shelf.
            LvlBottom = LvlLowestShelf - DepthToBottom;
        }

        /// <summary>
        /// These read the stored LvlBottom, so they are current only after the last setter has run.
        /// With shelves 92 and 91 and bottom 89, they are 3 and 2.
        /// </summary>
        public double HeightSlopeLeft => LvlShelfLeft - LvlBottom;
        public double HeightSlopeRight => LvlShelfRight - LvlBottom;

        /// <summary>
        /// Horizontal run of each wall is its height times its slope, e.g. 3 * 1.5 = 4.5 and 2 *
        /// 1.5 = 3.
        /// </summary>
        public double DxSlopeLeft => HeightSlopeLeft * SlopeLeft;
        public double DxSlopeRight => HeightSlopeRight * SlopeRight;

        /// <summary>
        /// Top width less both runs, e.g. 10 - 4.5 - 3 = 2.5. It goes negative when the walls are
        /// too wide for WdtUp; the _BottomWidth limits below give the input bounds at which it
        /// reaches zero.
        /// </summary>
        public double WdtBottom => WdtUp - DxSlopeLeft - DxSlopeRight;

        public bool IsLeftShelfHigher => LvlShelfLeft >= LvlShelfRight;

        public double LvlHighestShelf => IsLeftShelfHigher ? LvlShelfLeft : LvlShelfRight;

        /// <summary>
        /// Higher shelf plus clearance, e.g. 92 + 3 = 95.
        /// </summary>
        public double LvlStructureBottom => LvlHighestShelf + ClrAboveShelves;

        /// <summary>
        /// The two runs and the bottom width add back up to WdtUp, so this equals WdtShelfLeft +
        /// WdtUp + WdtShelfRight, e.g. 4 + 10 + 5 = 19.
        /// </summary>
        public double TotalWidth => WdtShelfLeft + DxSlopeLeft + WdtBottom + DxSlopeRight + WdtShelfRight;
        /// <summary>
        /// From the bottom up to the structure line, e.g. 95 - 89 = 6. CalculateResults stores the
        /// same difference.
        /// </summary>
        public double TotalHeight => LvlStructureBottom - LvlBottom;

        /// <summary>
        /// Wall heights worked out from the inputs alone, without LvlBottom. The lower shelf's wall
        /// is the depth, and the other wall adds the shelf difference, e.g. 2 + 1 = 3 for the left
        /// wall when the left shelf is higher.
        /// </summary>
        public double HeightLeftRaw => IsLeftShelfLower
                  ? DepthToBottom
                  : DepthToBottom + Math.Abs(LvlShelfLeft - LvlShelfRight);

        public double HeightRightRaw => IsLeftShelfLower
                  ? DepthToBottom + Math.Abs(LvlShelfLeft - LvlShelfRight)
                  : DepthToBottom;

        /// <summary>
        /// Lowest left shelf level that keeps WdtBottom at zero or more while the left shelf is the
        /// lower one. In that case WdtBottom = WdtUp - depth * (SlopeLeft + SlopeRight) - (right -
        /// left) * SlopeRight, solved here for left. Example: right 91, top 10, depth 2, slopes 1.5
        /// gives 91 - 4 / 1.5 = 88.33. A right slope of zero or less gives no bound.
        /// </summary>
        public double GetMinShelfLeftGeometry
            => SlopeRight > 0 ?
            LvlShelfRight - (WdtUp - DepthToBottom * (SlopeLeft + SlopeRight)) / SlopeRight
            : double.NegativeInfinity;

        /// <summary>
        /// Same bound for the right shelf when it is the lower one, solved through SlopeLeft; e.g.
        /// left 92 gives 92 - 4 / 1.5 = 89.33.
        /// </summary>
        public double GetMinShelfRightLvl_BottomWidth
            => SlopeLeft > 0 ?
            LvlShelfLeft - (WdtUp - DepthToBottom * (SlopeLeft + SlopeRight)) / SlopeLeft
            : double.NegativeInfinity;

        /// <summary>
        /// These keep the two shelves within val of each other: each bound is the other shelf's
        /// level minus or plus val.
        /// </summary>
        public double GetMinShelfLeftLvl_Height(double val) =>  LvlShelfRight - val;
        public double GetMinShelfRightLvl_Height(double val) => LvlShelfLeft - val;

        public double GetMaxShelfLeftLvl_Height(double val) => LvlShelfRight + val;
        public double GetMaxShelfRightLvl_Height(double val) => LvlShelfLeft + val;

        /// <summary>
        /// Highest left shelf level before the left wall, now the taller one, uses up the bottom
        /// width: right + (WdtUp - depth * sum) / SlopeLeft, e.g. 91 + 4 / 1.5 = 93.67. A
        /// non-positive slope gives no bound.
        /// </summary>
        public double GetMaxShelfLeftLvl_BottomWidth
            => SlopeLeft > 0 ?
            LvlShelfRight + (WdtUp - DepthToBottom * (SlopeLeft + SlopeRight)) / SlopeLeft
            : double.PositiveInfinity;

        /// <summary>
        /// Mirror of the bound above for a raised right shelf, divided by SlopeRight, e.g. 92 + 4 /
        /// 1.5 = 94.67.
        /// </summary>
        public double GetMaxShelfRightLvl_BottomWidth
            => SlopeRight > 0 ?
            LvlShelfLeft + (WdtUp - DepthToBottom * (SlopeLeft + SlopeRight)) / SlopeRight
            : double.PositiveInfinity;

        /// <summary>
        /// Largest depth at which WdtBottom is still zero or more, solved from WdtUp = depth *
        /// (SlopeLeft + SlopeRight) + shelf difference * slope of the higher shelf's wall.
        /// </summary>
        public double GetMaxDepthGeometry_BottomWidth
            {
            get
            {
                double sum = SlopeLeft + SlopeRight;
                if (sum <= 0) return double.PositiveInfinity;

                double heightDiff = Math.Abs(LvlShelfLeft - LvlShelfRight);
                // With equal shelves this picks SlopeRight, but the difference is then zero, so
                // the choice has no effect.
                double higherSlope = IsLeftShelfLower ? SlopeRight : SlopeLeft;

                // Example: shelves 92 and 91, top 10, both slopes 1.5 gives (10 - 1 * 1.5) / 3 =
                // 2.83.
                return (WdtUp - heightDiff * higherSlope) / sum;
            }
        }

        /// <summary>
        /// Slope of one wall that brings WdtBottom to zero with the other wall unchanged, e.g. (10
        /// - 2 * 1.5) / 3 = 2.33 for the left wall. A wall of zero height gives no bound.
        /// </summary>
        public double GetMaxSlopeLeft_BottomWidth
            => HeightSlopeLeft > 0 ?
            (WdtUp - HeightSlopeRight * SlopeRight) / HeightSlopeLeft
            : double.PositiveInfinity;

        public double GetMaxSlopeRight_BottomWidth
            => HeightSlopeRight > 0 ?
            (WdtUp - HeightSlopeLeft * SlopeLeft) / HeightSlopeRight
            : double.PositiveInfinity;

        /// <summary>
        /// Sum of the two runs, e.g. 4.5 + 3 = 7.5. This is the smallest WdtUp that keeps the
        /// bottom width at zero or more.
        /// </summary>
        public double GetMinUpWidth_BottomWidth => SlopeLeft * HeightSlopeLeft + SlopeRight * HeightSlopeRight;

        // Drawing points
        private CDMPunkt pBottomL;
        /// <summary>
        /// Canvas corner points from the last GiveElementsToDraw call. They stay null before the
        /// first call, and FillListOfBottomPointsForSupportsHeightLocalization skips any that are
        /// null.
        /// </summary>
        private CDMPunkt pBottomR;
        private CDMPunkt pShelfEndL;
        private CDMPunkt pShelfEndR;

        /// <summary>
        /// Leaves every value at its default, for JSON deserialisation (ObstacleFactory), which
        /// then sets each property.
        /// </summary>
        public ObstacleCanyon()
        {
        }

        // Constructor for a new obstacle
        public ObstacleCanyon(ProgramMode programMode)
        {
            ProgramWorkingMode = programMode;

            Id = Guid.NewGuid();
            Name = "Jar";
            ObstacleType = ObstacleType.Canyon;

            // Each setter recomputes the bottom from the values set so far. After the left shelf
            // alone, the right one is still 0, so LvlBottom is 0. It then becomes 91, and finally
            // 91 - 2 = 89, which also ends up in AbsoluteAltitude.
            LvlShelfLeft = 92;
            LvlShelfRight = 91;
            DepthToBottom = 2;
            WdtUp = 10;
            WdtShelfLeft = 4;
            WdtShelfRight = 5;
            SlopeLeft = 1.5;
            SlopeRight = 1.5;
            ClrAboveShelves = 3;
        }

        // Constructor for easy obstacles
        public ObstacleCanyon(int nr, string name, double km, double angle, double altitude)
        {
            Nr = nr;
            Name = name;
            RouteKm = km;
            ObstacleAngle = angle;

            Id = Guid.NewGuid();
            ObstacleType = ObstacleType.Canyon;
            // BridgeGenerator mode is fixed here, so the CalculateResults call below does fill
            // Results.
            ProgramWorkingMode = ProgramMode.BridgeGenerator;

            // Both shelves at the given altitude put the bottom and AbsoluteAltitude 2 below it.
            // CalculateResults then gives axis distances of 5 + 3 = 8 on each side, a total width
            // of 16 and a height of 3 + 2 = 5.
            LvlShelfLeft = altitude;
            LvlShelfRight = altitude;
            DepthToBottom = 2;
            WdtUp = 10;
            WdtShelfLeft = 3;
            WdtShelfRight = 3;
            SlopeLeft = 1.5;
            SlopeRight = 1.5;
            ClrAboveShelves = 3;

            CalculateResults();
        }

        public void CopyToOriginal(ObstacleCanyon target)
        {
            // A null target is ignored without error.
            if (target == null) return;

            base.CopyToOriginal(target);
            // The target's level setters rerun UpdateBottomLvl. Its LvlBottom and AbsoluteAltitude
            // therefore end up derived from the copied levels, replacing whatever
            // base.CopyToOriginal put there. This method does not copy ProgramWorkingMode.
            target.LvlShelfLeft = LvlShelfLeft;
            target.LvlShelfRight = LvlShelfRight;
            target.DepthToBottom = DepthToBottom;
            target.WdtUp = WdtUp;
            target.WdtShelfLeft = WdtShelfLeft;
            target.WdtShelfRight = WdtShelfRight;
            target.SlopeLeft = SlopeLeft;
            target.SlopeRight = SlopeRight;
            target.ClrAboveShelves = ClrAboveShelves;

            // With no source Results, the target's Results are left as they are. Otherwise the
            // target gets a new ObstacleResults only if it has none, and the values are copied
            // into it.
            if (Results != null)
            {
                target.Results ??= new ObstacleResults();
                Results.CopyToOriginal(target.Results);
            }
        }

        public override void CalculateResults()
        {
            // Results are computed only in BridgeGenerator mode. In any other mode they keep
            // whatever values they had before.
            if (ProgramWorkingMode != ProgramMode.BridgeGenerator)
                return;

            // Distance from the axis to each outer shelf end is half the top width plus the shelf,
            // e.g. 5 + 4 = 9 and 5 + 5 = 10, for a total of 19. Every value is rounded to two
            // decimals.
            double w1 = WdtUp / 2 + WdtShelfLeft;
            double w2 = WdtUp / 2 + WdtShelfRight;
            Results.LeftAxisDistans = Math.Round(w1, 2);
            Results.RightAxisDistans = Math.Round(w2, 2);
            Results.TotalWidth = Math.Round(w1 + w2, 2);
            Results.MaxHeightAboveAbsoluteAlt = Math.Round(LvlStructureBottom - LvlBottom, 2);
        }

        public override void FillListOfBottomPointsForSupportsHeightLocalization(
            double offsetX, double offsetY)
        {
            // Builds a new list on each call from the corner fields, in profile order: left shelf
            // end, left bottom, right bottom, right shelf end. Subtracting the offsets gives
            // coordinates relative to the base point of the drawing call.
            BottomObstaclePoints = new List<CDMPunkt>();

            double yShift = 0;
            if (pShelfEndL != null)
            {
                if (WdtShelfLeft >= 0.5)
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndL.X - offsetX, pShelfEndL.Y - offsetY));
                } else
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndL.X - offsetX, pShelfEndL.Y - offsetY + yShift));
                }
                
            }
            if (pBottomL != null) BottomObstaclePoints.Add(new CDMPunkt(pBottomL.X - offsetX, pBottomL.Y - offsetY + yShift));
            if (pBottomR != null) BottomObstaclePoints.Add(new CDMPunkt(pBottomR.X - offsetX, pBottomR.Y - offsetY + yShift));
            if (pShelfEndR != null)
            {
                if (WdtShelfRight >= 0.5)
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndR.X - offsetX, pShelfEndR.Y - offsetY));
                } else
                {
                    BottomObstaclePoints.Add(new CDMPunkt(pShelfEndR.X - offsetX, pShelfEndR.Y - offsetY + yShift));
                }
            }
        }

        public override ElementyDoNarysowania GiveElementsToDraw(
            int canvasH, int canvasW, double coordX, double coordY,
            Skala scale, Jednostki units, bool definingObstacle,
            CadDocument CADgen,
            double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0)
        {
            // The structure line points are gathered afresh on each non-defining draw in
            // BridgeGenerator mode and are added further down.
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && definingObstacle == false) TopObstaclePoints = new List<CDMPunkt>();

            // Stored in the field so AddDimensions can read it; it decides whether dimensions are
            // drawn.
            definingObstacleDrawingMode = definingObstacle;
            drawingLinesScale = Options.GiveLineScale(definingObstacle);

            ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);
            CDMPunkt basePoint;

            // Canvas Y grows downward: the bottom sits at basePoint.Y, and each level is placed
            // its height above the bottom higher up. For example, shelf 92 over bottom 89 lands at
            // basePoint.Y - 3. Vertical offsets are in level units; only X uses factor.
            double ToCanvasY(double realY) => basePoint.Y - (realY - LvlBottom);
            double factor;
            // A defining drawing is centred on (0, 0) at scale 1. Otherwise the profile goes to
            // the given offsets at imposedScaleFactor.
            if (definingObstacle == true)
            {
                basePoint = new CDMPunkt(0, 0);
                factor = 1;
            }
            else
            {
                basePoint = new CDMPunkt(offsetX, offsetY);
                factor = imposedScaleFactor;
            }

            // Results are refreshed before drawing; the OOL and OOP labels are taken from the
            // geometry itself, as Results are left alone outside BridgeGenerator mode.
            CalculateResults();

            double yBottom = basePoint.Y;
            double yStructTop = ToCanvasY(LvlStructureBottom);
            double yShelfL = ToCanvasY(LvlShelfLeft);
            double yShelfR = ToCanvasY(LvlShelfRight);

            // Bottom corners are set so the top of each wall lies WdtUp / 2 * factor from the axis
            // at basePoint.X. With base 0, factor 1 and the sample values: bottom corners at -0.5
            // and 2, top edges at -5 and 5, shelf ends at -9 and 10.
            pBottomL = new CDMPunkt(
                (basePoint.X - WdtUp / 2 * factor) + (DxSlopeLeft * factor), yBottom);

            pBottomR = new CDMPunkt(
                (basePoint.X + WdtUp / 2 * factor) - (DxSlopeRight * factor), yBottom);

            CDMPunkt pShelfL = new
                CDMPunkt(pBottomL.X - DxSlopeLeft * factor, yShelfL);
            CDMPunkt pShelfR = new
                CDMPunkt(pBottomR.X + DxSlopeRight * factor, yShelfR);
            pShelfEndL = new
                CDMPunkt(pShelfL.X - WdtShelfLeft * factor, yShelfL);
            pShelfEndR = new
                CDMPunkt(pShelfR.X + WdtShelfRight * factor, yShelfR);

            // Open six-point profile from the left shelf end across the canyon to the right shelf
            // end. The same collection is sent to CAD below.
            CDMKolekcjaPunktow rectPoints = new CDMKolekcjaPunktow();
            rectPoints.Add(pShelfEndL);
            rectPoints.Add(pShelfL);
            rectPoints.Add(pBottomL);
            rectPoints.Add(pBottomR);
            rectPoints.Add(pShelfR);
            rectPoints.Add(pShelfEndR);

            elem.DodajPolilinie(
                rectPoints, Options.brushObstaclesMain,
                Options.lineThicknessObstacle / drawingLinesScale);

            // Dashed structure line at LvlStructureBottom, spanning the full width between the
            // shelf ends.
            CDMPunkt pStructL = new(pShelfEndL.X, yStructTop);
            CDMPunkt pStructR = new(pShelfEndR.X, yStructTop);
            elem.DodajLiniePrzerywana(pStructL, pStructR,
                Options.brushObstaclesSuperstructure,
                Options.lineThicknessObstacleAxis / drawingLinesScale,
                drawingLinesScale * 0.7,
                drawingLinesScale * 0.3);

            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && definingObstacle == false)
            {
                // Stored relative to the offsets, as the bottom points are.
                TopObstaclePoints.Add(new CDMPunkt(pStructL.X - offsetX, pStructL.Y - offsetY));
                TopObstaclePoints.Add(new CDMPunkt(pStructR.X - offsetX, pStructR.Y - offsetY));
            }

            // The axis starts at the higher shelf edge, which has the smaller canvas Y, and runs
            // to basePoint.PolarD(2).
            elem.DodajLinieOsiowa(
                new CDMPunkt(basePoint.X, Math.Min(pShelfL.Y,pShelfR.Y)), basePoint.PolarD(2),
                Options.brushObstaclesAxis, 
                Options.lineThicknessObstacleAxis / drawingLinesScale,
                drawingLinesScale * 0.5, 
                drawingLinesScale * 0.2, 
                drawingLinesScale * 0.25);
            // Route chainage tick and text, to one decimal place, drawn only outside defining
            // mode.
            if (definingObstacleDrawingMode == false)
            {
                CDMPunkt pAxisTop = new(basePoint.X, yStructTop);
                elem.DodajLinie(pAxisTop.PolarG(4), pAxisTop.PolarG(7), Options.brushObstaclesAxis,
                    Options.lineThicknessObstacleAxis / (1.5 * drawingLinesScale), 1, 5);
                elem.DodajTekst(pAxisTop.PolarG(8).PolarP(0.5),
                Options.brushObstaclesAxis, Brushes.Transparent, Brushes.Transparent,
                1, 8, $"{(RouteKm):F1}", 50, 16, 0, 0, HorizontalAlignment.Left, VerticalAlignment.Center, 10);
            }

            // Dashed border line at each shelf end, from pStructL.PolarG(1) to
            // pShelfEndL.PolarD(2) and likewise on the right.
            elem.DodajLiniePrzerywana(pStructL.PolarG(1), pShelfEndL.PolarD(2),
                Options.brushObstaclesBorders,
                Options.lineThicknessObstacleAxis / drawingLinesScale,
                drawingLinesScale * 1, drawingLinesScale * 0.4);
            elem.DodajLiniePrzerywana(pStructR.PolarG(1), pShelfEndR.PolarD(2),
                Options.brushObstaclesBorders,
                Options.lineThicknessObstacleAxis / drawingLinesScale,
                drawingLinesScale * 1, drawingLinesScale * 0.4);


            // Returns at once unless in defining mode.
            AddDimensions(elem, pShelfEndL, pShelfEndR, pShelfL, pShelfR, pBottomL, pBottomR,
                pStructL, pStructR, basePoint);

            // The bottom level marker is drawn here only outside defining mode; in defining mode
            // AddDimensions draws its own, so each drawing gets one. Because
            // definingObstacleDrawingMode equals definingObstacle, this block always uses
            // Options.levelsFontSize.
            if (definingObstacle == false)
            {
                double levelsFontSize =
                    definingObstacleDrawingMode == true ? 12 : Options.levelsFontSize;
                elem.DodajZnakKoty(CDM.Symetria(pBottomL,pBottomR),
                    Math.Round(LvlBottom,2), drawingLinesScale * 0.5, 0.5 / drawingLinesScale,
                    levelsFontSize, levelsFontSize + 4, Brushes.Black,
                    Options.brushDistinctColor, Brushes.Black,
                    false, true, 6, 70);

                // Runs after the corner fields are set above, so the bottom points match this
                // drawing.
                FillListOfBottomPointsForSupportsHeightLocalization(offsetX,offsetY);
            }

            // CAD output is written only for a non-defining draw with a document given: profile
            // and axis on the -L layer, name and level block on the -T layer.
            if (CADgen != null && definingObstacle == false)
            {
                CADgen.AddPolyline_fromCDM(rectPoints,
                false, true, CADoptions.layerObst + "-L", CADoptions.ObsLineThick, "Continuous", 0);

                CADgen.AddLine_fromCDM(
                new CDMPunkt(basePoint.X, Math.Min(pShelfL.Y, pShelfR.Y)), basePoint.PolarD(2),
                true, CADoptions.layerObst + "-L", CADoptions.ObsAxisLine, CADoptions.ObsAxisLineName, 0);

                if (!string.IsNullOrEmpty(Name))
                {
                    CADgen.AddText_fromCDM(Name,
                    basePoint.PolarL(0.15).PolarG(1), true, CADoptions.TextHeightNormal, 90, 0, 0,
                    CADoptions.layerObst + "-T", CADoptions.TextColorThick, CADoptions.TextWidthFactor, false);
                }

                // The level block shows AbsoluteAltitude to two decimals; the setters keep it
                // equal to LvlBottom.
                CADgen.AddInsert_fromCDM(CADoptions.kotaObst,
                                        CDM.Symetria(pBottomL, pBottomR),
                                        true, 1, 1, 1, 0,
                                        new List<LC_DWGJson.Helpers.BlockAttribute> {
                                            new() { sTag = CADoptions.kotaObstTag, sValue = $"{AbsoluteAltitude:F2}" }
                },
                                        CADoptions.layerObst + "-T", CADoptions.TextHeightNormal, "Continuous");
            }

            return elem;
        }

        private void AddDimensions(ElementyDoNarysowania elem,
            CDMPunkt pShelfEndL, CDMPunkt pShelfEndR,
            CDMPunkt pShelfL, CDMPunkt pShelfR,
            CDMPunkt pBottomL, CDMPunkt pBottomR,
            CDMPunkt pStructL, CDMPunkt pStructR,
            CDMPunkt basePoint)
        {
            // The dimensions, slope labels and level markers below appear only in defining mode.
            if (definingObstacleDrawingMode == false) return;
            // The five-part chain along the bottom shares the reference
            // pBottomL.PolarD(dimsLower1), so the parts sit in one row. The overall width goes in
            // the dimsLower3 row and the two axis distances in the dimsLower2 row.
            elem.DodajWymiar(pShelfEndL, pShelfL,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower1),
                Brushes.Black, "SPL", WdtShelfLeft.ToString("F2"), true, 2, Options.obstacleDimsOpacity);
            elem.DodajWymiar(pShelfL, pBottomL,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower1),
                Brushes.Black, "SLx", DxSlopeLeft.ToString("F2"), false, 2, Options.obstacleDimsOpacity);
            elem.DodajWymiar(pBottomL, pBottomR,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower1),
                Brushes.Black, "SDJ", WdtBottom.ToString("F2"), false, 2, Options.obstacleDimsOpacity);
            elem.DodajWymiar(pBottomR, pShelfR,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower1),
                Brushes.Black, "SPx", DxSlopeRight.ToString("F2"), false, 2, Options.obstacleDimsOpacity);
            elem.DodajWymiar(pShelfR, pShelfEndR,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower1),
                Brushes.Black, "SPP", WdtShelfRight.ToString("F2"), true, 2, Options.obstacleDimsOpacity);

            elem.DodajWymiar(pShelfEndL, pShelfEndR,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower3),
                Brushes.Black, "CSP", TotalWidth.ToString("F2"), false, 2, Options.obstacleDimsOpacity);


            // Split at the axis, basePoint.X. The labels use the same formula as
            // Results.LeftAxisDistans and RightAxisDistans.
            elem.DodajWymiar(pShelfEndL, basePoint.PolarD(2.5),
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower2),
                Brushes.Black, "OOL", Math.Round(WdtUp / 2 + WdtShelfLeft, 2).ToString("F2"), false, 2, Options.obstacleDimsOpacity);
            elem.DodajWymiar(basePoint.PolarD(2.5), pShelfEndR,
                KierOdsuniecia.Od_dolu, pBottomL.PolarD(dimsLower2),
                Brushes.Black, "OOP", Math.Round(WdtUp / 2 + WdtShelfRight, 2).ToString("F2"), false, 2, Options.obstacleDimsOpacity);

            // Picks points by which shelf is higher, with equal levels counting as left higher.
            // pByLvlShelfEnd is the higher shelf's outer end, pByLvlShelf the lower shelf's edge,
            // and pByHigherShelf the bottom corner under that edge. Example: left 92, right 91
            // gives pShelfEndL, pShelfR and pBottomR.
            CDMPunkt pByLvlShelfEnd = null; CDMPunkt pByLvlShelf = null; CDMPunkt pByHigherShelf = null;
            if (IsLeftShelfHigher)
            {
                pByLvlShelfEnd = pShelfEndL;
                pByLvlShelf = pShelfR;
                pByHigherShelf = pBottomR;
            }
            else
            {
                pByLvlShelfEnd = pShelfEndR;
                pByLvlShelf = pShelfL;
                pByHigherShelf = pBottomL;
            }

            // Top width row, placed relative to the higher shelf's outer end.
            elem.DodajWymiar(pShelfL, pShelfR,
                KierOdsuniecia.Od_gory, pByLvlShelfEnd.PolarG(dimsUpper1),
                Brushes.Black, "SGJ", WdtUp.ToString("F2"), true, 2, Options.obstacleDimsOpacity);

            // Depth is measured from the lower shelf, so GDJ runs from that shelf's edge down to
            // the bottom corner below it, e.g. 91 to 89 = 2, and sits beside that edge.
            if (!IsLeftShelfHigher)
            {
                elem.DodajWymiar(pByHigherShelf, pByLvlShelf,
                    KierOdsuniecia.W_prawo, pByLvlShelf.PolarL(dimVert1),
                    Brushes.Black, "GDJ", DepthToBottom.ToString("F2"), true, 2, Options.obstacleDimsOpacity);
            } else
            {
                elem.DodajWymiar(pByHigherShelf, pByLvlShelf,
                    KierOdsuniecia.W_lewo, pByLvlShelf.PolarP(dimVert1),
                    Brushes.Black, "GDJ", DepthToBottom.ToString("F2"), true, 2, Options.obstacleDimsOpacity);
            }

            // Clearance dimension at the higher shelf's outer end, from the shelf up to the
            // structure line, e.g. 92 to 95 = 3.
            if (IsLeftShelfHigher)
            {
                // Down dimenso - between shelfStructure and vertic edge
                elem.DodajWymiar(pByLvlShelfEnd, pStructL,
                    KierOdsuniecia.W_prawo, pByLvlShelfEnd.PolarL(dimVert1),
                    Brushes.Black, "SUN", ClrAboveShelves.ToString("F2"), true, 2, Options.obstacleDimsOpacity);
            } else
            {
                elem.DodajWymiar(pByLvlShelfEnd, pStructR,
                    KierOdsuniecia.W_lewo, pByLvlShelfEnd.PolarP(dimVert1),
                    Brushes.Black, "SUN", ClrAboveShelves.ToString("F2"), true, 2, Options.obstacleDimsOpacity);
            }

            // Slopes inclination
            CDMPunkt pSlopeLeft = CDM.Symetria(pShelfL, pBottomL)
                .PolarG(Options.slopeDy)
                .PolarL(Options.slopeDx + 0.05);

            // Slope labels in 1:n form with one decimal, offset from the midpoint of each wall.
            elem.DodajTekst1(pSlopeLeft, Options.inclinationFontColor, Options.inclinationBackground,
                Brushes.Transparent, 0.8, Options.inclinationFontSize,
                $"1:{SlopeLeft:F1}", 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);

            CDMPunkt pSlopeRight = CDM.Symetria(pShelfR, pBottomR)
                .PolarG(Options.slopeDy)
                .PolarP(Options.slopeDx + 0.05);

            elem.DodajTekst1(pSlopeRight, Options.inclinationFontColor, Options.inclinationBackground,
                Brushes.Transparent, 0.8, Options.inclinationFontSize,
                $"1:{SlopeRight:F1}", 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);

            // Levels
            double levelsFontSize = definingObstacleDrawingMode ? 12 : Options.levelsFontSize;
            // AddDimensions reaches this point only in defining mode, so the markers use size 12.
            // Each shelf marker sits at its shelf's midpoint with the suffix (PPL) or (PPP), and
            // the bottom marker sits at the bottom's midpoint.
            elem.DodajZnakKoty(CDM.Symetria(pShelfL, pShelfEndL),
                Math.Round(LvlShelfLeft, 2), drawingLinesScale * 0.5, 0.5 / drawingLinesScale,
                levelsFontSize, levelsFontSize + 4, Brushes.Black,
                Options.brushDistinctColor, Brushes.Black,
                false, true, 2, 70, " (PPL)");
            elem.DodajZnakKoty(CDM.Symetria(pShelfR, pShelfEndR),
                Math.Round(LvlShelfRight, 2), drawingLinesScale * 0.5, 0.5 / drawingLinesScale,
                levelsFontSize, levelsFontSize + 4, Brushes.Black,
                Options.brushDistinctColor, Brushes.Black,
                false, true, 2, 70, " (PPP)");
            elem.DodajZnakKoty(CDM.Symetria(pBottomL, pBottomR),
                Math.Round(LvlBottom, 2), drawingLinesScale * 0.5, 0.5 / drawingLinesScale,
                levelsFontSize, levelsFontSize + 4, Brushes.Black,
                Options.brushDistinctColor, Brushes.Black,
                false, true, 2, 70);
        }
    }
}
