/*
 * Three point-picking states: none, picking the first point, picking the second.
 */
namespace BridgeVarGen.Core.Models
{
    public enum MapPointPickingUpMode
    {
        None,
        PickingFirstPoint,
        PickingSecondPoint
    }
}
