using BridgeVarGen.Core.Models;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using Xunit;

namespace Program.Tests.Core;

public class ObstacleBaseTests
{
    /// <summary>
    /// The smallest concrete obstacle possible. Its overrides do nothing, so only ObstacleBase's
    /// own code runs.
    /// </summary>
    private sealed class Plain : ObstacleBase
    {
        public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units,
            bool definingObstacle, CadDocument CAD, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0) => null;
        public override void CalculateResults() { }
        public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY) { }
    }

    [Fact]
    public void CopyToOriginal_KeepsTheEditedObstaclesIdAndResultsObject()
    {
        var edited = new Plain();
        edited.Results.TotalWidth = 12.5;
        var original = new Plain { Id = Guid.NewGuid() };
        var originalResults = original.Results;

        // The original keeps its own Id and its own Results object. Only the values inside Results
        // are copied over.
        edited.CopyToOriginal(original);

        Assert.NotEqual(edited.Id, original.Id);
        Assert.Same(originalResults, original.Results);
        Assert.Equal(12.5, original.Results.TotalWidth);
    }
}
