/*
 * Holds the dimensions shared by every bridge variant (type, span lengths LT1–LT4, code) and works
 * out where its supports can stand along the road axis. CreateInitialSupportData lays out one
 * support per span boundary, SetInitialAbsoluteSupportsData places them absolutely, and
 * CreatePossibleSupportsPositionsInPlane then shifts the whole set in dxMove steps, building a
 * bottom terrain line and per-support geometry for each shift. A shift is stored only when every
 * support accepted it, under one "F2" key in each support's SupportPositions and in
 * BottomTerrainPointsDic. Later scoring, clearance and drawing methods read these stores by
 * position index, so the nth entry of each is taken to be the same shift. Type-specific behaviour
 * comes from casting this to the class matching Type, and several virtual members return fixed
 * values at this level.
 */
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Services;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BridgeVarGen.Generator.BridgesData.CSV
{
    /// <summary>
    /// Base for the type-specific bridge data classes that the support-geometry and bearing code
    /// casts this to according to Type.
    /// </summary>
    public class BridgeBaseData : IBridgeData
    {
        public BridgeType Type { get; set; }
        public int Nr { get; set; }
        public string KeyName { get; set; }
        public string Kod { get; set; }
        public Guid UniqueID { get; set; }
        public int SpansNr { get; set; }
        /// <summary>
        /// Span lengths in axis order; GiveDxLt maps span index 0–3 to LT1–LT4, so only four spans
        /// can carry a nonzero length.
        /// </summary>
        public double LT1 { get; set; }
        public double LT2 { get; set; }
        public double LT3 { get; set; }
        public double LT4 { get; set; }
        /// <summary>
        /// Set only by CalculateTotalAxisLenght, so it stays stale until that method is called
        /// after the LT values change.
        /// </summary>
        public double TotalAxisLenght { get; set; }
        public double TotalBridgeLength { get; set; }
        public double OdchylStandOdlOdPodpor { get; set; }
        /// <summary>
        /// Ordered left to right; CreateInitialSupportData numbers them so that each Nr is the list
        /// index plus one, which GiveLtForSupport and the last-support checks rely on.
        /// </summary>
        public List<Support> BridgeSupports { get; set; }
        /// <summary>
        /// One score per stored shift, in the same order as the first support's SupportPositions
        /// keys.
        /// </summary>
        public List<double> SupportsPositionsScore { get; set; }
        /// <summary>
        /// Keyed by the shift formatted with two decimals, the same key each support uses for its
        /// SupportPositions entry of that shift.
        /// </summary>
        public Dictionary<string, List<CDMPunkt>> BottomTerrainPointsDic { get; set; }
        public double MinDist_UN_Obs { get; set; }
        /// <summary>
        /// Filled by CalculateDist_UN_Obs_InPositions, either one value per stored shift or a
        /// single value for position 0.
        /// </summary>
        public List<double> Dist_UN_Obs_InPositions { get; set; }
        /// <summary>
        /// Starts as an empty list, so GiveAverageTotalCostPLNFromAllPositions returns 0 until
        /// estimates are added.
        /// </summary>
        public List<BridgeEstimate> Estimates { get; set; } = new List<BridgeEstimate>();

        /// <summary>
        /// Leaves UniqueID at its default and the collections unset; CreateInitialSupportData must
        /// run before any support-based method.
        /// </summary>
        public BridgeBaseData() { }

        /// <summary>
        /// Every call gets a fresh Guid, so two instances built from identical values are still
        /// distinguishable.
        /// </summary>
        public BridgeBaseData(int Nr, string KeyName, string Kod, int SpansNr)
        {
            this.Nr = Nr;
            this.KeyName = KeyName;
            this.Kod = Kod;
            this.SpansNr = SpansNr;
            UniqueID = Guid.NewGuid();
        }

        public BridgeBaseData(int Nr, string KeyName, string Kod, int SpansNr, double LT1, double LT2, double LT3, double LT4)
            : this(Nr, KeyName, Kod, SpansNr)
        {
            this.LT1 = LT1;
            this.LT2 = LT2;
            this.LT3 = LT3;
            this.LT4 = LT4;
        }

        /// <summary>
        /// Adds all four LT fields regardless of SpansNr; e.g. LT1 20, LT2 30 and the rest 0 give
        /// 50.
        /// </summary>
        public void CalculateTotalAxisLenght()
        {
            TotalAxisLenght = LT1 + LT2 + LT3 + LT4;
        }

        /// <summary>
        /// E.g. Kod "A1" and KeyName "B" give "A1_B".
        /// </summary>
        public string GiveUniqueName()
        {
            return $"{Kod}_{KeyName}";
        }

        /// <summary>
        /// Arithmetic mean of TotalCostPLN over all estimates; costs 100 and 300 give 200, and a
        /// null or empty list gives 0 rather than dividing by zero.
        /// </summary>
        public double GiveAverageTotalCostPLNFromAllPositions()
        {
            if (Estimates == null || Estimates.Count == 0)
                return 0;

            double sum = 0;
            foreach (BridgeEstimate item in Estimates)
            {
                sum += item.TotalCostPLN;
            }

            return sum / (double)Estimates.Count;
        }

        /// <summary>
        /// Returns 1 at this level; being virtual, a type-specific class can supply its own length.
        /// </summary>
        public virtual double GiveTotalBridgeLenght()
        {
            return 1;
        }

        /// <summary>
        /// Returns 0 at this level; the virtual lets a type-specific class compute slab volume from
        /// the width.
        /// </summary>
        public virtual double GiveTotalSlabVolume(double bridgeWidth)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 at this level; the virtual lets a type-specific class compute beam volume from
        /// the width.
        /// </summary>
        public virtual double GiveTotalBeamsVolume(double bridgeWidth)
        {
            return 0;
        }

        /// <summary>
        /// Zero-based span index to span length; index 1 gives LT2, and any index outside 0–3,
        /// including negatives, gives 0.
        /// </summary>
        public double GiveDxLt(int spanIndex)
        {
            switch (spanIndex)
            {
                case 0:
                    return LT1;
                case 1:
                    return LT2;
                case 2:
                    return LT3;
                case 3:
                    return LT4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns 1 at this level; the support geometry code calls it on the cast type-specific
        /// instance.
        /// </summary>
        public virtual double GiveTotalSuperstructureHeight()
        {
            return 1;
        }

        /// <summary>
        /// Builds SpansNr + 1 supports at cumulative offsets. E.g. SpansNr 2, LT1 20, LT2 30: xP 0
        /// gives outer support Nr 1 at 0, xP 1 a pillar Nr 2 at 20, xP 2 outer support Nr 3 at 50.
        /// It also resets BottomTerrainPointsDic, which CreatePossibleSupportsPositionsInPlane adds
        /// to without creating it.
        /// </summary>
        public void CreateInitialSupportData()
        {
            double dx = 0;
            BridgeSupports = new List<Support>();

            BottomTerrainPointsDic = new Dictionary<string, List<CDMPunkt>>();
            for (int xP = 0; xP < this.SpansNr + 1; xP++)
            {
                // The two end supports become frames for RamMono and RamZesp and abutments for the
                // other types; every inner support is a pillar.
                if (xP == 0 || xP == this.SpansNr)
                {
                    //outer support
                    SupportType supType = (Type == BridgeType.RamMono || Type == BridgeType.RamZesp) ? SupportType.Frame : SupportType.Abutment;
                    Support outerSup = new Support(xP + 1, supType, dx);
                    BridgeSupports.Add(outerSup);
                }

                if (xP > 0 && xP < this.SpansNr)
                {
                    //pillar
                    Support pillar = new Support(xP + 1, SupportType.Pillar, dx);
                    BridgeSupports.Add(pillar);
                }

                // The offset of the next support is the running sum of span lengths; because
                // GiveDxLt returns 0 beyond index 3, supports after the fifth would share one
                // offset.
                dx += GiveDxLt(xP);
            }
        }

        /// <summary>
        /// Does nothing until CreateInitialSupportData has filled BridgeSupports; each support
        /// receives the same kilometre, width and skew angle.
        /// </summary>
        public void SetInitialAbsoluteSupportsData(double initialKm, double bridgeWidth, double bridgeAngleDeg)
        {
            if (BridgeSupports == null)
                return;

            foreach (Support sup in BridgeSupports)
            {
                sup.SetAbsoluteInitialSupportPosition(initialKm, bridgeWidth, bridgeAngleDeg);
            }
        }

        /// <summary>
        /// Tries shifts 0, dxMove, 2·dxMove and so on while the shift is at most maxDx (with maxDx
        /// 2 and dxMove 0.5, up to five shifts). For each shift it builds one bottom terrain line,
        /// checks and positions every support, and records the shift only when all supports hold a
        /// current position. Supports must already be created and placed absolutely.
        /// </summary>
        public void CreatePossibleSupportsPositionsInPlane(double maxDx, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down, double MaxObstaclesRightBorderKM, List<CDMPunkt> ObstaclesBottomTerrainPointsForSupports, GenDTO genDTO, bool isRiverAsObstacle, double UNtotalHeight)
        {
            if (BridgeSupports == null || BridgeSupports.Count == 0)
                return;

            List<CDMPunkt> TerrainPoints = genDTO.Levels_TerrainPoints;
            List<CDMPunkt> RoadPoints = genDTO.Levels_RoadPointsCol.listaPkt;
            double bridgeWidth = genDTO.InitialData_TotalWidth;

            OuterSupportsTerrainDefinition TerrainDefForOuterSup = genDTO.Levels_TerrainDefForOuterSup;
            double DesignedTerrainLevel_left = genDTO.Levels_DesignedTerrainLevel_left;
            double DesignedTerrainLevel_right = genDTO.Levels_DesignedTerrainLevel_right;

            HelpMet.TryConvertToEnum(genDTO.InitialData_CurrentRoadClass, out RoadClass roadClass);

            // Equals the Nr of the last support because of the 1-based numbering from
            // CreateInitialSupportData.
            int supLastNr = BridgeSupports.Count;
            bool nextDxZero = false;
            double currentDx = 0;
            double dx_move = SettingsService.Instance.Settings.dxMove;

            // The counter grows by dxMove on every path, including the skip path, so the loop ends
            // once the shift passes maxDx.
            while (currentDx <= maxDx)
            {
                // Skips shifts where the last support would still lie left of
                // MaxObstaclesRightBorderKM, so the bridge end must reach past the obstacles; a
                // null position is not skipped here.
                double? nextSupX = BridgeSupports.Last().GiveNextSupport_xAxisKM_position(currentDx);
                if (nextSupX.HasValue && ((double)nextSupX < MaxObstaclesRightBorderKM))
                {
                    currentDx += dx_move;
                    continue;
                }

                // Built once per shift and shared by every support of that shift; it is null when
                // fewer than two obstacle bottom points exist, and then no geometry is produced.
                List<CDMPunkt> tempBottomTerrainPointsForSupports = GiveTotalBottomTerrainPointsListForSingleVariant(currentDx, ObstaclesBottomTerrainPointsForSupports, TerrainPoints, RoadPoints, UNtotalHeight, TerrainDefForOuterSup, DesignedTerrainLevel_left, DesignedTerrainLevel_right);

                int supNr = 1;

                foreach (Support sup in BridgeSupports)
                {
                    // Only the last support sees nextDxZero true, matching the zero-length span
                    // after it.
                    nextDxZero = supNr == supLastNr;
                    // Lengths of the spans left and right of this support, 0 at the respective
                    // bridge end.
                    double tempDxLt = GiveLtForSupport(false, sup.Nr);
                    double nextDxLt = GiveLtForSupport(true, sup.Nr);

                    bool tempBridgeAxisLinePositionIsPossible = false;
                    // The axis check reports through the ref flag; when it stays false the
                    // support's position is not set for this shift.
                    sup.MakeInitialAxisVerificationInPlane(currentDx, Obstacles_pc_Upper, Obstacles_pc_Down, ref tempBridgeAxisLinePositionIsPossible);

                    if (tempBridgeAxisLinePositionIsPossible)
                    {
                        SupportGeomData tempGeomData = null;

                        // tempGeomData stays null if the inputs are too short or the support type
                        // has no branch for this bridge type.
                        InitializeParametersOfSupportGeomData(sup, currentDx, tempBottomTerrainPointsForSupports,
                           RoadPoints, bridgeWidth, isRiverAsObstacle, roadClass, ref tempGeomData);

                        sup.SetCurrentSupPositionAndVerifyIt(tempGeomData, currentDx, Obstacles_pc_Upper, Obstacles_pc_Down, nextDxZero, tempDxLt, nextDxLt, genDTO.InitialData_FundType);
                    }

                    supNr++;
                }

                // A shift counts only if every support has a CurrentSupPos; one missing support
                // drops the shift for all.
                bool allSupportsNotNull = !BridgeSupports.Any(a => a.CurrentSupPos == null);

                if (allSupportsNotNull)
                {
                    // E.g. a shift of 1.5 gives the key "1.50", shared by all supports and the
                    // terrain dictionary so the stores stay aligned.
                    string currentDx_key = $"{currentDx:F2}";
                    foreach (Support sup in BridgeSupports)
                    {
                        sup.AddCurrentSupportPositionToThePositionVariantsList(currentDx_key);
                    }
                    // Dictionary.Add throws if the same key is added twice.
                    BottomTerrainPointsDic.Add(currentDx_key, tempBottomTerrainPointsForSupports);
                }

                currentDx += dx_move;
            }
        }

        /// <summary>
        /// Builds the SupportGeomData for one support at one shift, from road and terrain levels on
        /// its axis and the dimensions of the type-specific class. Without enough road or terrain
        /// points it returns early and leaves supGeom as the caller passed it.
        /// </summary>
        private void InitializeParametersOfSupportGeomData(Support sup, double currentDx, List<CDMPunkt> bottomTerrain, List<CDMPunkt> RoadPoints, double bridgeWidth, bool isRiverAsObstacle, RoadClass roadClass, ref SupportGeomData supGeom)
        {
            if (RoadPoints == null || RoadPoints.Count < 2 || bottomTerrain == null || bottomTerrain.Count < 2 || sup == null)
                return;

            // Casting the nullable position throws InvalidOperationException if the support has no
            // position for this shift.
            double supX = (double)sup.GiveNextSupport_xAxisKM_position(currentDx);

            // The two road points returned for supX with true and false are joined and cut with a
            // vertical through supX (±10 around the left point's level) to get the road level on
            // the support axis.
            CDMPunkt pp_axis_topRoad_left = HelpMet.FindNearestCDMPunktByX(RoadPoints, supX, true);
            CDMPunkt pp_axis_topRoad_right = HelpMet.FindNearestCDMPunktByX(RoadPoints, supX, false);

            if (pp_axis_topRoad_left == null || pp_axis_topRoad_right == null)
                return;

            CDMPunkt pp_Axis_roadLine = CDM.PunktPrzecieciaDwochProstych(pp_axis_topRoad_left, pp_axis_topRoad_right,
                new CDMPunkt(supX, pp_axis_topRoad_left.Y + 10),
                new CDMPunkt(supX, pp_axis_topRoad_left.Y - 10), 3);

            // Same construction on the bottom terrain line with a ±50 vertical, giving the terrain
            // level on the support axis.
            CDMPunkt pp_terrain_left = HelpMet.FindNearestCDMPunktByX(bottomTerrain, supX, true);
            CDMPunkt pp_terrain_right = HelpMet.FindNearestCDMPunktByX(bottomTerrain, supX, false);

            if (pp_terrain_left == null || pp_terrain_right == null)
                return;

            CDMPunkt pp_Axis_terrain = CDM.PunktPrzecieciaDwochProstych(pp_terrain_left, pp_terrain_right,
                new CDMPunkt(supX, pp_terrain_left.Y + 50),
                new CDMPunkt(supX, pp_terrain_left.Y - 50), 3);

            // For end supports the neighbouring terrain point is replaced by one at the axis
            // terrain level, the first support on its left side and the other end support on its
            // right side.
            if (sup.Type == SupportType.Abutment || sup.Type == SupportType.Frame)
            {
                if (sup.Nr == 1)
                {
                    // This replaces the point found in bottomTerrain, which is also stored in
                    // BottomTerrainPointsDic for this shift, with a copy at the axis level.
                    pp_terrain_left = ReplaceTerrainPointWithLevel(bottomTerrain, pp_terrain_left, pp_Axis_terrain.Y);
                }
                else
                {
                    // Also rewrites the shared bottomTerrain list entry, so the stored terrain for
                    // this shift changes as well.
                    pp_terrain_right = ReplaceTerrainPointWithLevel(bottomTerrain, pp_terrain_right, pp_Axis_terrain.Y);
                }
            }

            // The bearing count and body type feed every non-frame SetSupportSectionParams call
            // below.
            int NrOfBear = AssesNrOfBearingsAccordingToBridgeType(bridgeWidth, sup);
            // Pillars get column bodies only when the river is not treated as an obstacle; all
            // other supports get massive bodies.
            SupportBodyType BodyType = (sup.Type == SupportType.Pillar && !isRiverAsObstacle) ? SupportBodyType.Column : SupportBodyType.Massive;

            // One slope for the whole road chord from first to last point, not a local slope at
            // supX.
            double roadLineInclination = CalculateRoadLineInclination(RoadPoints);
            // Each type branch casts this; if Type does not match the concrete class, the cast
            // yields null and the member access throws, so Type must match the instance.
            if (Type == BridgeType.RamMono)
            {
                Bridge_Z4_RamMono_data tempData = this as Bridge_Z4_RamMono_data;

                if (sup.Type == SupportType.Frame)
                {
                    // The frame leg takes B minus 2.5 and the rest goes to the second width; e.g.
                    // B 10 gives 7.5 and 2.5.
                    double supBr = tempData.B - 2.5;
                    supGeom = new SupportGeomData(tempData.GiveTotalSuperstructureHeight(), tempData.G4,
                      tempData.G3, tempData.G5, supBr, tempData.B - supBr,
                      roadLineInclination);

                    supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                       roadClass, bridgeWidth, 0.5 * tempData.G3);
                }
                else
                {
                    // Non-frame supports of this type use G1 as the head height and no seat
                    // offset.
                    supGeom = new SupportGeomData(sup.Type, roadLineInclination);

                    supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                        BodyType, NrOfBear, tempData.G1, 0.0,
                       roadClass, bridgeWidth);
                }
            }

            if (Type == BridgeType.BelPref)
            {
                Bridge_Z5_BelPref_data tempData = this as Bridge_Z5_BelPref_data;

                supGeom = new SupportGeomData(sup.Type, roadLineInclination);

                // Abutments use H2S and pillars H2W as head height; the abutment seat offset is G1
                // − DxPopSeat, e.g. G1 1.2 and DxPopSeat 0.4 give 0.8.
                double tempHeadH = (sup.Type == SupportType.Abutment) ? tempData.H2S : tempData.H2W;
                double tempDxPopSeat = (sup.Type == SupportType.Abutment) ? tempData.G1 - tempData.DxPopSeat : 0.0;

                supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                    BodyType, NrOfBear, tempHeadH, tempDxPopSeat,
                    roadClass, bridgeWidth);
            }

            // Only frame supports are handled for this type; for a pillar nothing is assigned and
            // supGeom stays null.
            if (Type == BridgeType.RamZesp)
            {
                Bridge_Z6_RamZesp_data tempData = this as Bridge_Z6_RamZesp_data;

                if (sup.Type == SupportType.Frame)
                {
                    double tempTotalH = tempData.GiveTotalSuperstructureHeight();
                    supGeom = new SupportGeomData(tempTotalH, tempData.G2,
                      tempData.G1, tempData.G3, tempData.B1, tempData.B2,
                      roadLineInclination);

                    supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                        roadClass, bridgeWidth, 0.5 * tempData.G1);
                }
            }

            if (Type == BridgeType.BelZesp)
            {
                Bridge_Z6_BelZesp_data tempData = this as Bridge_Z6_BelZesp_data;
                supGeom = new SupportGeomData(sup.Type, roadLineInclination);

                // The head height here is the full superstructure height, and abutments take half
                // of G1 as seat offset.
                double tempTotalH = tempData.GiveTotalSuperstructureHeight();
                double tempDxPopSeat = (sup.Type == SupportType.Abutment) ? 0.5 * tempData.G1 : 0.0;

                supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                    BodyType, NrOfBear, tempTotalH, tempDxPopSeat,
                    roadClass, bridgeWidth);
            }

            if (Type == BridgeType.BelKabl)
            {
                Bridge_Z7_BelKabl_data tempData = this as Bridge_Z7_BelKabl_data;
                supGeom = new SupportGeomData(sup.Type, roadLineInclination);

                // Abutments take half the cross beam width as seat offset; the bearing count for
                // this type is the girder count.
                double tempDxPopSeat = (sup.Type == SupportType.Abutment) ? 0.5 * tempData.crossBeamWidth : 0.0;

                supGeom.SetSupportSectionParams(pp_Axis_roadLine, pp_terrain_left, pp_Axis_terrain, pp_terrain_right,
                    BodyType, NrOfBear, tempData.GiveTotalSuperstructureHeight(), tempDxPopSeat,
                    roadClass, bridgeWidth);
            }
        }

        /// <summary>
        /// Swaps the point for a copy at level y, found via List.IndexOf. When the point is not in
        /// the list, the list stays unchanged but the copy is still returned and used by the
        /// caller.
        /// </summary>
        private static CDMPunkt ReplaceTerrainPointWithLevel(List<CDMPunkt> terrain, CDMPunkt point, double y)
        {
            CDMPunkt copy = new CDMPunkt(point.X, y);
            int idx = terrain.IndexOf(point);
            if (idx >= 0)
                terrain[idx] = copy;
            return copy;
        }

        /// <summary>
        /// Bearings per support: frames of RamMono and every RamZesp support have none, BelKabl
        /// uses its girder count, BelPref and BelZesp use the width rule, and any other type gets
        /// 2.
        /// </summary>
        private int AssesNrOfBearingsAccordingToBridgeType(double bridgeWidth, Support sup)
        {
            switch (Type)
            {
                case BridgeType.RamMono:
                    return (sup.Type == SupportType.Frame) ? 0 : GetBearingCount(bridgeWidth);
                case BridgeType.BelPref:
                    return GetBearingCount(bridgeWidth);
                case BridgeType.RamZesp:
                    return 0;
                case BridgeType.BelZesp:
                    return GetBearingCount(bridgeWidth);
                case BridgeType.BelKabl:
                    // Same precondition as above: a BelKabl Type on another class makes this cast
                    // null and the call throws.
                    Bridge_Z7_BelKabl_data tempData = this as Bridge_Z7_BelKabl_data;
                    return tempData.GiveNrOfGirders(bridgeWidth);
                default:
                    return 2;
            }
        }

        /// <summary>
        /// One bearing per started 4 m of width after removing 2 m, never fewer than 2. E.g. width
        /// 12 gives floor(10/4)+1 = 3; width 5 gives floor(0.75)+1 = 1, raised to 2; a width of 2
        /// or less gives 2.
        /// </summary>
        private int GetBearingCount(double width)
        {
            double calcWidth = width - 2.0;
            if (calcWidth <= 0) return 2;
            return Math.Max((int)Math.Floor(calcWidth / 4.0) + 1, 2);
        }

        /// <summary>
        /// Sum over all supports; e.g. BelPref with three supports and width 12 gives 3·3 = 9.
        /// </summary>
        public int GiveTotalNrOfBearingsForTheBridge(double bridgeWidth)
        {
            if (BridgeSupports == null || BridgeSupports.Count == 0)
                return 0;

            int sum = 0;
            foreach (Support sup in BridgeSupports)
            {
                sum += AssesNrOfBearingsAccordingToBridgeType(bridgeWidth, sup);
            }

            return sum;
        }

        /// <summary>
        /// Only the first support is checked, relying on every accepted shift being added to all
        /// supports together.
        /// </summary>
        public bool BridgeHasAnySupportPositionVariants()
        {
            if (BridgeSupports == null || BridgeSupports.Count == 0)
                return false;
            if (BridgeSupports.First().SupportPositions.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the bottom terrain line for one shift: a copy of the obstacle bottom points,
        /// extended outward with one point per end support that stands beyond them. The added level
        /// depends on TerrainDefForOuterSup and is kept at least the foundation depth below the
        /// road. Returns null without enough obstacle points or when a road level cannot be found.
        /// </summary>
        private List<CDMPunkt> GiveTotalBottomTerrainPointsListForSingleVariant(double currentDx, List<CDMPunkt> ObstaclesBottomTerrainPointsForSupports, List<CDMPunkt> TerrainPoints, List<CDMPunkt> RoadPoints,
              double UNtotalHeight,
              OuterSupportsTerrainDefinition TerrainDefForOuterSup, double DesignedTerrainLevel_left, double DesignedTerrainLevel_right)
        {

            if (ObstaclesBottomTerrainPointsForSupports == null || ObstaclesBottomTerrainPointsForSupports.Count < 2)
                return null;

            // The new list holds the caller's point objects; ReplaceTerrainPointWithLevel swaps
            // entries instead of editing points, so the caller's obstacle points stay as they are.
            List<CDMPunkt> tempBottomTerrainPointsForSupports = new List<CDMPunkt>();

            foreach (CDMPunkt item in ObstaclesBottomTerrainPointsForSupports)
            {
                tempBottomTerrainPointsForSupports.Add(item);
            }

            // Passed as the largest allowed slope ratio (1 vertical per 1 horizontal) when
            // following existing terrain.
            double outSup_dxT = 1;
            double dxTerrainOverSupAxis = 0.05; //m

            List<Support> leftOuterSupports = new List<Support>();
            List<Support> rightOuterSupports = new List<Support>();

            // The first and last obstacle points are the bounds used to decide which supports
            // stand outside the obstacle zone.
            CDMPunkt maxObs_left = ObstaclesBottomTerrainPointsForSupports[0];
            CDMPunkt maxObs_right = ObstaclesBottomTerrainPointsForSupports.Last();

            // Inserting at the front orders the left list from the obstacles outward; a support
            // without a position compares false both ways and lands in neither list.
            foreach (Support sup in this.BridgeSupports)
            {
                if (sup.GiveNextSupport_xAxisKM_position(currentDx) < maxObs_left.X)
                {
                    leftOuterSupports.Insert(0, sup);
                }

                if (sup.GiveNextSupport_xAxisKM_position(currentDx) > maxObs_right.X)
                {
                    rightOuterSupports.Add(sup);
                }
            }

            // Each new point is derived from the previous one, starting at the left obstacle
            // point, and is inserted at the front so the line keeps increasing in X.
            if (leftOuterSupports.Count > 0)
            {
                CDMPunkt prev_tempPoint = new CDMPunkt(maxObs_left.X, maxObs_left.Y);

                //foreach Left Support > create terrain points
                foreach (Support sup_left in leftOuterSupports)
                {
                    double supX = (double)sup_left.GiveNextSupport_xAxisKM_position(currentDx);

                    CDMPunkt tmpPointAbove = new CDMPunkt(supX, maxObs_left.Y + 20);
                    CDMPunkt tmpPointBelow = new CDMPunkt(supX, maxObs_left.Y - 20);

                    // Road level on the support axis from the road's first-to-last chord; no
                    // intersection discards the whole variant.
                    CDMPunkt pp_axis_roadLine = CDM.PunktPrzecieciaDwochProstych(tmpPointAbove, tmpPointBelow, RoadPoints[0], RoadPoints.Last(), 3);

                    if (pp_axis_roadLine == null)
                        return null;

                    //min minHforTopTermina jest ze względu na fundament
                    double minHforTopTerrain = GiveMinHfromRoadLineToTheDesignedTerrainPoint(UNtotalHeight, sup_left.Type);

                    // Any other value leaves prev_tempPoint unchanged, so the previous point is
                    // inserted again.
                    switch (TerrainDefForOuterSup)
                    {
                        case OuterSupportsTerrainDefinition.obstaclesLevel:
                            // Carries the level of the previous point outward, lowered when the
                            // road would be too close above it.
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileTerrainIsOnConstLevel(supX, prev_tempPoint.Y, pp_axis_roadLine, minHforTopTerrain, dxTerrainOverSupAxis, true);
                            break;
                        case OuterSupportsTerrainDefinition.existingTerrain:
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileFollowingTheTerrainLine(supX, prev_tempPoint, tmpPointAbove, tmpPointBelow, pp_axis_roadLine, TerrainPoints, minHforTopTerrain, outSup_dxT, dxTerrainOverSupAxis, true);
                            break;
                        case OuterSupportsTerrainDefinition.designedTerrain:
                            // Uses the fixed designed level on the left, with the same road
                            // clearance rule.
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileTerrainIsOnConstLevel(supX, DesignedTerrainLevel_left, pp_axis_roadLine, minHforTopTerrain, dxTerrainOverSupAxis, true);
                            break;
                        default:
                            break;
                    }

                    tempBottomTerrainPointsForSupports.Insert(0, prev_tempPoint);
                }
            }
            else
            {
                //add terrain points on the left side of the last pillar
                tempBottomTerrainPointsForSupports.Insert(0, maxObs_left.PolarL(10, false, ""));
            }

            // BridgeSupports order already runs outward on the right, so points are appended to
            // keep the line increasing in X.
            if (rightOuterSupports.Count > 0)
            {
                CDMPunkt prev_tempPoint = new CDMPunkt(maxObs_right.X, maxObs_right.Y);

                foreach (Support sup_right in rightOuterSupports)
                {
                    double supX = (double)sup_right.GiveNextSupport_xAxisKM_position(currentDx);

                    CDMPunkt tmpPointAbove = new CDMPunkt(supX, maxObs_left.Y + 20);
                    CDMPunkt tmpPointBelow = new CDMPunkt(supX, maxObs_left.Y - 20);

                    CDMPunkt pp_axis_roadLine = CDM.PunktPrzecieciaDwochProstych(tmpPointAbove, tmpPointBelow, RoadPoints[0], RoadPoints.Last(), 3);

                    if (pp_axis_roadLine == null)
                        return null;

                    //min minHforTopTermina jest ze względu na fundament
                    double minHforTopTerrain = GiveMinHfromRoadLineToTheDesignedTerrainPoint(UNtotalHeight, sup_right.Type);

                    switch (TerrainDefForOuterSup)
                    {
                        case OuterSupportsTerrainDefinition.obstaclesLevel:
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileTerrainIsOnConstLevel(supX, prev_tempPoint.Y, pp_axis_roadLine, minHforTopTerrain, dxTerrainOverSupAxis, false);
                            break;
                        case OuterSupportsTerrainDefinition.existingTerrain:
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileFollowingTheTerrainLine(supX, prev_tempPoint, tmpPointAbove, tmpPointBelow, pp_axis_roadLine, TerrainPoints, minHforTopTerrain, outSup_dxT, dxTerrainOverSupAxis, false);
                            break;
                        case OuterSupportsTerrainDefinition.designedTerrain:
                            prev_tempPoint = GiveTempTerrainPointInSupportAxisWhileTerrainIsOnConstLevel(supX, DesignedTerrainLevel_right, pp_axis_roadLine, minHforTopTerrain, dxTerrainOverSupAxis, false);
                            break;
                        default:
                            break;
                    }

                    tempBottomTerrainPointsForSupports.Add(prev_tempPoint);
                }
            }
            else
            {
                //add terrain points on the right side of the last pillar
                tempBottomTerrainPointsForSupports.Add(maxObs_right.PolarP(10, false, ""));
            }

            // The result is stored per shift in BottomTerrainPointsDic and used for support
            // heights and drawing.
            return tempBottomTerrainPointsForSupports;
        }

        /// <summary>
        /// Keeps the given level unless the road is below it or less than minHeight above it, in
        /// which case the level drops to road minus minHeight. E.g. road 105, level 100, minHeight
        /// 7: 5 &lt; 7, so Y is 98. X moves dxTerrainOverSupAxis outward, to supX − 0.05 on the
        /// left and supX + 0.05 on the right.
        /// </summary>
        private CDMPunkt GiveTempTerrainPointInSupportAxisWhileTerrainIsOnConstLevel(double supX, double supY, CDMPunkt pp_axis_roadLine, double minHeight, double dxTerrainOverSupAxis, bool leftSide)
        {
            CDMPunkt tempDesPoint = new CDMPunkt(supX, supY);

            if (pp_axis_roadLine.Y < tempDesPoint.Y || (pp_axis_roadLine.Y - tempDesPoint.Y) < minHeight)
            {
                tempDesPoint = new CDMPunkt(supX, pp_axis_roadLine.Y - minHeight);
            }

            double tdp_dx = leftSide ? dxTerrainOverSupAxis : -dxTerrainOverSupAxis;
            return new CDMPunkt(tempDesPoint.X - tdp_dx, tempDesPoint.Y);
        }

        /// <summary>
        /// Takes the existing terrain level on the support axis if the road is more than minHeight
        /// above it, else road minus minHeight. If the slope from the previous point exceeds
        /// maxInclinationRatio, it is clamped to 1:1. E.g. previous (50, 100), candidate (45, 94):
        /// ratio −1.2, so dy = −(5 + 0.05) and the left point becomes (44.95, 94.95). Returns null
        /// when the terrain points or intersection are missing.
        /// </summary>
        private CDMPunkt GiveTempTerrainPointInSupportAxisWhileFollowingTheTerrainLine(double supX, CDMPunkt tempPrevPoint, CDMPunkt axUp, CDMPunkt axDown, CDMPunkt pp_axis_roadLine, List<CDMPunkt> TerrainPoints, double minHeight, double maxInclinationRatio, double dxTerrainOverSupAxis, bool leftSide)
        {
            CDMPunkt tempDesPoint = null;
            CDMPunkt tempDesPoint2 = null;

            CDMPunkt pp_left = HelpMet.FindNearestCDMPunktByX(TerrainPoints, supX, true);
            CDMPunkt pp_right = HelpMet.FindNearestCDMPunktByX(TerrainPoints, supX, false);

            if (pp_left == null || pp_right == null)
                return null;

            CDMPunkt pp_terrain
                = CDM.PunktPrzecieciaDwochProstych(axUp, axDown, pp_left, pp_right, 2);

            if (pp_terrain == null)
                return null;

            if (pp_axis_roadLine.Y > pp_terrain.Y && (pp_axis_roadLine.Y - pp_terrain.Y) > minHeight)
            {
                tempDesPoint = pp_terrain;
            }
            else
            {
                tempDesPoint = new CDMPunkt(pp_axis_roadLine.X, pp_axis_roadLine.Y - minHeight);
            }

            // A shared X with the previous point gives ratio 1000, which always takes the clamping
            // branch.
            double inclin_ratio = GiveInclinationRatio(tempDesPoint, tempPrevPoint);

            if (Math.Abs(inclin_ratio) <= maxInclinationRatio)
            {
                if (leftSide)
                {
                    tempDesPoint2 = tempDesPoint.PolarL(dxTerrainOverSupAxis, false, "");
                }
                else
                {
                    tempDesPoint2 = tempDesPoint.PolarP(dxTerrainOverSupAxis, false, "");
                }
            }
            else
            {
                //if inlination ratio is too great at certain slope, just move designed terrain uphill / downhill
                double tdp2_dy_tempAbsO = Math.Abs(tempPrevPoint.X - tempDesPoint.X) + dxTerrainOverSupAxis;
                // The sign of the ratio decides whether the clamped point rises or falls relative
                // to the previous point.
                double tdp2_dy = inclin_ratio >= 0 ? tdp2_dy_tempAbsO : -tdp2_dy_tempAbsO;

                if (leftSide)
                {
                    tempDesPoint2 = new CDMPunkt(tempDesPoint.X - dxTerrainOverSupAxis,
                        tempPrevPoint.Y + tdp2_dy);
                }
                else
                {
                    tempDesPoint2 = new CDMPunkt(tempDesPoint.X + dxTerrainOverSupAxis,
                        tempPrevPoint.Y + tdp2_dy);
                }

            }

            return tempDesPoint2;
        }

        /// <summary>
        /// Required road-to-terrain height on an outer support axis: pillars add the bearing seat
        /// height plus 1.0, other supports add 1.6. E.g. UN_H 1.5, asphalt 0.1, seat 0.5: pillar
        /// 3.1, abutment 3.2.
        /// </summary>
        private double GiveMinHfromRoadLineToTheDesignedTerrainPoint(double UN_H, SupportType supType)
        {
            double bear_Hs = SettingsService.Instance.Settings.BearSeatH; //m - mininadal grubość przyczółka
            double UNasph = SettingsService.Instance.Settings.UNasphaltThickness; //m - podsypka pod deskę f

            double powH = (supType == SupportType.Pillar) ? UN_H + UNasph + bear_Hs + 1.0 : UN_H + UNasph + 1.6;
            return powH;
        }

        /// <summary>
        /// dx is absolute and dy signed, so the sign only tells whether p1 is above p2, whichever
        /// side it lies on; equal X returns 1000 as a steep slope, and a null point returns 0.
        /// </summary>
        private double GiveInclinationRatio(CDMPunkt p1, CDMPunkt p2)
        {
            if (p1 == null || p2 == null)
                return 0;

            double dx = Math.Abs(p1.X - p2.X);
            double dy = p1.Y - p2.Y;

            if (dx == 0)
                return 1000;
            else
                return dy / dx;
        }

        /// <summary>
        /// One score per stored shift: the sum of squaredDistansToObst over all supports, e.g. 4 +
        /// 9 + 1 = 14. Fewer than two supports sets the list to null. Every support must hold every
        /// key of the first support, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void FillSupportsPositionsScoreList()
        {
            if (BridgeSupports == null || BridgeSupports.Count < 2)
            {
                SupportsPositionsScore = null;
                return;
            }

            SupportsPositionsScore = new List<double>();

            List<string> tempPositionKeys = BridgeSupports.First().SupportPositions.Keys.ToList();

            foreach (string item in tempPositionKeys)
            {
                double tempScore = 0;

                foreach (Support sup in BridgeSupports)
                {
                    SupportPosition tempPos = sup.SupportPositions[item];
                    tempScore += tempPos.squaredDistansToObst;
                }

                SupportsPositionsScore.Add(tempScore);
            }
        }

        /// <summary>
        /// With 1-based Nr: next is the span to the right, GiveDxLt(Nr − 1), and previous the span
        /// to the left, GiveDxLt(Nr − 2). E.g. three supports with LT1 20, LT2 30: support 2 gives
        /// previous 20 and next 30, support 1 previous 0, support 3 next 0.
        /// </summary>
        private double GiveLtForSupport(bool next, int supNr)
        {
            int finalSup = BridgeSupports.Count;

            if (next)
            {
                return (supNr == finalSup) ? 0 : GiveDxLt(supNr - 1);
            }
            else
            {
                return (supNr == 1) ? 0 : GiveDxLt(supNr - 2);
            }
        }

        /// <summary>
        /// Frames and BelPref bridges with more than two spans get one clearance per stored shift
        /// and the smallest becomes MinDist_UN_Obs; every other type is measured only at position
        /// 0. BridgeSupports must hold at least one support.
        /// </summary>
        public void CalculateDist_UN_Obs_InPositions(List<CDMPunkt> ObstaclesPoints, CDMKolekcjaPunktow RoadLinePoints, double inclination)
        {
            Dist_UN_Obs_InPositions = new List<double>();

            if (Type == BridgeType.RamMono || Type == BridgeType.RamZesp || (Type == BridgeType.BelPref && SpansNr > 2))
            {
                if (BridgeSupports[0].SupportPositions == null || BridgeSupports[0].SupportPositions.Count == 0)
                    return;

                // 1000 acts as "no clearance found", matching the value
                // GiveMinDistFromBottomUNtoUpperObst returns when nothing can be measured.
                double tempMinDist = 1000;

                for (int i = 0; i < BridgeSupports[0].SupportPositions.Count; i++)
                {
                    double currentDist = GiveMinDistFromBottomUNtoUpperObst(ObstaclesPoints, RoadLinePoints, i, inclination);
                    Dist_UN_Obs_InPositions.Add(currentDist);
                    if (currentDist < tempMinDist)
                    {
                        tempMinDist = currentDist;
                    }
                }

                this.MinDist_UN_Obs = tempMinDist;
                return;
            }

            double myMinDist = GiveMinDistFromBottomUNtoUpperObst(ObstaclesPoints, RoadLinePoints, 0, inclination);
            Dist_UN_Obs_InPositions.Add(myMinDist);
            this.MinDist_UN_Obs = myMinDist;
        }

        /// <summary>
        /// Finds the road point over the first support for this position and gets the
        /// superstructure bottom line from the virtual GiveBottomSuperstructureLinePoints. For each
        /// obstacle point, the bottom chord around its X is cut with a line through the point and
        /// obst.PolarD(50). The distance is bottom Y minus obstacle Y, negative when the bottom is
        /// lower. Returns the smallest, or 1000 when nothing is measured.
        /// </summary>
        private double GiveMinDistFromBottomUNtoUpperObst(List<CDMPunkt> ObstaclesPoints, CDMKolekcjaPunktow RoadLinePoints, int currentDxPosition, double inclination)
        {
            double minDist = 1000;

            CDMPunkt ax1_roadLinePoint = GiveCurrentAxis1RoadLinePointInBridgeRealPositionAndRealAltitude(currentDxPosition, RoadLinePoints);

            if (ax1_roadLinePoint == null)
                return minDist;

            List<CDMPunkt> bottomUNpoints = GiveBottomSuperstructureLinePoints(ax1_roadLinePoint, inclination);

            if (ObstaclesPoints == null || ObstaclesPoints.Count == 0)
                return minDist;

            foreach (CDMPunkt obst in ObstaclesPoints)
            {
                CDMPunkt pp1_bottom = HelpMet.FindNearestCDMPunktByX(bottomUNpoints, obst.X, true);
                CDMPunkt pp2_bottom = HelpMet.FindNearestCDMPunktByX(bottomUNpoints, obst.X, false);

                if (pp1_bottom == null || pp2_bottom == null)
                    continue;

                CDMPunkt pp_Of_ObstVerticalLine = CDM.PunktPrzecieciaDwochProstych(pp1_bottom, pp2_bottom, obst, obst.PolarD(50, false, ""), 3);

                if (pp_Of_ObstVerticalLine == null)
                    continue;

                double tempDist = pp_Of_ObstVerticalLine.Y - obst.Y;

                if (tempDist < minDist)
                {
                    minDist = tempDist;
                }
            }

            return minDist;
        }

        /// <summary>
        /// Returns null at this level; a type-specific class can override it with the bottom edge
        /// of its superstructure.
        /// </summary>
        public virtual List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
        {
            return null;
        }


        /// <summary>
        /// Slope of the chord from first to last road point, e.g. (0, 100) to (50, 101) gives 0.02.
        /// A horizontal extent that rounds to 0.00 returns 0 instead of dividing by zero.
        /// </summary>
        public double CalculateRoadLineInclination(List<CDMPunkt> RoadPoints)
        {
            if (RoadPoints == null || RoadPoints.Count < 2)
                return 0;

            CDMPunkt pp_left = RoadPoints.First();
            CDMPunkt pp_right = RoadPoints.Last();

            if (Math.Round(pp_right.X - pp_left.X, 2) == 0)
                return 0;

            return (pp_right.Y - pp_left.Y) / (pp_right.X - pp_left.X);
        }

        //called from generation and from parameters windows
        public CDMPunkt GiveCurrentAxis1RoadLinePointInBridgeRealPositionAndRealAltitude(int currentDxPosition, CDMKolekcjaPunktow RoadLinePoints)
        {
            if (BridgeSupports == null || BridgeSupports.Count == 0)
                return null;

            if (BridgeSupports[0].SupportPositions == null || BridgeSupports[0].SupportPositions.Count == 0)
                return null;

            if (RoadLinePoints == null || RoadLinePoints.Count < 2)
                return null;

            CDMPunkt tempTopP_left = RoadLinePoints.listaPkt[0];
            CDMPunkt tempTopP_right = RoadLinePoints.listaPkt.Last();

            // Positions are read by index in the dictionary's value order, so currentDxPosition
            // counts stored shifts, not metres.
            List<SupportPosition> tempSupPositions = BridgeSupports[0].SupportPositions.Values.ToList();

            if (currentDxPosition >= tempSupPositions.Count)
                return null;

            SupportPosition tempVar = tempSupPositions[currentDxPosition];

            if (tempVar == null)
                return null;

            // Intersects the road chord with a vertical (±100) through the first support's axis
            // position.
            return CDM.PunktPrzecieciaDwochProstych(tempTopP_left, tempTopP_right,
                new CDMPunkt((double)tempVar.X_axis_km, tempTopP_left.Y + 100),
                new CDMPunkt((double)tempVar.X_axis_km, tempTopP_left.Y - 100), 3);
        }

        /// <summary>
        /// Returns null at this level; a type-specific class can override it with its long-section
        /// drawing.
        /// </summary>
        public virtual ElementyDoNarysowania GiveBridgeLongSectionElemsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, CDMKolekcjaPunktow RoadLinePoints, double offsetX, double offsetY, int currentDxPosition, CadDocument CAD)
        {
            return null;
        }

        /// <summary>
        /// Draws a support axis from wspY up to a height set by the support's total height plus 3
        /// for pillars or 1 otherwise, or wspY + 20 without geometry, and labels it with the
        /// kilometre. With a CadDocument it also adds the line, a rotated "km" text to two decimals
        /// and a numbered block insert. offX returns the axis X after subtracting offsetX.
        /// </summary>
        public void AddAxisLineForSupport(ElementyDoNarysowania elem, SupportPosition pos, double offsetX, double offsetY, double wspY, CadDocument CAD, ref double offX)
        {
            if (elem == null || pos == null)
                return;

            offX = (double)pos.X_axis_km - offsetX;

            CDMPunkt p1 = new CDMPunkt(offX, wspY);
            double add_higher = (pos.GeomData?.SupType == SupportType.Pillar) ? 3 : 1;
            double tot_h = (pos.GeomData == null) ? wspY + 20 : wspY + Options.supportAxisLineAboveRoadLineDy + pos.GeomData.SupportTotalH + add_higher;


            CDMPunkt p2 = new CDMPunkt(offX, tot_h);

            elem.DodajLinieOsiowa(p1, p2, Options.brushLineBridgeAxis, 0.7, 2, 0.4, 0.3, 2, 5);

            elem.DodajTekst(p1.PolarG(2.5).PolarP(0.5), Options.brushLineBridgeAxis, System.Windows.Media.Brushes.Transparent, System.Windows.Media.Brushes.Transparent, 1.0, 8, $"{pos.X_axis_km:F1}", 50, 16, 0, 0, System.Windows.HorizontalAlignment.Left, System.Windows.VerticalAlignment.Center, 2, "");


            if (CAD != null)
            {
                CAD.AddLine_fromCDM(p1, p2, true, CADoptions.layerSup + "-L",
              CADoptions.UNAxisLine,
              CADoptions.UNAxisLineName, 0);

                string label = $"km {pos.X_axis_km:F2}";
                CAD.AddText_fromCDM(label,
                  p1.PolarL(0.15).PolarD(Options.supportAxisLineAboveRoadLineDy - 1),
                  true,
                  CADoptions.TextHeightNormal, rotation: 90, measurementMode: MeasurementMode.EnumWidth,
                  horizontalJustification: TextHorizontalJustification.Left,
                  layer: CADoptions.layerSup + "-T",
                  lineWidth: CADoptions.TextColorThick,
                  widthFactor: CADoptions.TextWidthFactor,
                  isUnderLin: false, sLinetype: "Continuous");

                CAD.AddAxisDescriptionInsert_fromCDM("00NumOkr", p1, true, 0, 90,
                     $"{pos.SupportNum}", CADoptions.layerSup + "-T", CADoptions.TextHeightNormal, "Continuous");
            }
        }

        /// <summary>
        /// Returns early on a null element list or position, then lets the position add its own
        /// elements.
        /// </summary>
        public void AddSupportDrawing(ElementyDoNarysowania elem, SupportPosition pos, double offsetX, double offsetY, CadDocument CAD)
        {
            if (elem == null || pos == null)
                return;

            pos?.GiveElementsToDraw(elem, offsetX, offsetY, CAD, false);
        }

        /// <summary>
        /// For one stored position, draws every support's axis and body, adds a road-level block
        /// per support to the CAD document, and returns the first support's axis point at road
        /// level through axis1_atRoadLine. RoadLinePoints must contain points. The dimension part
        /// indexes each support's positions directly, so every support must have this position and
        /// the end positions must carry geometry.
        /// </summary>
        public void AddAllBridgeAxisLinesAndSupports(ElementyDoNarysowania elem, CDMKolekcjaPunktow RoadLinePoints, int currentDxPosition, double offsetX, double offsetY, CadDocument CAD, ref CDMPunkt axis1_atRoadLine)
        {
            double min_wspY = 0;
            double currAx_Pkt_X = 0;
            CDMPunkt tempTopP_left = RoadLinePoints.listaPkt[0];
            CDMPunkt tempTopP_right = RoadLinePoints.listaPkt.Last();

            // Tracks the lowest road level over all supports in the original (unflipped)
            // coordinates; it sets the height of the dimension lines.
            double min_wspUN = double.MaxValue;
            List<CDMPunkt> tempAxisUpRoadPoints = new List<CDMPunkt>();

            int supCounter = 0;
            foreach (Support sup in BridgeSupports)
            {
                List<SupportPosition> tempSupPositions = sup.SupportPositions.Values.ToList();

                if (currentDxPosition >= tempSupPositions.Count)
                    continue;

                SupportPosition tempVar = tempSupPositions[currentDxPosition];

                if (tempVar == null)
                    continue;

                CDMPunkt tempDesPoint = CDM.PunktPrzecieciaDwochProstych(tempTopP_left, tempTopP_right,
                    new CDMPunkt((double)tempVar.X_axis_km, tempTopP_left.Y + 100),
                    new CDMPunkt((double)tempVar.X_axis_km, tempTopP_left.Y - 100), 3);

                if (tempDesPoint == null)
                    continue;

                // Only the first and last processed supports supply the end points of the overall
                // dimension.
                if (supCounter == 0 || supCounter == BridgeSupports.Count - 1)
                {
                    tempAxisUpRoadPoints.Add(tempDesPoint);
                }

                if (tempDesPoint.Y < min_wspUN)
                {
                    min_wspUN = tempDesPoint.Y;
                }

                CAD?.AddInsert_fromCDM(CADoptions.kotaUN,
                   new CDMPunkt(tempDesPoint.X - offsetX, offsetY - tempDesPoint.Y), true, 1, 1, 1, 0,
                  new List<BlockAttribute>() { new BlockAttribute() { sTag = CADoptions.kotaUNTag, sValue = $"{tempDesPoint.Y:F3}" } },
                   CADoptions.layerUN + "-T",
                  CADoptions.TextHeightNormal, "Continuous");

                // Drawing Y is offsetY minus the level, so higher points get smaller values; the
                // axis starts supportAxisLineAboveRoadLineDy beyond the road.
                min_wspY = offsetY - tempDesPoint.Y - Options.supportAxisLineAboveRoadLineDy;


                AddAxisLineForSupport(elem, tempVar, offsetX, offsetY, min_wspY, CAD, ref currAx_Pkt_X);

                if (supCounter == 0)
                    axis1_atRoadLine = new CDMPunkt(currAx_Pkt_X, offsetY - tempDesPoint.Y);

                AddSupportDrawing(elem, tempVar, offsetX, offsetY, CAD);

                supCounter++;
            }

            //Dimensions
            if (CAD != null)
            {
                // The dimension line height comes from the lowest road level found above.
                double lineDimY = min_wspUN + Options.supportAxisLineAboveRoadLineDy - 0.5;

                SupportPosition pos1 = BridgeSupports[0].SupportPositions.Values.ToList()[currentDxPosition];
                CDMPunkt pp1 = new CDMPunkt((double)pos1.X_axis_km, lineDimY);
                SupportPosition pos2 = BridgeSupports.Last().SupportPositions.Values.ToList()[currentDxPosition];

                // The overall dimension spans both end axes, widened by each end's AxisSeatB, and
                // is drawn only when both end points were found.
                if (tempAxisUpRoadPoints.Count == 2)
                {
                    //dimension between Supports
                    CAD.AddDimension_fromCDM(false,
                     tempAxisUpRoadPoints[0].PolarL(pos1.GeomData.AxisSeatB),
                     tempAxisUpRoadPoints[1].PolarP(pos2.GeomData.AxisSeatB),
                     pp1, 0, 90, 0, CADoptions.DimsLineNormal, CADoptions.layerUN + "-W", "Continuous", "", 32);
                }

                // One span dimension per support except the last, from its axis over the next span
                // length.
                for (int i = 0; i < BridgeSupports.Count - 1; i++)
                {
                    Support sup = BridgeSupports[i];

                    SupportPosition tempSupPos = sup.SupportPositions.Values.ToList()[currentDxPosition];

                    //dimension spans
                    double tempNextDxLt = GiveLtForSupport(true, sup.Nr);

                    CDMPunkt pA = new CDMPunkt((double)tempSupPos.X_axis_km, lineDimY - 1);
                    CDMPunkt pB = pA.PolarP(tempNextDxLt);
                    CAD.AddDimension_fromCDM(false, pA, pB, pp1, -1, 90, 0, CADoptions.DimsLineNormal, CADoptions.layerUN + "-W", "Continuous", "", 32);
                }
            }
        }

        /// <summary>
        /// Draws the bottom terrain line stored for the position index, using the dictionary's
        /// value order to match the SupportPositions order of the same shifts.
        /// BottomTerrainPointsDic must exist, and an index past the stored count draws nothing. The
        /// points are moved by offsetX and offsetY and passed through OdwrocZnakWspY before
        /// drawing.
        /// </summary>
        public void AddBottomTerrainPointsForSupportsHeightSet(ElementyDoNarysowania elem, int currentDxPosition, double offsetX, double offsetY,
        CadDocument CAD)
        {
            if (elem == null)
                return;

            List<List<CDMPunkt>> tempPointLists = BottomTerrainPointsDic.Values.ToList();
            if (currentDxPosition >= tempPointLists.Count)
                return;

            List<CDMPunkt> bottomTerrainForSupprots = tempPointLists[currentDxPosition];

            CDMKolekcjaPunktow bottomForSupoorts = new CDMKolekcjaPunktow() { listaPkt = bottomTerrainForSupprots };
            bottomForSupoorts = bottomForSupoorts.PolarL(offsetX).PolarD(-offsetY).OdwrocZnakWspY();

            elem.DodajPolilinie(bottomForSupoorts, Options.brushLineBottomTerrainForSupports, 1, 1);

            CAD?.AddPolyline_fromCDM(bottomForSupoorts, false, true, CADoptions.layerObst + "-L",
          CADoptions.ObsLineVeryThick, "Continuous");
        }
    }
}
