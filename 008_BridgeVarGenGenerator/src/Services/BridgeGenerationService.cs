/*
 * Runs the bridge-variant generation pipeline for one set of obstacles. GenerateVariants stores
 * its inputs in private state, then calls the steps in a fixed order, reporting progress from 0 to
 * 65 and checking cancellation between steps. The steps turn each obstacle into route-km points:
 * outline points on the upper edge (y = +half width) and the lower edge (y = −half width), bottom
 * terrain points and top points. BridgesData receives these points, the right-most obstacle border
 * and the GenDTO settings, and builds the variants and their support positions, distances,
 * estimates and costs. Each step reads what earlier steps wrote, so the call order must stay as it
 * is.
 */
using BridgeVarGen.Core;
using CoreValidation = BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.Models;
using LC_CDM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BridgeVarGen.Generator.Services;
using BridgesData = BridgeVarGen.Generator.Models.BridgesData;

public class BridgeGenerationService : IBridgeGenerationService
{
    /// <summary>
    /// Obstacle and zone points on the edge at y = +half total width. CreateObstacles_pc_LR
    /// rebuilds them and sorts them by X (route km).
    /// </summary>
    public CDMKolekcjaPunktow Obstacles_pc_Upper { get; set; }
    /// <summary>
    /// The same points for the opposite edge at y = −half total width.
    /// </summary>
    public CDMKolekcjaPunktow Obstacles_pc_Down { get; set; }
    /// <summary>
    /// Bottom points of every obstacle as (route km, absolute altitude), in RouteKm order, for the
    /// support search.
    /// </summary>
    public List<CDMPunkt> ObstaclesBottomTerrainPointsForSupports { get; set; }
    /// <summary>
    /// Top points of every obstacle, converted the same way as the bottom points.
    /// </summary>
    public List<CDMPunkt> ObstaclesTopPointsForHeightAnalysis { get; set; }

    private BridgesData BridgesDataa { get; set; }
    private List<IObstacle> ObstaclesList { get; set; }
    private GenDTO genDTO { get; set; }
    /// <summary>
    /// Right-most obstacle border in route km. It starts at MinValue so that the first obstacle's
    /// right border always replaces it.
    /// </summary>
    private double MaxObstaclesRightBorderKM = double.MinValue;

    public BridgeGenerationService()
    {
    }

    // ──────────────────────────────────────────
    // Główna metoda generowania wariantów
    // ──────────────────────────────────────────
    public void GenerateVariants(BridgesData bridgesData,
                                 List<IObstacle> obstacles,
                                 GenDTO genDTO,
                                 IProgress<int> progress,
                                 CancellationToken token)
    {
        // Each step reads these fields rather than taking parameters, so the service holds the
        // state of the most recent call.
        BridgesDataa = bridgesData;
        ObstaclesList = obstacles;
        this.genDTO = genDTO;

        progress?.Report(0);
        // Cancellation is checked only between steps. Only the support search receives the token
        // itself.
        token.ThrowIfCancellationRequested();

        PrepareBridgesSingleVariants();          // 10%
        progress?.Report(10);
        token.ThrowIfCancellationRequested();

        CreateObstacles_pc_LR();                 // 15%
        progress?.Report(15);
        token.ThrowIfCancellationRequested();

        CreateBottomTerrainPointsUnderObstaclesForSupports(); // 20%
        progress?.Report(20);
        token.ThrowIfCancellationRequested();

        // No progress report or cancellation check follows this step. It runs immediately before
        // the support search.
        CreateTopObsctaclesPointsForHeightAnalysisInRealKMandAlt();
        // The token is passed by ref, and the step reports its own progress up to about 60.
        CreatePossibleSupportsPositionsInPlane(progress, ref token); // ~60%

        progress?.Report(60);
        token.ThrowIfCancellationRequested();

        CalculateDistances_UN_Obs_forAllPositionsInAllBridges(); // 65%
        progress?.Report(65);
        token.ThrowIfCancellationRequested();

        CalculateEstimationsAndCostsForAllVariants();
    }

    private void PrepareBridgesSingleVariants()
    {
        // Stores the road class in Variables.currentRoadClass before the variants are prepared.
        Variables.currentRoadClass = genDTO.InitialData_CurrentRoadClass;

        double obstaclesLeftBorder = double.MaxValue;
        MaxObstaclesRightBorderKM = double.MinValue;

        foreach (var o in ObstaclesList)
        {
            if (o.Results == null) continue;
            // The left and right axis distances become offsets along the route axis for the
            // obstacle's angle, with the bool choosing the side. The offsets are then added to
            // RouteKm.
            var dx = HelpMet.Give_dx_forObstacleBorderLineAlongRouteAxis(o.Results.LeftAxisDistans, o.ObstacleAngle, true);
            var realKM_L = o.RouteKm + dx;
            dx = HelpMet.Give_dx_forObstacleBorderLineAlongRouteAxis(o.Results.RightAxisDistans, o.ObstacleAngle, false);
            var realKM_R = o.RouteKm + dx;

            // Keeps the smallest left border and the largest right border. For example, borders
            // 100.2–112.6 and 130.0–141.37 give a span of Math.Round(41.17, 1) = 41.2.
            if (realKM_L < obstaclesLeftBorder) obstaclesLeftBorder = realKM_L;
            if (realKM_R > MaxObstaclesRightBorderKM) MaxObstaclesRightBorderKM = realKM_R;
        }

        double maxObsDist = Math.Round(MaxObstaclesRightBorderKM - obstaclesLeftBorder, 1);
        // The null-conditional calls do nothing when no BridgesData was supplied.
        BridgesDataa?.PrepareBridgesSingleVariants(maxObsDist);
        BridgesDataa?.SetInitialAbsoluteSupportsDataForCreatedVariants(genDTO.Levels_P1_minKM,
                                                                        genDTO.InitialData_TotalWidth,
                                                                        genDTO.InitialData_Angle);
    }

    private void CreateBottomTerrainPointsUnderObstaclesForSupports()
    {
        // The list is created or cleared here but is replaced by a new list at the end. Outside
        // holders of the old list therefore see it emptied, not refilled.
        if (ObstaclesBottomTerrainPointsForSupports == null)
            ObstaclesBottomTerrainPointsForSupports = new();
        else
            ObstaclesBottomTerrainPointsForSupports.Clear();

        var tmpPkt = new List<CDMPunkt>();
        // Obstacles are taken in RouteKm order, and X is an offset from RouteKm. Y is a depth
        // below AbsoluteAltitude. For example, point (−3, 5) on an obstacle at km 120 with
        // altitude 210 gives (117, 205).
        foreach (var o in ObstaclesList.OrderBy(a => a.RouteKm).ToList())
        {
            if (o.BottomObstaclePoints != null)
            {
                foreach (var pkt in o.BottomObstaclePoints)
                {
                    double sumKM = pkt.X + o.RouteKm;
                    double vert = o.AbsoluteAltitude - pkt.Y;
                    tmpPkt.Add(new CDMPunkt(sumKM, vert));
                }
            }
        }

        ObstaclesBottomTerrainPointsForSupports = tmpPkt;
        // Across all obstacles together, at least two bottom points are required.
        CoreValidation.Guard.IsFalse(ObstaclesBottomTerrainPointsForSupports.Count < 2, "ERR_INVALID_VALUE", "Błąd wyznaczania punktów terenu.");
    }

    private void CreateTopObsctaclesPointsForHeightAnalysisInRealKMandAlt()
    {
        if (ObstaclesTopPointsForHeightAnalysis == null)
            ObstaclesTopPointsForHeightAnalysis = new();
        else
            ObstaclesTopPointsForHeightAnalysis.Clear();

        var tmpPkt = new List<CDMPunkt>();
        // Same conversion and ordering as the bottom points, applied to TopObstaclePoints.
        foreach (var o in ObstaclesList.OrderBy(a => a.RouteKm).ToList())
        {
            if (o.TopObstaclePoints != null)
            {
                foreach (var pkt in o.TopObstaclePoints)
                {
                    double sumKM = pkt.X + o.RouteKm;
                    double vert = o.AbsoluteAltitude - pkt.Y;
                    tmpPkt.Add(new CDMPunkt(sumKM, vert));
                }
            }
        }

        ObstaclesTopPointsForHeightAnalysis = tmpPkt;
        CoreValidation.Guard.IsFalse(ObstaclesTopPointsForHeightAnalysis.Count < 2, "ERR_INVALID_VALUE", "Błąd wyznaczania punktów górnych przeszkód (na potrzeby obliczania dystansu do spodu UN).");
    }

    private void CreateObstacles_pc_LR()
    {
        if (Obstacles_pc_Upper == null) Obstacles_pc_Upper = new CDMKolekcjaPunktow();
        else Obstacles_pc_Upper.listaPkt.Clear();

        if (Obstacles_pc_Down == null) Obstacles_pc_Down = new CDMKolekcjaPunktow();
        else Obstacles_pc_Down.listaPkt.Clear();

        // Each edge's y is half the total width. For example, width 12 gives yL = 6 and yR = −6.
        double bridgeTotalWidth = genDTO.InitialData_TotalWidth;
        double yL = bridgeTotalWidth / 2;
        double yR = -yL;

        foreach (var o in ObstaclesList)
        {
            if (o.Results == null) continue;

            double realKM = o.RouteKm;
            // Each start offset comes from LeftAxisDistans for its edge. The end offset adds
            // TotalWidth / sin(angle in degrees), which is the obstacle width measured along the
            // route. For example, width 10 adds 10 at 90° and 20 at 30°.
            double obs_dxL = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.LeftAxisDistans, o.ObstacleAngle, pointUpper: true, pointLeft: true);
            double obs_dxLTr = obs_dxL + o.Results.TotalWidth / Math.Sin((o.ObstacleAngle * Math.PI) / 180);
            double obs_dxR = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.LeftAxisDistans, o.ObstacleAngle, pointUpper: false, pointLeft: true);
            double obs_dxRTr = obs_dxR + o.Results.TotalWidth / Math.Sin((o.ObstacleAngle * Math.PI) / 180);

            // A road with a dividing strip on both sides (each still above zero after rounding to
            // 2 decimals) gets four points per edge. The P/K marks alternate, so the strip lies
            // between a K and the next P.
            if (o.ObstacleType == ObstacleType.Road && Math.Round(o.Results.RoadDividingStripWidth_Left, 2) > 0
                                                    && Math.Round(o.Results.RoadDividingStripWidth_Right, 2) > 0)
            {
                double obs_dxdsL = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.RoadDividingStripWidth_Left, o.ObstacleAngle, pointUpper: true, pointLeft: true);
                double obs_dxdsR = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.RoadDividingStripWidth_Right, o.ObstacleAngle, pointUpper: true, pointLeft: false);
                double obs_dxdsLTr = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.RoadDividingStripWidth_Left, o.ObstacleAngle, pointUpper: false, pointLeft: true);
                double obs_dxdsRTr = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, o.Results.RoadDividingStripWidth_Right, o.ObstacleAngle, pointUpper: false, pointLeft: false);

                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxL, y: yL, z: 0, name: $"prz{o.Nr}_grL"));
                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxdsL, y: yL, z: 0, name: $"prz{o.Nr}_pdL"));
                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxdsR, y: yL, z: 0, name: $"prz{o.Nr}_pdP"));
                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxLTr, y: yL, z: 0, name: $"prz{o.Nr}_grP"));

                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxR, y: yR, z: 0, name: $"prz{o.Nr}_grL"));
                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxdsLTr, y: yR, z: 0, name: $"prz{o.Nr}_pdL"));
                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxdsRTr, y: yR, z: 0, name: $"prz{o.Nr}_pdP"));
                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxRTr, y: yR, z: 0, name: $"prz{o.Nr}_grP"));
            }
            else
            {
                // Any other obstacle gives one P–K pair per edge, covering its full width.
                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxL, y: yL, z: 0, name: $"prz{o.Nr}_grL"));
                Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxLTr, y: yL, z: 0, name: $"prz{o.Nr}_grP"));
                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "P", x: realKM + obs_dxR, y: yR, z: 0, name: $"prz{o.Nr}_grL"));
                Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "K", x: realKM + obs_dxRTr, y: yR, z: 0, name: $"prz{o.Nr}_grP"));
            }
        }

        // Sorting makes index 0 and Last the outermost obstacle points on each edge.
        Obstacles_pc_Upper.listaPkt = Obstacles_pc_Upper.listaPkt.OrderBy(p => p.X).ToList();
        Obstacles_pc_Down.listaPkt = Obstacles_pc_Down.listaPkt.OrderBy(p => p.X).ToList();

        // CDM.Symetria combines the first points of both edges, and the result's X must exceed
        // Levels_P1_minKM + deltaMin. For example, minKM 100 needs X > 101. The end point is
        // checked the same way against Levels_P1_maxKM − 1.
        var const_pUp1 = CDM.Symetria(pc: Obstacles_pc_Down.listaPkt[0], pcL: Obstacles_pc_Upper.listaPkt[0]);

        double deltaMin = 1;
        CoreValidation.Guard.IsTrue(genDTO.Levels_P1_minKM + deltaMin < const_pUp1.X, "ERR_INVALID_VALUE", "Brak miejsca dla pierwszej podpory (początek strefy znajduje się zbyt blisko przeszkody lub wchodzi w jej obszar).");

        var const_pDown1 = CDM.Symetria(pc: Obstacles_pc_Down.listaPkt.Last(), pcL: Obstacles_pc_Upper.listaPkt.Last());
        CoreValidation.Guard.IsTrue(genDTO.Levels_P1_maxKM - deltaMin > const_pDown1.X, "ERR_INVALID_VALUE", "Brak miejsca dla ostatniej podpory (koniec strefy znajduje się zbyt blisko poprzedzającej przeszkody lub wchodzi w jej obszar).");

        // Lewa strona
        double dxMin = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, 0, genDTO.InitialData_Angle, pointUpper: true, pointLeft: true);
        // The zone start is shifted by the skew offset at axis distance 0 for the bridge angle. It
        // must not pass the first obstacle point, and it enters the edge as K named podp1_min.
        double obs_xMin = genDTO.Levels_P1_minKM + dxMin;
        CoreValidation.Guard.IsFalse(obs_xMin > Obstacles_pc_Upper.listaPkt[0].X, "ERR_INVALID_VALUE", "Brak miejsca dla pierwszej podpory (decyduje lewa strona ustroju).");
        Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "K", x: obs_xMin, y: yL, z: 0, name: "podp1_min"));

        // Prawa strona
        double dxDnMin = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, 0, genDTO.InitialData_Angle, pointUpper: false, pointLeft: true);
        double obs_xDnMin = genDTO.Levels_P1_minKM + dxDnMin;
        CoreValidation.Guard.IsFalse(obs_xDnMin > Obstacles_pc_Down.listaPkt[0].X, "ERR_INVALID_VALUE", "Brak miejsca dla pierwszej podpory (decyduje prawa strona ustroju).");
        Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "K", x: obs_xDnMin, y: yR, z: 0, name: "podp1_min"));

        double dxMax = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, 0, genDTO.InitialData_Angle, pointUpper: true, pointLeft: true);
        double obs_xMax = genDTO.Levels_P1_maxKM + dxMax;
        CoreValidation.Guard.IsFalse(obs_xMax < Obstacles_pc_Upper.listaPkt.Last().X, "ERR_INVALID_VALUE", "Brak miejsca dla ostatniej podpory (decyduje lewa strona ustroju).");
        // The zone end enters as P named koniec and must not lie before the last obstacle point.
        Obstacles_pc_Upper.Add(new CDMPunkt(typeP_K: "P", x: obs_xMax, y: yL, z: 0, name: "koniec"));

        double dxDnMax = HelpMet.Give_dx_forObstacleBorderLineSinglePoint(bridgeTotalWidth, 0, genDTO.InitialData_Angle, pointUpper: false, pointLeft: true);
        double obs_xDnMax = genDTO.Levels_P1_maxKM + dxDnMax;
        CoreValidation.Guard.IsFalse(obs_xDnMax < Obstacles_pc_Down.listaPkt.Last().X, "ERR_INVALID_VALUE", "Brak miejsca dla ostatniej podpory (decyduje prawa strona ustroju).");
        Obstacles_pc_Down.Add(new CDMPunkt(typeP_K: "P", x: obs_xDnMax, y: yR, z: 0, name: "koniec"));

        // Re-sorting puts podp1_min first and koniec last on each edge.
        Obstacles_pc_Upper.listaPkt = Obstacles_pc_Upper.listaPkt.OrderBy(p => p.X).ToList();
        Obstacles_pc_Down.listaPkt = Obstacles_pc_Down.listaPkt.OrderBy(p => p.X).ToList();
    }

    private void CreatePossibleSupportsPositionsInPlane(IProgress<int> progress, ref CancellationToken token)
    {
        // If either edge has fewer than two points, the step ends without searching and without
        // reporting an error.
        if (Obstacles_pc_Upper == null || Obstacles_pc_Upper.Count < 2) return;
        if (Obstacles_pc_Down == null || Obstacles_pc_Down.Count < 2) return;

        CoreValidation.Guard.NotNull(Obstacles_pc_Upper, "ERR_INVALID_STATE", "Brak zdefiniowanej listy punktów górnych (strona lewa) przeszkód.");
        CoreValidation.Guard.IsTrue(Obstacles_pc_Upper.Count > 1, "ERR_INVALID_COLLECTION", "Brak zdefiniowanej listy punktów górnych (strona lewa) przeszkód.");
        CoreValidation.Guard.NotNull(Obstacles_pc_Down, "ERR_INVALID_STATE", "Brak zdefiniowanej listy punktów dolnych (strona prawa) przeszkód.");
        CoreValidation.Guard.IsTrue(Obstacles_pc_Down.Count > 1, "ERR_INVALID_COLLECTION", "Brak zdefiniowanej listy punktów dolnych (strona prawa) przeszkód.");

        string checkTerText = null;
        // The check fills checkTerText with the reason, which is then appended to the message.
        CoreValidation.Guard.IsTrue(CheckIfDesignedTerrainsLevelsAreOk(ref checkTerText), "ERR_INVALID_VALUE", "Nieodpowiedni poziom terenu projektowanego (" + checkTerText + ")");

        double distOfFirstSupportSgmt = GiveDistOfFirstSupportSegment();
        // When any obstacle is a river, this flag is passed on to the support search (isRiverAsObstacle).
        bool wagaTylkoSegZPodporamiCałeKM = ObstaclesList.Any(a => a.ObstacleType == ObstacleType.River);

        BridgesDataa?.CreatePossibleSupportsPositionsInPlane(
                distOfFirstSupportSgmt,
                Obstacles_pc_Upper,
                Obstacles_pc_Down,
                MaxObstaclesRightBorderKM,
                ObstaclesBottomTerrainPointsForSupports,
                genDTO, wagaTylkoSegZPodporamiCałeKM,
                progress, ref token);

        // Variants left with no possible support position are removed after the search.
        BridgesDataa?.RemoveCreatedSingleVariantsIfHaveNoPossibleSupportPositions();
    }

    /// <summary>
    /// Takes the distance between the first two sorted points on each edge, which is zone start to
    /// first obstacle, and returns the smaller one. For example, 101.5→110.0 (8.5) and 102.0→109.0
    /// (7.0) give 7.0.
    /// </summary>
    private double GiveDistOfFirstSupportSegment()
    {
        var segL = Obstacles_pc_Upper.listaPkt[1].X - Obstacles_pc_Upper.listaPkt[0].X;
        var segP = Obstacles_pc_Down.listaPkt[1].X - Obstacles_pc_Down.listaPkt[0].X;
        return Math.Min(segL, segP);
    }

    private void CalculateDistances_UN_Obs_forAllPositionsInAllBridges()
    {
        if (ObstaclesList == null || ObstaclesList.Count == 0) return;
        // Builds a fresh list of top points with the same conversion, rather than reusing
        // ObstaclesTopPointsForHeightAnalysis.
        var pkt = GiveTopObstaclesPointsInRealKMandAlt();
        BridgesDataa?.CalculateDistances_UN_Obs_forAllPositions(pkt, genDTO.Levels_RoadPointsCol);
    }

    private List<CDMPunkt> GiveTopObstaclesPointsInRealKMandAlt()
    {
        var ret = new List<CDMPunkt>();
        foreach (var o in ObstaclesList.OrderBy(a => a.RouteKm).ToList())
        {
            if (o.TopObstaclePoints != null)
            {
                foreach (var pkt in o.TopObstaclePoints)
                {
                    double sumKM = pkt.X + o.RouteKm;
                    double vert = o.AbsoluteAltitude - pkt.Y;
                    ret.Add(new CDMPunkt(sumKM, vert));
                }
            }
        }
        return ret;
    }

    private bool CheckIfDesignedTerrainsLevelsAreOk(ref string text)
    {
        // Without settings the check fails, and text stays null.
        if (genDTO == null) return false;

        // Only the designedTerrain mode is checked; other modes pass.
        if (genDTO.Levels_TerrainDefForOuterSup == OuterSupportsTerrainDefinition.designedTerrain)
        {
            // Max and Min throw when the road or terrain point list is empty. Either designed
            // level above the highest road point fails the check.
            var drogaWysMax = genDTO.Levels_RoadPointsCol.listaPkt.Max(p => p.Y);
            if (genDTO.Levels_DesignedTerrainLevel_left > drogaWysMax || genDTO.Levels_DesignedTerrainLevel_right > drogaWysMax)
            {
                text = "powyżej najwyższego punktu niwelety drogi";
                return false;
            }

            double wysMin = genDTO.Levels_TerrainPoints.Min(p => p.Y);
            // Designed levels may lie up to 10 m below the lowest terrain point. For example, with
            // a terrain minimum of 195, a level of 184 fails and 185 passes.
            double wspRozpZSciana = 10;
            if (genDTO.Levels_DesignedTerrainLevel_left < wysMin - wspRozpZSciana
                || genDTO.Levels_DesignedTerrainLevel_right < wysMin - wspRozpZSciana)
            {
                text = $"poniżej najniższego punktu terenu pomniejszonego o {wspRozpZSciana} m";
                return false;
            }
        }
        return true;
    }

    private void CalculateEstimationsAndCostsForAllVariants()
    {
        // This is the final step; it relies on support positions and distances computed earlier.
        BridgesDataa?.CalculateEstimationsAndCostsForAllVariants(genDTO);
    }
}
