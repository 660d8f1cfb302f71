/*
 * Places bridge supports along a chainage axis, tests shifted trial positions against obstacle
 * point lists in an upper and a lower plane, and keeps the accepted positions as variants. A
 * Support first gets InitSupPos from SetAbsoluteInitialSupportPosition. For each trial shift,
 * SetCurrentSupPositionAndVerifyIt builds CurrentSupPos, checks that its edge points fall between
 * suitable neighbouring obstacle points found by binary search, scores the clearances and, on
 * success, generates a section through a builder chosen by support type. A rejected position
 * leaves CurrentSupPos null, so AddCurrentSupportPositionToThePositionVariantsList skips it.
 * SupportGeomData carries the section geometry, supplies the width used for the edge points, and
 * derives body height from grade and terrain levels plus global settings.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.SupportsData.SectionBuilders;
using LC_CDM;
using BridgeVarGen.Generator.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridgeVarGen.Generator.Models
{
    /// <summary>
    /// Holds one support's fixed data and its accepted position variants. CurrentSupPos is working
    /// state: each verification call overwrites it, and the private checks and the add step read
    /// it.
    /// </summary>
    public class Support
    {
        public int Nr { get; set; }
        public SupportType Type { get; set; }
        /// <summary>
        /// Offset from the initial chainage; SetAbsoluteInitialSupportPosition adds initial_km to
        /// it to get the absolute axis position.
        /// </summary>
        public double X0 { get; set; }
        public SupportPosition InitSupPos { get; set; }
        public SupportPosition CurrentSupPos { get; set; }
        /// <summary>
        /// Keyed by the shift string given to AddCurrentSupportPositionToThePositionVariantsList;
        /// Dictionary.Add throws if the same key is added twice.
        /// </summary>
        public Dictionary<string, SupportPosition> SupportPositions { get; set; }
        public Support(int nr, SupportType type, double x0) 
        {
            Nr = nr;
            Type = type;
            X0 = x0;
            SupportPositions = new Dictionary<string, SupportPosition>();
        }
        public void SetAbsoluteInitialSupportPosition(double initial_km, double bridgeWidth, double bridgeAngleDeg)
        {
            // Example: X0 = 40 and initial_km = 1000 give an axis position of 1040.
            double x = X0 + initial_km;

            // The left and right points get identical offsets. Only the boolean flag separates the
            // upper-plane offset from the lower-plane one.
            double? x_up_L = x + Helpers.Give_dX_km(bridgeWidth, bridgeAngleDeg,true);
            double? x_up_R = x + Helpers.Give_dX_km(bridgeWidth, bridgeAngleDeg, true);
            double? x_down_L = x + Helpers.Give_dX_km(bridgeWidth, bridgeAngleDeg, false);
            double? x_down_R = x + Helpers.Give_dX_km(bridgeWidth, bridgeAngleDeg, false);

            // An abutment has one usable edge: the support with Nr 1 keeps only its right points,
            // any other abutment keeps only its left points. Later checks depend on these nulls
            // when they pick a side.
            if (Type == SupportType.Abutment)
            {
                if (Nr == 1)
                {
                    x_up_L = null;
                    x_down_L = null;
                }
                else
                {
                    x_up_R = null;
                    x_down_R = null;
                }
            }
            InitSupPos = new SupportPosition(x,x_up_L, x_up_R, x_down_L, x_down_R);


        }

        public double? GiveNextSupport_xAxisKM_position(double currentDx)
        {
            // Returns 0 rather than null when InitSupPos has not been set.
            if (InitSupPos != null)
                return InitSupPos.X_axis_km + currentDx;
            else
                return 0;
        }
        public void SetCurrentSupPositionAndVerifyIt(SupportGeomData supGeomData, double currentDx, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down, bool lastSup, double Lt_prev, double Lt_next, FoundationType fundType)
        {
            // Fallback width, used when there is no geometry data or when the calculated width is
            // too small.
            double defaultWidth = 1.0;
            double nextWidth = 0;
            if (supGeomData != null)
                nextWidth = supGeomData.GiveCalculatedSupportWidth(defaultWidth);
            else 
                nextWidth = defaultWidth;

            // Needs InitSupPos to be set. CurrentSupPos must exist before the checks below,
            // because they read its edge coordinates.
            CurrentSupPos = new SupportPosition(InitSupPos, currentDx, nextWidth, Nr);
            CurrentSupPos.GeomData = supGeomData;

            bool pcIsOK = false;
            double distScore = 0;
            // The check is chosen by position, not by Type. Nr 1 is tested first, so a support
            // that is both first and last is checked as a start abutment. A start abutment is
            // measured against the next span and an end abutment against the previous span.
            if(Nr == 1)
            {
                //Sprawdzenie dla podpory startowej
                pcIsOK = IsAbutmentSupportOK(true, Obstacles_pc_Upper, Obstacles_pc_Down, Lt_next, out distScore);
            }
            else if (lastSup)
            {
                // Sprawdzanie dla ostatniej podpory
                pcIsOK = IsAbutmentSupportOK(false, Obstacles_pc_Upper, Obstacles_pc_Down, Lt_prev, out distScore);
            }
            else
            {
                pcIsOK = IsMiddleSupportOK(Obstacles_pc_Upper, Obstacles_pc_Down, Lt_prev, Lt_next, out distScore);
            }

            if (pcIsOK)
            {
                // The score is stored only for accepted positions. A Type outside the three cases
                // leaves SectionBuilder unassigned before GenerateSection runs.
                CurrentSupPos.squaredDistansToObst = distScore;
                switch (Type)
                {
                    case SupportType.Abutment:
                        CurrentSupPos.SectionBuilder = new AbutmentSectionBuilder();
                        break;
                    case SupportType.Pillar:
                        CurrentSupPos.SectionBuilder = new PillarSectionBuilder();
                        break;
                    case SupportType.Frame:
                        CurrentSupPos.SectionBuilder = new FrameSupportSectionBuilder();
                        break;
                    default:
                        break;
                }
                CurrentSupPos.GenerateSection(fundType);
            }
            else
            {
                // A null CurrentSupPos marks the trial shift as rejected.
                CurrentSupPos = null;
            }
        }
        public void AddCurrentSupportPositionToThePositionVariantsList(string deltaX)
        {
            if (CurrentSupPos != null)
            {
                // Stores the same object that CurrentSupPos refers to, so the next
                // SetCurrentSupPositionAndVerifyIt call replaces the reference without touching
                // stored variants.
                SupportPositions.Add(deltaX, CurrentSupPos);
            }
        }
        private bool CheckIfAxisSupportPointsAreOk(double currentDx, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down)
        {
            // Uses InitSupPos shifted by currentDx rather than CurrentSupPos, so it can run before
            // any current position exists. It prefers the left point and falls back to the right
            // one, which covers a start abutment with nulled left points.
            double? x_ax_up = InitSupPos.X_up_L_km == null ? InitSupPos.X_up_R_km : InitSupPos.X_up_L_km;
            x_ax_up = x_ax_up == null ? null : x_ax_up + currentDx;
            double? x_ax_down = InitSupPos.X_down_L_km == null ? InitSupPos.X_down_R_km : InitSupPos.X_down_L_km;
            x_ax_down = x_ax_down == null ? null : x_ax_down + currentDx;
            bool axisSupPos_up = IsSingleSupportPointOK_WithoutDist(Obstacles_pc_Upper.listaPkt, x_ax_up);
            bool axisSupPos_down = IsSingleSupportPointOK_WithoutDist(Obstacles_pc_Down.listaPkt, x_ax_down);

            if( !(axisSupPos_up && axisSupPos_down)) return false;
            
            return true;
        }
        public void MakeInitialAxisVerificationInPlane(double currentDx, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down,ref bool axisIsOk)
        {
            
            // axisIsOk is overwritten, not combined with its previous value. On failure
            // CurrentSupPos is cleared so that no stale position is added later.
            axisIsOk = CheckIfAxisSupportPointsAreOk(currentDx, Obstacles_pc_Upper, Obstacles_pc_Down);
            if (!axisIsOk)
            {
                CurrentSupPos = null;
                return;
            }
        }

        private bool IsMiddleSupportOK(CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down, double Lt_prev, double Lt_next, out double distScore)
        {

            #region Logika

            double distToUpL = 0;
            // Left edge points are measured against the previous span and the nearest obstacle
            // below them. Right edge points use the next span and the nearest obstacle at or above
            // them.
            bool upPCL_ok = IsSingleSupportPointOK(Obstacles_pc_Upper.listaPkt, CurrentSupPos.X_up_L_km, true, Lt_prev, out distToUpL);
            double distToUpR = 0;
            bool upPCR_ok = IsSingleSupportPointOK(Obstacles_pc_Upper.listaPkt, CurrentSupPos.X_up_R_km, false, Lt_next, out distToUpR);

            double distToDownL = 0;
            bool downPCL_ok = IsSingleSupportPointOK(Obstacles_pc_Down.listaPkt, CurrentSupPos.X_down_L_km, true, Lt_prev, out distToDownL);
            double distToDownR = 0;
            bool downPCR_ok = IsSingleSupportPointOK(Obstacles_pc_Down.listaPkt, CurrentSupPos.X_down_R_km, false, Lt_next, out distToDownR);

            if (upPCL_ok && upPCR_ok && downPCL_ok && downPCR_ok)
            {

                // Imbalance score. Example: up clearances 3 left and 5 right give -2, down
                // clearances 4 and 4 give 0, so the score is 4. It is 0 when the left and right
                // clearances match in both planes.
                double dxScore = distToUpL - distToUpR;
                double dyScore = distToDownL - distToDownR;
                distScore = dxScore * dxScore + dyScore * dyScore;

                return true;
            }
            else
            {
                // -1000 is the rejection value in this file, both for scores and for distances.
                distScore = -1000;
                return false;
            }



            #endregion

        }

        private bool IsAbutmentSupportOK(bool first, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down, double Lt_to_compare, out double distScore)
        {

            #region Logika

            double distUp = 0;
            double distDown = 0;
            bool upPC_ok = false;
            bool downPC_ok = false;

            // A start abutment has only right points, so it measures the clearance ahead of it. An
            // end abutment uses its left points and the clearance behind it.
            if (first)
            {
                upPC_ok = IsSingleSupportPointOK(Obstacles_pc_Upper.listaPkt, CurrentSupPos.X_up_R_km, false, Lt_to_compare, out distUp);
                downPC_ok = IsSingleSupportPointOK(Obstacles_pc_Down.listaPkt, CurrentSupPos.X_down_R_km, false, Lt_to_compare, out distDown);
            }
            else
            {
                upPC_ok = IsSingleSupportPointOK(Obstacles_pc_Upper.listaPkt, CurrentSupPos.X_up_L_km, true, Lt_to_compare, out distUp);
                downPC_ok = IsSingleSupportPointOK(Obstacles_pc_Down.listaPkt, CurrentSupPos.X_down_L_km, true, Lt_to_compare, out distDown);
            }

            if (upPC_ok && downPC_ok)
            {
                // Sum of squared clearances. Example: 3 up and 4 down give 25.
                distScore = distUp * distUp + distDown * distDown;
                return true;
            }
            else
            {
                distScore = -1000;
                return false;
            }



            #endregion

        }
        private bool IsSingleSupportPointOK(List<CDMPunkt> list, double? x, bool checkLeftMargin, double Lt_to_compare, out double distToObstacle)
        {
            distToObstacle = 0;
            // A missing list rejects the point with a distance of 0.
            if (list == null)
            {
                return false;
            }

            #region Logika
            double distLeft = 0;
            // Two searches on the same sorted list find the neighbour strictly below x and the
            // neighbour at or above x.
            string id_PC_Left = FindNearestIdFast_WithDist(list, x, ifLower: true, Lt_to_compare, out distLeft);

            double distRight = 0;
            string id_PC_Right = FindNearestIdFast_WithDist(list, x, ifLower: false, Lt_to_compare, out distRight);
            // The point is accepted only when the neighbour IDs form one of these two pairs, in
            // this order. Any other pair, including a null ID for a missing neighbour, rejects it.
            if ((id_PC_Left == "K" && id_PC_Right == "P") || (id_PC_Left == "P1" && id_PC_Right == "K1"))
            {
                distToObstacle = checkLeftMargin ? distLeft : distRight;
                return true;
            }
            else
            {
                distToObstacle = -1000;
                return false;
            }
            #endregion


        }
        private bool IsSingleSupportPointOK_WithoutDist(List<CDMPunkt> list, double? x)
        {
            if (list == null)
            {
                return false;
            }

            #region Logika
            
            // Applies the same ID-pair rule as IsSingleSupportPointOK but ignores distances and
            // span lengths.
            string id_PC_Left = HelpMet.FindNearestIdFast(list, x, ifLower: true);

            string id_PC_Right = HelpMet.FindNearestIdFast(list, x, ifLower: false);
            
            if ((id_PC_Left == "K" && id_PC_Right == "P") || (id_PC_Left == "P1" && id_PC_Right == "K1"))
            {
                return true;
            }
            else
            {
                return false;
            }
            #endregion


        }
        private string FindNearestIdFast_WithDist(List<CDMPunkt> list, double? x, bool ifLower, double Lt_to_compare, out double distToObstacle)
        {
            // Requires the list to be sorted by ascending X. This is a lower-bound search that
            // ends with left at the first point with X >= x and right at left - 1. Example: X =
            // [1, 4, 7] with x = 5 ends at left 2 and right 1, giving 4 below and 7 above. With x
            // = 4, the point at 4 becomes the upper neighbour.
            int left = 0;
            int right = list.Count - 1;
            double distErr = -1000;
            // Binary search to find the approximate position
            while (left <= right)
            {
                int mid = (left + right) >> 1;
                if ( list[mid].X < x)
                {
                    left = mid + 1;
                }
                else
                {
                    right = mid - 1;
                }
            }

            if (ifLower)
            {
                // We want the point with the highest x that is < x
                if (right >= 0)
                {
                    double dist = Math.Abs( (double)x - list[right].X);
                    // The clearance is clamped: when dist + 1 exceeds the span length it counts as
                    // 0. Example with Lt = 20: dist 25 gives 0, and dist 5 gives 5.
                    distToObstacle = (dist + 1) > Lt_to_compare ? 0 : dist;
                    return list[right].ID; 
                }
                else // Jeżeli ten obiektów nie ma
                {
                    // With no point on the searched side, including an empty list, the method
                    // returns a null ID and the -1000 distance.
                    distToObstacle = distErr;
                    return null;
                }
            }
            else
            {
                // We want the point with the lowest x that is >= x
                if (left < list.Count)
                {
                    double dist = Math.Abs((double)x - list[left].X);
                    distToObstacle = (dist + 1) > Lt_to_compare ? 0 : dist;
                    return list[left].ID;
                }
                else
                {
                    distToObstacle = distErr;
                    return null;
                }
            }
        }
        /// <summary>
        /// Static range test against only the first two points of the list, in either order,
        /// widened by tol on both ends. It returns false for a null list or one with fewer than two
        /// points.
        /// </summary>
        public static bool IsBetweenFirstTwo(List<CDMPunkt> list, double x, double tol = 0.1)
        {
            if (list == null || list.Count < 2)
                return false;

            double a = list[0].X;
            double b = list[1].X;

            if (a > b)
            {
                double temp = a;
                a = b;
                b = temp;
            }

            // Example: X values 3 and 1 are swapped to 1 and 3, so with tol 0.1 any x from 0.9 to
            // 3.1 passes.
            return x >= (a - tol) && x <= (b + tol);
        }
    }
    /// <summary>
    /// Section geometry for one support. Support reads its width from here, and the section
    /// builders use the point collections and dimensions.
    /// </summary>
    public class SupportGeomData
    {
        public FrameSupportGeomData FrameData { get; set; }
        /// <summary>
        /// Defaults to true, unlike the other flags.
        /// </summary>
        public bool ASCantilever { get; set; } = true;
        public CDMPunkt GradePoint { get; set; }
        public CDMPunkt TertainM { get; set; }
        public CDMPunkt TertainL { get; set; }
        public CDMPunkt TertainR { get; set; }
        public CDMPunkt FoundationBottomLvlAxis { get; set; }
        /// <summary>
        /// The point collections start empty rather than null.
        /// </summary>
        public CDMKolekcjaPunktow FoundationPoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow BodyPoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow WingPoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow ApproachSlabPoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow AbutmentSlopePoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow ApproachSlabCantileverPoints { get; set; } = new CDMKolekcjaPunktow();
        public CDMKolekcjaPunktow CShapeFoundationPoints { get; set; } = new CDMKolekcjaPunktow();
        public List<CDMKolekcjaPunktow> PilesPoints { get; set; } = new List<CDMKolekcjaPunktow>();
        public SupportType SupType { get; set; }
        public SupportBodyType SupBodyType { get; set; }
        public int BearingsNum { get; set; }
        public RoadClass RoadClass { get; set; }
        public double AxisSeatB {  get; set; }
        public double UN_H { get; set; }
        public double UN_Width { get; set; }
        public bool BWCantilever { get; set; }
        public double GradeSlope { get; set; }
        public double FundB1 { get; set; }
        public double FundB2 { get; set; }
        public double FundH { get; set; }
        public double StemB {  get; set; }
        public double BearSeatB { get; set; }
        public double BodyHFromTerrain { get; set; }
        public double BodyH { get; set; }
        public double FundD { get; set; }
        public double BackWallH { get; set; }
        public int PileNumber { get; set; }
        public double SupportTotalH { get; set; }
        public WingWallType WingWallType { get; set; }
        public double WingWallLength { get; set;}


        public SupportGeomData()
        {
        }
        public SupportGeomData(SupportType supType, double roadInclination)
        {
            SupType = supType;
            GradeSlope = roadInclination;
        }
        /// <summary>
        /// Frame-only constructor. It fixes SupType to Frame and creates the FrameData that
        /// GiveCalculatedSupportWidth and GiveBodyH read for frames.
        /// </summary>
        public SupportGeomData(double frameSlabCornerThick, double wallThickUp, double wallThickBottom, double fundThick, double fundDistAxObst, double fundDistAxBackfill, double roadInclination)
        {
            SupType = SupportType.Frame;
            GradeSlope = roadInclination;
            FrameData = new FrameSupportGeomData(frameSlabCornerThick, wallThickUp, wallThickBottom, fundThick, fundDistAxObst, fundDistAxBackfill);
        }
        /// <summary>
        /// Width comes from StemB for non-frame supports. Frames use FrameData.FakeWidthForGen, or
        /// the default when FrameData is null.
        /// </summary>
        public double GiveCalculatedSupportWidth(double defaultValue)
        {
            double planeWidth = defaultValue;

            if (SupType != SupportType.Frame)
            {
                planeWidth = StemB;
            }
            else
            {
                planeWidth = FrameData != null ? FrameData.FakeWidthForGen : defaultValue;
            }
            // Widths below 0.01 fall back to the default. For example, an unset StemB of 0 yields
            // the 1.0 passed in by Support.
            if(planeWidth < 0.01) { return defaultValue; }
            return planeWidth;
        }
        public void SetSupportSectionParams(CDMPunkt gradePoint, CDMPunkt terrainL, CDMPunkt terrainM, CDMPunkt terrainR, SupportBodyType supBodyType, int bearingsNum, double UN_H, double axisSeatB, RoadClass roadClass, double un_width)
        {
            GradePoint = gradePoint;
            TertainL = terrainL;
            TertainR = terrainR;
            TertainM = terrainM;
            SupBodyType = supBodyType;
            AxisSeatB = axisSeatB;
            BearingsNum = bearingsNum;
            RoadClass = roadClass;
            UN_Width = un_width;
            this.UN_H = UN_H;
            // Runs last because GiveBodyH reads GradePoint, TertainM and UN_H, which must be
            // assigned first.
            BodyHFromTerrain = GiveBodyH();
        }
        /// <summary>
        /// This overload forces a massive body and leaves BearingsNum and UN_H unchanged, so
        /// GiveBodyH uses whatever UN_H already holds, which is 0 unless set earlier.
        /// </summary>
        public void SetSupportSectionParams(CDMPunkt gradePoint, CDMPunkt terrainL, CDMPunkt terrainM, CDMPunkt terrainR, RoadClass roadClass, double un_width, double axisSeatB)
        {
            SupBodyType = SupportBodyType.Massive;
            GradePoint = gradePoint;
            TertainL = terrainL;
            TertainR = terrainR;
            TertainM = terrainM;
            RoadClass = roadClass;
            UN_Width = un_width;
            AxisSeatB = axisSeatB;
            BodyHFromTerrain = GiveBodyH();
        }
        public double GiveBodyH()
        {
            // Both thicknesses come from the global settings singleton, so a change there changes
            // every body height computed afterwards.
            double UN_thickness = SettingsService.Instance.Settings.UNasphaltThickness;
            double BearingSeatH = SettingsService.Instance.Settings.BearSeatH;

            // The frame branch needs FrameData, GradePoint and TertainM to be set.
            if (SupType == SupportType.Frame)
            {
                return GradePoint.Y - TertainM.Y - UN_thickness - FrameData.FrameSlabCornerThickness;
            }
            else
            {
                // Example: grade Y 10, terrain Y 2, bearing seat 0.3, UN_H 1.5 and asphalt 0.1
                // give a body height of 6.1.
                return GradePoint.Y- TertainM.Y - BearingSeatH - UN_H - UN_thickness;
            }
        }

    }
}
