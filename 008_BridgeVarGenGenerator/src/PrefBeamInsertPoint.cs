/*
 * Three beam insertion points: left, right and middle, each on the upper side.
 */
namespace BridgeVarGen.Generator;

public enum PrefBeamInsertPoint { leftUP, rightUP, middleUP }
