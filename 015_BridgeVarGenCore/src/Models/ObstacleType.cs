/*
 * Obstacle kinds, with None last; the factory returns null for any kind never registered.
 */
namespace BridgeVarGen.Core.Models
{
    public enum ObstacleType
    {
        Road,
        Railway,
        River,
        Canyon,
        Others,
        None,
    }
}
