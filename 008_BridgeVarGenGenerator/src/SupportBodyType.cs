/*
 * Two support body forms: massive or column.
 */
namespace BridgeVarGen.Generator;


public enum SupportBodyType
{
	Massive,
	Column
}
