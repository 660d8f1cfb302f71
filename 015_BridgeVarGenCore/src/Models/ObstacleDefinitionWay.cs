/*
 * Two ways to define an obstacle, Simple or Detailed, as named values.
 */
namespace BridgeVarGen.Core.Models
{
    public enum ObstacleDefinitionWay
    {
        Simple,
        Detailed
    }
}
