/*
 * Loads all input data for the bridge-variant generator and drives each generation step over every
 * bridge type. InitializeAllData fills the static support-geometry and cost dictionaries and
 * creates one IBridge per bridge type from CSV data. The later calls work type by type over each
 * bridge's CreatedSingleVariants: they prepare variants, place supports, drop variants with no
 * support positions, and compute distances and estimates. The lookup methods turn those variants
 * into numbered report entries, or find a stored variant again by its unique name and support
 * position.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.CostData.CSV;
using BridgeVarGen.Generator.Estimation;
using BridgeVarGen.Generator.Services;
using BridgeVarGen.Generator.SupportsData.CSV;
using LC_CDM;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using BridgeVarGen.Generator.BridgesData;

namespace BridgeVarGen.Generator.Models
{
    public class BridgesData
    {
        public Dictionary<BridgeType, IBridge> ImportedBridgesData { get; set; }

        /// <summary>
        /// These are static, so every instance reads the dictionaries stored by the latest
        /// ImportSupportsData or ImportCostData call.
        /// </summary>
        public static Dictionary<string, AbutmentGeometryData>? ImportedAbutmentGeometryData { get; set; }
        public static Dictionary<string, PillarGeometryData>? ImportedPillarGeometryData { get; set; }
        public static Dictionary<string, PillarConsumptionData>? ImportedPillarConsumptionData { get; set; }
        public static Dictionary<string, AbutmentConsumptionData>? ImportedAbutmentConsumptionData { get; set; }
        public static Dictionary<string, SuperstructureConsumptionData>? ImportedSuperstructureConsumptionData { get; set; }
        public static Dictionary<string, FrameSupportConsumptionData>? ImportedFrameSupportConsumptionData { get; set; }
        public static Dictionary<string, OtherConsumptionData>? ImportedOtherConsumptionData { get; set; }
        public static Dictionary<string, PriceData>? ImportedPriceData { get; set; }

        public BridgesData()
        {
            ImportedBridgesData = new Dictionary<BridgeType, IBridge>();
        }

        public void InitializeAllData()
        {
            // A second call on the same instance throws in ImportBridgesData, because
            // Dictionary.Add rejects a bridge type that is already present.
            ImportSupportsData();
            ImportBridgesData();
            ImportCostData();
        }

        private void ImportBridgesData()
        {
            // Each factory builds the bridge object, and AddBridge then makes it read its own CSV
            // data.
            AddBridge(BridgeType.RamMono, () => new Bridge_Z4_RamMono());
            AddBridge(BridgeType.BelPref, () => new Bridge_Z5_BelPref());
            AddBridge(BridgeType.RamZesp, () => new Bridge_Z6_RamZesp());
            AddBridge(BridgeType.BelZesp, () => new Bridge_Z6_BelZesp());
            AddBridge(BridgeType.BelKabl, () => new Bridge_Z7_BelKabl());
        }

        private void ImportSupportsData()
        {
            // The loader's dictionary is stored by reference in the static property, so all
            // instances share the same dictionary.
            var importer = new SupportsData.AbutmentGeometryLoader();
            Guard.NotNull(importer, "ERR_CRITICAL", "Błąd wczytywania geometrii przyczółków");
            ImportedAbutmentGeometryData = importer.ImportedAbutmentGeometryData;
            var importer2 = new SupportsData.PillarGeometryLoader();
            Guard.NotNull(importer2, "ERR_CRITICAL", "Błąd wczytywania geometrii filarów");
            ImportedPillarGeometryData = importer2.ImportedPillarGeometryData;
        }

        private void ImportCostData()
        {
            var importer = new CostData.PillarConsumptionLoader();
            Guard.NotNull(importer, "ERR_CRITICAL", "Błąd wczytywania wskaźników filarów");
            ImportedPillarConsumptionData = importer.ImportedPillarConsumptionData;

            var importer2 = new CostData.AbutmentConsumptionLoader();
            Guard.NotNull(importer2, "ERR_CRITICAL", "Błąd wczytywania wskaźników przyczółków");
            ImportedAbutmentConsumptionData = importer2.ImportedAbutmentConsumptionData;

            var importer3 = new CostData.SuperstructureConsumptionLoader();
            Guard.NotNull(importer3, "ERR_CRITICAL", "Błąd wczytywania wskaźników ustroju nośnego");
            ImportedSuperstructureConsumptionData = importer3.ImportedSuperstructureConsumptionData;

            var importer4 = new CostData.FrameSupportConsumptionLoader();
            Guard.NotNull(importer4, "ERR_CRITICAL", "Błąd wczytywania wskaźników podpory ramowej");
            ImportedFrameSupportConsumptionData = importer4.ImportedFrameSupportConsumptionData;

            var importer5 = new CostData.OtherConsumptionLoader();
            Guard.NotNull(importer5, "ERR_CRITICAL", "Błąd wczytywania wskaźników elementów niesklasyfikowanych");
            ImportedOtherConsumptionData = importer5.ImportedOtherConsumptionData;

            var importer6 = new CostData.PriceLoader();
            Guard.NotNull(importer6, "ERR_CRITICAL", "Błąd wczytywania cen");
            ImportedPriceData = importer6.ImportedPriceData;
        }

        /// <summary>
        /// Generic over the concrete bridge class, so each factory returns its own type. The bridge
        /// reads its CSV data before it is stored under its type key, and Dictionary.Add throws if
        /// that key is already present.
        /// </summary>
        private void AddBridge<T>(BridgeType type, Func<T> factory) where T : IBridge
        {
            var bridge = factory();
            bridge.ReadDataFromCSV();
            Guard.NotNull(bridge, "ERR_CRITICAL", $"Nie udało się utworzyć obiektu {type}");
            ImportedBridgesData.Add(type, bridge);
        }

        /// <summary>
        /// Counts the created variants across all bridge types, treating a bridge with no variant
        /// dictionary as zero. For example, 3 RamMono and 4 BelPref variants give 7.
        /// </summary>
        public int GiveTotalNumberOfGeneratedBridges()
        {
            if (ImportedBridgesData is null)
                return 0;

            int counter = 0;
            foreach (IBridge bridge in ImportedBridgesData.Values)
            {
                if (bridge.CreatedSingleVariants is not null)
                    counter += bridge.CreatedSingleVariants.Count;
            }
            return counter;
        }

        /// <summary>
        /// Empties every bridge's variants but keeps the imported bridges, so generation can run
        /// again with new inputs. Unlike the other loops, this one expects each
        /// CreatedSingleVariants to be non-null.
        /// </summary>
        public void ClearCreatedDataWhileInputParametersHasChanged()
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            foreach (IBridge bridge in ImportedBridgesData.Values)
            {
                bridge.CreatedSingleVariants.Clear();
            }
        }

        /// <summary>
        /// Each bridge builds its own variants from the total outer distance of the obstacles.
        /// Which variants come out is decided inside IBridge.
        /// </summary>
        public void PrepareBridgesSingleVariants(double totalObstaclesOuterDistans)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            foreach (IBridge b in ImportedBridgesData.Values)
            {
                b.PrepareBridgeSingleVariants(totalObstaclesOuterDistans);
            }
        }

        /// <summary>
        /// Passes the same initial km, width and angle to every created variant of every type.
        /// </summary>
        public void SetInitialAbsoluteSupportsDataForCreatedVariants(double initialKm, double bridgeWidth, double bridgeAngleDeg)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            foreach (IBridge b in ImportedBridgesData.Values)
            {
                if (b.CreatedSingleVariants is null || b.CreatedSingleVariants.Count == 0)
                    continue;

                foreach (var bridgeSingle in b.CreatedSingleVariants.Values)
                {
                    bridgeSingle.SetInitialAbsoluteSupportsData(initialKm, bridgeWidth, bridgeAngleDeg);
                }
            }
        }

        /// <summary>
        /// Progress starts at 25 and rises by 5 after each bridge type that has variants. Types
        /// with no variants are skipped without a report, so five types with variants report 25,
        /// 30, 35, 40 and 45. Cancellation is checked after each variant, so a cancel stops between
        /// variants and leaves the earlier ones with their support positions already filled.
        /// </summary>
        public void CreatePossibleSupportsPositionsInPlane(double maxDx, CDMKolekcjaPunktow Obstacles_pc_Upper, CDMKolekcjaPunktow Obstacles_pc_Down, double MaxObstaclesRightBorderKM, List<CDMPunkt> ObstaclesBottomTerrainPointsForSupports, GenDTO genDTO, bool isRiverAsObstacle, IProgress<int> progress, ref CancellationToken token)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            int initprogress = 25;
            foreach (IBridge b in ImportedBridgesData.Values)
            {
                if (b.CreatedSingleVariants is null || b.CreatedSingleVariants.Count == 0)
                    continue;

                foreach (var bridgeSingle in b.CreatedSingleVariants.Values)
                {
                    // The total superstructure height is read first because the support positions
                    // are computed with it. The score list is filled only after those positions
                    // exist.
                    double totalSuperHeight = bridgeSingle.GiveTotalSuperstructureHeight();
                    bridgeSingle.CreatePossibleSupportsPositionsInPlane(maxDx, Obstacles_pc_Upper, Obstacles_pc_Down, MaxObstaclesRightBorderKM, ObstaclesBottomTerrainPointsForSupports, genDTO, isRiverAsObstacle, totalSuperHeight);
                    bridgeSingle.FillSupportsPositionsScoreList();

                    token.ThrowIfCancellationRequested();
                }

                if (progress is not null)
                    progress.Report(initprogress);

                initprogress += 5;
            }
        }

        public void RemoveCreatedSingleVariantsIfHaveNoPossibleSupportPositions()
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            foreach (IBridge b in ImportedBridgesData.Values)
            {
                if (b.CreatedSingleVariants is null || b.CreatedSingleVariants.Count == 0)
                    continue;

                // The keys and values are copied to lists first, because removing from a
                // dictionary while enumerating it throws. Dictionary's Keys and Values enumerate
                // in the same order, so oldKeys[i] is the key of oldValues[i].
                List<IBridgeData> oldValues = b.CreatedSingleVariants.Values.ToList();
                List<string> oldKeys = b.CreatedSingleVariants.Keys.ToList();
                for (int i = oldValues.Count - 1; i > -1; i--)
                {
                    if (!oldValues[i].BridgeHasAnySupportPositionVariants())
                    {
                        b.CreatedSingleVariants.Remove(oldKeys[i]);
                    }
                }
            }
        }
        public void CalculateDistances_UN_Obs_forAllPositions(List<CDMPunkt> ObstaclesPoints, CDMKolekcjaPunktow RoadLinePoints)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0 || RoadLinePoints is null)
                return;

            // The road slope is computed once and shared by all variants of all types. A null
            // road-line collection skips the whole step.
            double averageLineIncl = CalculateRoadLineInclination(RoadLinePoints.listaPkt);

            foreach (IBridge b in ImportedBridgesData.Values)
            {
                if (b.CreatedSingleVariants is null || b.CreatedSingleVariants.Count == 0)
                    continue;

                foreach (var v in b.CreatedSingleVariants.Values)
                {
                    v.CalculateDist_UN_Obs_InPositions(ObstaclesPoints, RoadLinePoints, averageLineIncl);
                }
            }
        }

        /// <summary>
        /// Turns the created variants of one type whose span count is in nrOfSpans into numbered
        /// report entries. Lp_start is advanced for each entry, so consecutive calls for several
        /// types number continuously: starting at 1 with three matches gives Lp 1, 2 and 3 and
        /// leaves Lp_start at 4. The method returns null when there is nothing to search, but an
        /// empty list when variants exist and none of them match.
        /// </summary>
        public IEnumerable<BridgeSingleVariant>? GiveListOfBridgeVariantsFromBridgeType(BridgeType type, List<int> nrOfSpans, ref int Lp_start)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return null; //MOŻE ZWRÓCIĆ NULL!!!

            if (!ImportedBridgesData.ContainsKey(type))
                return null;

            if (nrOfSpans is null || nrOfSpans.Count == 0)
                return null;

            IBridge bMono = ImportedBridgesData[type];

            if (bMono.CreatedSingleVariants is null || bMono.CreatedSingleVariants.Count == 0)
                return null;

            List<BridgeSingleVariant> resultList = new List<BridgeSingleVariant>();
            foreach (var b in bMono.CreatedSingleVariants.Values)
            {
                if (nrOfSpans.Contains(b.SpansNr))
                {
                    // Here the entry's cost is the average over all support positions.
                    // FillMissingDataForChosenBridges later replaces it with the cost of one
                    // position.
                    int totalValuePLN = (int)b.GiveAverageTotalCostPLNFromAllPositions();
                    BridgeSingleVariant varToAdd = new BridgeSingleVariant(Lp_start, b, type, totalValuePLN);
                    resultList.Add(varToAdd);
                    Lp_start += 1;
                }
            }

            return resultList;
        }

        /// <summary>
        /// Finds the stored variant whose unique name matches bridgeToCheck. It returns that
        /// variant only if its first support has a position keyed supPositionToCheck, and then sets
        /// curPositionID to that key's index. The search ends at the first name match, and
        /// curPositionID is left unchanged whenever null is returned.
        /// </summary>
        public IBridgeData? GiveBridgeDataIfStillExistsInVariantsWithPosition(IBridgeData bridgeToCheck, string supPositionToCheck, ref int curPositionID)
        {
            if (bridgeToCheck is null)
                return null;

            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return null;

            if (!ImportedBridgesData.ContainsKey(bridgeToCheck.Type))
                return null;

            IBridge bMono = ImportedBridgesData[bridgeToCheck.Type];

            if (bMono.CreatedSingleVariants is null || bMono.CreatedSingleVariants.Count == 0)
                return null;

            string bridgeDataToCheck = bridgeToCheck.GiveUniqueName();
            foreach (var b in bMono.CreatedSingleVariants.Values)
            {
                string bridgeDataUniq = b.GiveUniqueName();
                if (bridgeDataToCheck == bridgeDataUniq)
                {
                    // Position keys come from the first support only. The index found here is the
                    // same one used for Estimates and Dist_UN_Obs_InPositions.
                    List<string> supPositions = b.BridgeSupports[0].SupportPositions.Keys.ToList();
                    if (supPositions.Any(a => a == supPositionToCheck))
                    {
                        curPositionID = supPositions.FindIndex(a => a == supPositionToCheck);
                        return b;
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the average slope from the first road point to the last: (0,0) to (100,2) gives
        /// 0.02. Fewer than two points, or an X difference that rounds to 0.00 (a vertical line),
        /// give 0, which is the same value as a level road.
        /// </summary>
        public double CalculateRoadLineInclination(List<CDMPunkt> RoadPoints)
        {
            if (RoadPoints is null || RoadPoints.Count < 2)
                return 0;

            CDMPunkt startRoad = RoadPoints[0];
            CDMPunkt endRoad = RoadPoints.Last();

            if (Math.Round((endRoad.X - startRoad.X), 2) == 0)//prosta pionowa
                return 0;

            double roadAverage = (endRoad.Y - startRoad.Y) / (endRoad.X - startRoad.X);
            return roadAverage;
        }

        /// <summary>
        /// Builds one estimate per support position for every variant. Superstructure and equipment
        /// are estimated once per variant, and their elements and costs are added into each
        /// position's estimate. Only the supports are estimated again for each position.
        /// </summary>
        public void CalculateEstimationsAndCostsForAllVariants(GenDTO genDTO)
        {
            if (ImportedBridgesData is null || ImportedBridgesData.Count == 0)
                return;

            double bridgeTotalWidth = genDTO.InitialData_TotalWidth;

            foreach (IBridge b in ImportedBridgesData.Values)
            {
                if (b.CreatedSingleVariants is null || b.CreatedSingleVariants.Count == 0)
                    continue;

                foreach (var bridgeSingle in b.CreatedSingleVariants.Values)
                {
                    bridgeSingle.Estimates = new List<BridgeEstimate>();//tu są wszystkie
                    BridgeEstimate tempEstSuperstructure = new BridgeEstimate();
                    BridgeEstimate tempEstEquipment = new BridgeEstimate();

                    double totalBeamVol = bridgeSingle.GiveTotalBeamsVolume(bridgeTotalWidth);
                    double totalSlabVol = bridgeSingle.GiveTotalSlabVolume(bridgeTotalWidth);
                    int totalNrBearings = bridgeSingle.GiveTotalNrOfBearingsForTheBridge(bridgeTotalWidth);

                    HelpMet.TryConvertToEnum<RoadClass>(Variables.currentRoadClass, out RoadClass roadClass);
                    EstimateEngine.CalculateSuperstructure(tempEstSuperstructure, bridgeSingle.Type, bridgeSingle.SpansNr, bridgeSingle.TotalAxisLenght,
                        roadClass, totalBeamVol, totalSlabVol);
                    EstimateEngine.CalculateEquipment(tempEstEquipment, genDTO.InitialData_BridgeSidewalksWidth, genDTO.InitialData_BridgeRoadWidth,
                        bridgeSingle.TotalBridgeLength, bridgeTotalWidth, genDTO.InitialData_NrOfBarriers,
                        genDTO.InitialData_NrOfHandBarriers, genDTO.InitialData_NrOfBalustrades, genDTO.InitialData_NrOfAcousticScreens,
                        totalNrBearings);

                    // Position i is taken by ElementAt(i) from every support, so all supports must
                    // hold the same number of positions, in the same order, as the first support,
                    // which sets the count. Estimates[i] therefore belongs to position i, as
                    // FillMissingDataForChosenBridges expects.
                    Support supportToCheck = bridgeSingle.BridgeSupports[0];
                    for (int i = 0; i < supportToCheck.SupportPositions.Count; i++)
                    {
                        BridgeEstimate tempEstimate = new BridgeEstimate();
                        foreach (Support bridgeSupport in bridgeSingle.BridgeSupports)
                        {
                            var item = bridgeSupport.SupportPositions.ElementAt(i);
                            var supportPosition = item.Value;
                            EstimateEngine.CalculateSupport(tempEstimate, supportPosition.GeomData,
                                bridgeSupport.Nr, genDTO.InitialData_FundType);
                        }
                        foreach (var elem in tempEstSuperstructure.Elements)
                        {
                            tempEstimate.Elements.Add(elem);
                        }
                        // For example, supports at one position costing 300000, a superstructure
                        // of 900000 and equipment of 150000 give a position total of 1350000.
                        tempEstimate.TotalCostPLN += tempEstSuperstructure.TotalCostPLN;

                        foreach (var elem in tempEstEquipment.Elements)
                        {
                            tempEstimate.Elements.Add(elem);
                        }
                        tempEstimate.TotalCostPLN += tempEstEquipment.TotalCostPLN;

                        bridgeSingle.Estimates.Add(tempEstimate);
                    }
                }
            }
        }
    }
}
