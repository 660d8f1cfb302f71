/*
 * Enums that classify bridge components, structural elements, materials, input kinds and
 * consumption units. ElementType repeats all five BridgeType names beside parts such as
 * Superstructure and Abutment, and both ElementType and MaterialType include None.
 */
namespace BridgeVarGen.Generator;

public enum ConsumptionUnit
{
	kg_m3,
	m3,
	m,
	kg,
	szt,
	m2
}

public enum ComponentType
{
	RCBeam,
	PrestressedBeam,
	PostTensionedBeam,
	SteelBeam,
	BeamT,
	BeamK,
	Slab,
	Body,
	Foundation,
	WingWall,
	ApproachSlab,
	Sidewalk,
	RoadSurface,
	RoadBinder,
	Insulation,
	BridgeKerb,
	Barrier,
	HandBarrier,
	Railing,
	Bearing,
	Pile,
	SidewalkSurface
}

public enum ElementType
{
	Superstructure,
	Support,
	Abutment,
	Pillar,
	Wall,
	Frame,
	RamMono,
	BelPref,
	RamZesp,
	BelZesp,
	BelKabl,
	Equipment,
	None
}

public enum InputType
{
	Area,
	Dimentions
}

public enum MaterialType
{
	Concrete,
	ReinforcingSteel,
	StructuralSteel,
	PrestressingSteel,
	None
}
