/*
 * Lists the five bridge types that a variant's data reports through its Type property.
 */
namespace BridgeVarGen.Generator;

public enum BridgeType
{
	RamMono, BelPref, RamZesp, BelZesp, BelKabl
}
