/*
 * Three terrain sources for outer supports: obstacles level, existing terrain, designed terrain.
 */
namespace BridgeVarGen.Core.Models
{
    public enum OuterSupportsTerrainDefinition
    {
        obstaclesLevel,
        existingTerrain,
        designedTerrain
    }
}
