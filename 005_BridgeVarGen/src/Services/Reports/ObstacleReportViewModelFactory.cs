/*
 * Wraps an obstacle model in the view model for its kind. The arm is chosen by the ObstacleType
 * property, not the runtime class, and the obstacle is then cast to the matching concrete class,
 * so a mismatch between the two throws InvalidCastException. Road view models are created with
 * edited set to true; the other kinds take only the model, and unknown types throw
 * NotSupportedException.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Canyon.Models;
using BridgeVarGen.Obstacles.Canyon.ViewModels;
using BridgeVarGen.Obstacles.Others.Models;
using BridgeVarGen.Obstacles.Others.ViewModels;
using BridgeVarGen.Obstacles.Railway.Models;
using BridgeVarGen.Obstacles.Railway.ViewModels;
using BridgeVarGen.Obstacles.River.Models;
using BridgeVarGen.Obstacles.River.ViewModels;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.Road.ViewModels;

namespace BridgeVarGen.Services.Reports
{
    public class ObstacleReportViewModelFactory
    {
        public IObstacleViewModel Create(IObstacle obstacle)
        {
            return obstacle.ObstacleType switch
            {
                ObstacleType.Road =>
                    new RoadObstacleViewModel((ObstacleRoad)obstacle, edited: true),

                ObstacleType.River =>
                    new RiverObstacleViewModel((ObstacleRiver)obstacle),

                ObstacleType.Canyon =>
                    new CanyonObstacleViewModel((ObstacleCanyon)obstacle),

                ObstacleType.Railway =>
                    new RailwayObstacleViewModel((ObstacleRailway)obstacle),

                ObstacleType.Others =>
                    new ObstacleOthersViewModel((ObstacleOthers)obstacle),

                _ => throw new NotSupportedException($"Unsupported obstacle type: {obstacle.ObstacleType}")
            };
        }
    }
}
