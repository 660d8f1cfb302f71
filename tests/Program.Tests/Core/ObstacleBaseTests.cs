using BridgeVarGen.Core.Models;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using Xunit;

namespace Program.Tests.Core;

public class ObstacleBaseTests
{
    private sealed class Plain : ObstacleBase
    {
        public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units,
            bool definingObstacle, CadDocument CAD, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0) => null;
        public override void CalculateResults() { }
        public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY) { }
    }

    [Fact]
    public void CopyToOriginal_CopiesIntoTheEditedObstacle_KeepingItsIdAndResultsObject()
    {
        var edited = new Plain { Nr = 2, Name = "DK7", ObstacleType = ObstacleType.Railway, ObstacleAngle = 75, RouteKm = 10512.4, AbsoluteAltitude = 201.5 };
        edited.Results.TotalWidth = 12.5;
        var original = new Plain { Id = Guid.NewGuid(), ObstacleType = ObstacleType.Road };
        var originalResults = original.Results;
        var changed = new List<string>();
        original.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        edited.CopyToOriginal(original);

        Assert.NotEqual(edited.Id, original.Id);
        Assert.Equal((2, "DK7", ObstacleType.Railway, "Linia kolejowa", 75.0, 10512.4, 201.5),
            (original.Nr, original.Name, original.ObstacleType, original.ObstacleTypeName, original.ObstacleAngle, original.RouteKm, original.AbsoluteAltitude));
        Assert.Same(originalResults, original.Results);
        Assert.Equal(12.5, original.Results.TotalWidth);
        Assert.Contains(nameof(ObstacleBase.RouteKm), changed);
    }
}
