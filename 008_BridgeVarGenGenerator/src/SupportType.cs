/*
 * Three support kinds: abutment, pillar or frame.
 */
namespace BridgeVarGen.Generator;

public enum SupportType
{
	Abutment,
	Pillar,
	Frame
}
