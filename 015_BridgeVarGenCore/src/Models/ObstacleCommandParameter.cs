/*
 * Bundles an obstacle type, a new-item flag and an existing obstacle for commands.
 */
namespace BridgeVarGen.Core.Models;

// Parametr do Commandów
public class ObstacleCommandParameter
{
    public ObstacleType? Type { get; set; }
    public bool IsNew { get; set; }
    public IObstacle ExistingModel { get; set; }
}
