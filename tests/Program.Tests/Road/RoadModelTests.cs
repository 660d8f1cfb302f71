using System.Runtime.CompilerServices;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using LC_CDM;
using Xunit;

namespace Program.Tests.Road;

public class RoadModelTests
{
    // ObstacleRoad's field initialisers read Core's Options, whose static brushes need WPF (absent here),
    // so the road is made without them and given the parts its constructor builds; its methods then run as written.
    private static ObstacleRoad Road(ProgramMode mode, RoadType type)
    {
        // Uninitialised, every field is at its default, so each part CalculateResults reads has to
        // be set below.
        var road = (ObstacleRoad)RuntimeHelpers.GetUninitializedObject(typeof(ObstacleRoad));
        road.ProgramWorkingMode = mode;
        road.Results = new ObstacleResults();
        road.DistanceGaugeSuperstructure = 0.5;
        // skipLoadingCSV keeps the constructor from reading the road catalogue. Only
        // CurrentRoadData is used.
        road.RoadsData = new RoadsData(skipLoadingCSV: true) { RoadIsConsidered = true, RoadProfileLineDx_L = 4.0 };
        road.RoadsData.CurrentRoadData = new SingleRoadData
        {
            PBL = 1.0, OZL = 0.5, LPL = 2, SPL1 = 3.5, SPL2 = 3.5, OWL = 0.75, PDZ = 4.0, Sk2L = 0.5,
            OWP = 0.75, LPP = 2, SPP1 = 3.5, SPP2 = 3.5, OZP = 0.5, PBP = 1.25, Sk2P = 0.5,
        };
        road.RoadsData.RoadTypeee = type;
        road.SidewalkLeft = new Sidewalk(true, mode);
        road.SidewalkRight = new Sidewalk(false, mode);
        road.TrenchLeft = new Trench(true, mode);
        road.TrenchRight = new Trench(false, mode);
        return road;
    }

    [Fact]
    public void GeneratorRoad_ComputesItsResults()
    {
        var single = Road(ProgramMode.BridgeGenerator, RoadType.singleCarriageway);
        single.SidewalkLeft.IsConsidered = true;              // 0.5 + 0.3 + 3.0 wide
        single.TrenchLeft.IsConsidered = false;
        single.TrenchRight.TotalWidth = 4.6;                  // as its last drawing left it
        single.CalculateResults();

        Assert.Equal(1.0 + 4.0 + 3.8, single.Results.LeftAxisDistans, 6);
        Assert.Equal(8.0 - 4.0 + 1.25 + 4.6, single.Results.RightAxisDistans, 6);
        // Worked numbers: left 8.8 plus right 9.85 gives 18.65.
        Assert.Equal(18.65, single.Results.TotalWidth, 6);
        // The height is the 0.5 gauge-to-superstructure distance set in Road.
        Assert.Equal(0.5, single.Results.MaxHeightAboveAbsoluteAlt, 6);

        var dual = Road(ProgramMode.BridgeGenerator, RoadType.dualCarriageway);
        dual.TrenchLeft.IsConsidered = dual.TrenchRight.IsConsidered = false;
        dual.CalculateResults();

        // Each side's 8.25 is 3.5 + 3.5 + 0.75 + 0.5 (two lanes, OWL and OZL), with PBL added at
        // the outer edge.
        Assert.Equal(2.0 + 8.25 + 1.0, dual.Results.LeftAxisDistans, 6);
        Assert.Equal(2.0 + 8.25 + 1.25, dual.Results.RightAxisDistans, 6);
        Assert.Equal(2.25, dual.Results.RoadDividingStripWidth_Left, 6);
        Assert.Equal(2.25, dual.Results.RoadDividingStripWidth_Right, 6);
    }

    [Fact]
    public void BcRoad_LeavesTheGeneratorResultsAlone()
    {
        var road = Road(ProgramMode.BC_przeszkoda, RoadType.singleCarriageway);
        road.CalculateResults();
        // In BC mode the results keep their defaults.
        Assert.Equal(0, road.Results.TotalWidth);
    }

    [Fact]
    public void ClearancePoints_TakeTheTrenchesIntoAccount()
    {
        var road = Road(ProgramMode.BridgeGenerator, RoadType.singleCarriageway);
        road.TrenchLeft.TerrainBehindTrenchPoint = new CDMPunkt(-10, -6);   // above the gauge top (Y grows downward)
        road.TrenchLeft.TrenchBottomPoint = new CDMPunkt(-8, 1);
        road.TrenchRight.TerrainBehindTrenchPoint = new CDMPunkt(10, -2);   // below it
        road.TrenchRight.TrenchBottomPoint = new CDMPunkt(8, 1);
        road.TopObstaclePoints = new List<CDMPunkt> { new(-4, -5), new(4, -5) };

        road.FillTrenchTopPointsIfNeededForSupersctructureHeightAnalysis(0, 0);
        // The left terrain point is lifted by the 0.5 gauge distance to -6.5. The right one is
        // clamped to the gauge top at -5.
        Assert.Equal(new[] { (-10.0, -6.5), (-4.0, -5.0), (4.0, -5.0), (10.0, -5.0) }, road.TopObstaclePoints.Select(p => (p.X, p.Y)));

        road.FillListOfBottomPointsForSupportsHeightLocalization(100, 50);
        // All four points are shifted by (-100, -50). The order is left terrain, left bottom,
        // right bottom, right terrain.
        Assert.Equal(new[] { (-110.0, -56.0), (-108.0, -49.0), (-92.0, -49.0), (-90.0, -52.0) }, road.BottomObstaclePoints.Select(p => (p.X, p.Y)));
    }

    [Fact]
    public void CopyToOriginal_GivesTheOriginalItsOwnCopyOfTheEditedRoad()
    {
        var edited = new RoadsData(skipLoadingCSV: true) { RoadProfileLineDx_L = 3.5 };
        edited.CurrentRoadData = new SingleRoadData { KOD = "G 1x2", PBL = 1.25, LPL = 2, SPL1 = 3.5, SPL2 = 3.5 };
        edited.RoadsDictionary["G 1x2"] = edited.CurrentRoadData;
        var original = new RoadsData(skipLoadingCSV: true);

        edited.CopyToOriginal(original);
        // Changing the edited copy afterwards must not reach the original, because the copy is
        // deep.
        edited.CurrentRoadData.PBL = 2.0;

        Assert.Equal(3.5, original.RoadProfileLineDx_L);
        Assert.Equal(1.25, original.CurrentRoadData.PBL);
        // JZL is worked out on the copy: 3.5 + 3.5 = 7.
        Assert.Equal(7.0, original.CurrentRoadData.JZL, 6);
        Assert.NotSame(edited.RoadsDictionary["G 1x2"], original.RoadsDictionary["G 1x2"]);
    }

    [Fact]
    public void SavedLayerThicknesses_AreRestoredByGroupKeyAndPosition()
    {
        // Lower-group keys are KR_G1_A, matching the keys the saved data uses.
        static SingleLayersGroup Lower(string kr, params int[] thick)
        {
            var group = new SingleLayersGroup($"{kr}_G1_A", kr, "G1", "A");
            foreach (int t in thick) group.Layers.Add(new SingleLayerData(1, t));
            return group;
        }
        var upper = new SingleLayersGroup("P_kruszywo_KR1", "podatna", "P", "kruszywo", "KR1", "A", "");
        upper.Layers.Add(new SingleLayerData(1, 4));
        var saved = new LayersDataToSave(new() { [upper.Key] = upper }, new() { ["KR1_G1_A"] = Lower("KR1", 25, 15) });

        var reloaded = new RoadLayers
        {
            RLdataToSave = saved,
            UpperLayers = new() { [upper.Key] = new SingleLayersGroup(upper.Key, "podatna", "P", "kruszywo", "KR1", "A", "") { Layers = { new SingleLayerData(1, 5) } } },
            BottomLayers = new() { ["KR1_G1_A"] = Lower("KR1", 20, 10, 30), ["KR3_G1_A"] = Lower("KR3", 20) },
        };
        reloaded.AssingThicknessDataFromJsonToLayers();

        // The saved thickness 4 replaces the 5 that was reloaded.
        Assert.Equal(4, reloaded.UpperLayers[upper.Key].Layers[0].Thickness);
        // Thicknesses are matched by position: 25 and 15 go to the first two layers. The third
        // layer has no saved value and drops to 0.
        Assert.Equal(new[] { 25, 15, 0 }, reloaded.BottomLayers["KR1_G1_A"].Layers.Select(l => l.Thickness));
        // A group with no saved entry also drops to 0.
        Assert.Equal(0, reloaded.BottomLayers["KR3_G1_A"].Layers[0].Thickness);
    }
}
