/*
 * Converts obstacles to and from a type-tagged JSON envelope. ObstacleMapper.ToDto saves
 * ObstacleType with the obstacle serialized by its runtime class, and ObstacleFactory.Create reads
 * the tag to pick the class to deserialize JsonData into. ProjectSaveService uses the pair for
 * each obstacle in a project file.
 */
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Canyon.Models;
using BridgeVarGen.Obstacles.Others.Models;
using BridgeVarGen.Obstacles.Railway.Models;
using BridgeVarGen.Obstacles.River.Models;
using BridgeVarGen.Obstacles.Road.Models;
using System;
using System.Text.Json;

namespace BridgeVarGen.Dto
{
    public class ObstacleDto
    {
        public ObstacleType Type { get; set; }
        public string JsonData { get; set; }
    }

    public static class ObstacleFactory
    {
        public static IObstacle Create(ObstacleDto dto)
        {
            // Any ObstacleType outside these five throws GeneratorException before JsonData is
            // read.
            Type type = dto.Type switch
            {
                ObstacleType.Road => typeof(ObstacleRoad),
                ObstacleType.Railway => typeof(ObstacleRailway),
                ObstacleType.River => typeof(ObstacleRiver),
                ObstacleType.Canyon => typeof(ObstacleCanyon),
                ObstacleType.Others => typeof(ObstacleOthers),
                _ => throw new GeneratorException(
                    "ERR_INVALID_TYPE",
                    $"Nieobsługiwany typ przeszkody: {dto.Type}",
                    true
                )
            };

            var result = JsonSerializer.Deserialize(dto.JsonData, type);
            // JSON text that is the literal null deserializes to null, which goes to Guard.NotNull
            // with ERR_INVALID_DATA rather than being returned as a null obstacle.
            Guard.NotNull(result, "ERR_INVALID_DATA",
    $"Nie udało się odtworzyć przeszkody {dto.Type}.", true);
            return (IObstacle)result!;

        }
    }
    public static class ObstacleMapper
    {
        public static ObstacleDto ToDto(IObstacle obstacle)
        {
            return new ObstacleDto
            {
                Type = obstacle.ObstacleType,
                JsonData = JsonSerializer.Serialize(obstacle, obstacle.GetType())
            };
        }
    }
}
