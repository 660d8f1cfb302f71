using System.Runtime.CompilerServices;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Canyon.Models;
using BridgeVarGen.Obstacles.River.Models;
using BridgeVarGen.Obstacles.Railway.Models;
using Xunit;

namespace Program.Tests.Obstacles;

/// <summary>
/// The results each obstacle hands to the generator (axis distances, total width, height).
/// River, Canyon and Railway read the WPF drawing Options in their field initialisers, which cannot
/// run here, so those models are made without their constructors and given the values the
/// constructors set; CalculateResults itself is their own code.
/// </summary>
public class ObstacleResultsTests
{
    private static T Bare<T>(ProgramMode mode) where T : ObstacleBase
    {
        var o = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        o.Results = new ObstacleResults();
        typeof(T).GetProperty("ProgramWorkingMode")!.SetValue(o, mode);
        return o;
    }

    private static void SetRiver(ObstacleRiver r)
    {
        r.LvlWaterMeasured = 90; r.LvlWaterHigh = 94; r.LvlShelfLeft = 92; r.LvlShelfRight = 91;
        r.DepthToRiverBottom = 1; r.WdtWaterSurface = 10; r.WdtShelfLeft = 4; r.WdtShelfRight = 5;
        r.SlopeLeft = 1.5; r.SlopeRight = 1.5; r.ClrAboveShelves = 4;
    }

    [Fact]
    public void River_results_are_computed_in_the_generator_mode_only()
    {
        var river = Bare<ObstacleRiver>(ProgramMode.BridgeGenerator);
        SetRiver(river);
        river.CalculateResults();
        // left 10/2 + (3*1.5 - 1*1.5) + 4, right 10/2 + (2*1.5 - 1.5) + 5, height 92 + 4 - 90
        Assert.Equal(12.0, river.Results.LeftAxisDistans);
        Assert.Equal(11.5, river.Results.RightAxisDistans);
        Assert.Equal(23.5, river.Results.TotalWidth);
        Assert.Equal(6.0, river.Results.MaxHeightAboveAbsoluteAlt);

        var single = Bare<ObstacleRiver>(ProgramMode.BC_przeszkoda);
        SetRiver(single);
        single.CalculateResults();
        Assert.Equal(0.0, single.Results.TotalWidth);
    }

    [Fact]
    public void Canyon_results_measure_from_the_upper_width_and_the_bottom()
    {
        var canyon = Bare<ObstacleCanyon>(ProgramMode.BridgeGenerator);
        canyon.LvlShelfLeft = 92; canyon.LvlShelfRight = 91; canyon.DepthToBottom = 2; canyon.WdtUp = 10;
        canyon.WdtShelfLeft = 4; canyon.WdtShelfRight = 5; canyon.SlopeLeft = 1.5; canyon.SlopeRight = 1.5;
        canyon.ClrAboveShelves = 3;
        canyon.CalculateResults();
        // the bottom is 2 below the lower shelf and is the obstacle's altitude
        Assert.Equal(89.0, canyon.AbsoluteAltitude);
        Assert.Equal(9.0, canyon.Results.LeftAxisDistans);
        Assert.Equal(10.0, canyon.Results.RightAxisDistans);
        Assert.Equal(19.0, canyon.Results.TotalWidth);
        Assert.Equal(6.0, canyon.Results.MaxHeightAboveAbsoluteAlt);
    }

    [Fact]
    public void Railway_counts_the_trenches_a_generator_obstacle_considers_by_default()
    {
        var railway = Bare<ObstacleRailway>(ProgramMode.BridgeGenerator);
        railway.DistanceGaugeSuperstructure = 0.5;
        railway.TrenchLeft = new BridgeVarGen.Obstacles.Railway.Models.Trench(true, ProgramMode.BridgeGenerator) { TotalWidth = 4.9 };
        railway.TrenchRight = new BridgeVarGen.Obstacles.Railway.Models.Trench(false, ProgramMode.BC_przeszkoda) { TotalWidth = 3.0 };
        railway.CalculateResults();
        Assert.Equal(4.9, railway.Results.LeftAxisDistans);
        Assert.Equal(0.0, railway.Results.RightAxisDistans);
        Assert.Equal(4.9, railway.Results.TotalWidth);
        Assert.Equal(0.5, railway.Results.MaxHeightAboveAbsoluteAlt);
    }

    [Fact]
    public void Railway_single_track_height_counts_the_higher_terrain_behind_the_right_trench()
    {
        var railway = Bare<ObstacleRailway>(ProgramMode.BridgeGenerator);
        railway.OneRailway = true;
        railway.DistanceGaugeSuperstructure = 0.5;
        railway.TrenchLeft = new BridgeVarGen.Obstacles.Railway.Models.Trench(true, ProgramMode.BC_przeszkoda);
        railway.TrenchRight = new BridgeVarGen.Obstacles.Railway.Models.Trench(false, ProgramMode.BridgeGenerator)
            { TerrainBehindTrenchPoint = new LC_CDM.CDMPunkt(8, -6.5) };
        // the points a draw leaves: the only track axis at the rail level, the gauge top 5.3 above it
        var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        typeof(ObstacleRailway).GetField("railway_axisLine_L", fields)!.SetValue(railway, new LC_CDM.CDMPunkt(0, 0));
        typeof(ObstacleRailway).GetField("topGaugePoint", fields)!.SetValue(railway, new LC_CDM.CDMPunkt(0, -5.3));
        railway.CalculateResults();
        // the terrain behind the right trench, 6.5 above the rail level, is higher than the gauge
        Assert.Equal(7.0, railway.Results.MaxHeightAboveAbsoluteAlt);
    }

}
