/*
 * Top-view map states: none, defining scale, adding a route line, or adding an obstacle axis.
 */
namespace BridgeVarGen.Core.Models
{
    public enum TopViewMapMode
    {
        None,
        DefiningScale,
        AddingRouteLine,
        AddingObstacleAxis,
    }
}
