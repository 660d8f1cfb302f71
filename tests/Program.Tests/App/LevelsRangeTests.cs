using BridgeVarGen.Models;
using LC_CDM;
using Xunit;

namespace Program.Tests.App;

/// <summary>
/// The range of the bridge position on the road line: percent ranges (range slider, BC file
/// "Zakresy") turned into kilometres.
/// </summary>
public class LevelsRangeTests
{
    /// <summary>A two-point road line from km 10500 to 10700.</summary>
    internal static Levels RoadLine(bool loaded)
    {
        var levels = new Levels();
        levels.RoadLinePoints.Add(new CDMPunkt(10500, 99.0));
        levels.RoadLinePoints.Add(new CDMPunkt(10700, 102.0));
        levels.RoadLineAlreadyLoaded = loaded;
        return levels;
    }

    [Fact]
    public void PercentRangeGivesKilometresOnTheRoadLine()
    {
        var levels = RoadLine(loaded: true);

        levels.SetP1MinMaxRangesFromBCFile(5, 76);

        Assert.Equal((5, 76), (levels.P1_minRange, levels.P1_maxRange));
        Assert.Equal((10510, 10652), (levels.P1_minKM, levels.P1_maxKM));
    }

    [Fact]
    public void RangeBeyondTheRoadLineIsHeldAtItsEnds()
    {
        var levels = RoadLine(loaded: true);

        levels.SetP1MinMaxRangesFromBCFile(-10, 130);

        Assert.Equal((10501, 10700), (levels.P1_minKM, levels.P1_maxKM));
    }

    [Fact]
    public void WithoutALoadedRoadLineTheKilometresAreZero()
    {
        var levels = RoadLine(loaded: false);

        levels.SetP1MinMaxRangesFromBCFile(10, 60);

        Assert.Equal((0, 0), (levels.P1_minKM, levels.P1_maxKM));
    }
}
