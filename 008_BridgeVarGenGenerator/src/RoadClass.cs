/*
 * Seven road class codes, declared in order from D through A.
 */
namespace BridgeVarGen.Generator;

public enum RoadClass { D, L, Z, G, GP, S, A }
