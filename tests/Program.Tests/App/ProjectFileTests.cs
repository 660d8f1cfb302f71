using System.IO;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Dto;
using BridgeVarGen.Models;
using BridgeVarGen.Obstacles.Others.Models;
using BridgeVarGen.Services;
using Xunit;

namespace Program.Tests.App;

/// <summary>
/// The project file that OK writes and a BC start re-opens: its parts written and read by
/// JsonAppDataService, the obstacles tagged by ObstacleMapper and rebuilt by ObstacleFactory.
/// (ProjectSaveService itself, and ProjectDto with its TopViewMap, name WPF types and run only
/// on Windows.)
/// </summary>
public class ProjectFileTests
{
    [Fact]
    public void SavedProjectPartsAreReadBackWithTheirData()
    {
        var levels = LevelsRangeTests.RoadLine(loaded: true);
        levels.SetP1MinMaxRangesFromBCFile(10, 60);
        var data = new InitialData { BridgeName = "WD-7", TotalWidth = 12.5, FundType = FoundationType.deep };
        var obstacle = new ObstacleOthers(2, "Sieć", 10560.5, 75, 92.3);

        Levels levelsBack = SaveAndLoad(levels);
        InitialData dataBack = SaveAndLoad(data);
        var obstacleBack = Assert.IsType<ObstacleOthers>(ObstacleFactory.Create(SaveAndLoad(ObstacleMapper.ToDto(obstacle))));

        Assert.Equal(2, levelsBack.RoadLinePoints.Count);
        Assert.Equal(102.0, levelsBack.RoadLinePoints.listaPkt[1].Y);
        Assert.True(levelsBack.RoadLineAlreadyLoaded);
        Assert.Equal((10520, 10620), (levelsBack.P1_minKM, levelsBack.P1_maxKM));
        Assert.Equal(("WD-7", 12.5, FoundationType.deep), (dataBack.BridgeName, dataBack.TotalWidth, dataBack.FundType));
        Assert.Equal(data.CurrentRoadClass, dataBack.CurrentRoadClass);
        Assert.Equal((obstacle.Id, 2, "Sieć", 10560.5, 75.0, 92.3),
            (obstacleBack.Id, obstacleBack.Nr, obstacleBack.Name, obstacleBack.RouteKm, obstacleBack.ObstacleAngle, obstacleBack.AbsoluteAltitude));
        Assert.Equal(obstacle.TotalWidth, obstacleBack.TotalWidth);
    }

    private static T SaveAndLoad<T>(T model) where T : class
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var service = new JsonAppDataService();
        service.Save(path, model);
        T back = service.Load<T>(path);
        File.Delete(path);
        return back;
    }

    [Fact]
    public void ObstacleOfUnknownTypeIsRefused()
    {
        var dto = new ObstacleDto { Type = ObstacleType.None, JsonData = "{}" };

        var ex = Assert.Throws<GeneratorException>(() => ObstacleFactory.Create(dto));

        Assert.Equal("ERR_INVALID_TYPE", ex.ErrorCode);
    }
}
