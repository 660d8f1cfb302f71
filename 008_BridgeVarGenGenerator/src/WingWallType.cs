/*
 * Wing wall options, with None for supports that have no wing walls.
 */
namespace BridgeVarGen.Generator;

public enum WingWallType
{
	None,
	Wall,
	Cantilever,
	Mixed
}
