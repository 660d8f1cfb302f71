namespace BridgeVarGen.Obstacles.Others;

public enum ObstacleSymType
{
	/// <summary>
	/// Symmetrical: the width is the input and the axis sits at its middle.
	/// </summary>
	symmetrical, //szerokość/odległość od osi symetryczna
	/// <summary>
	/// Non-symmetrical: both axis distances are inputs and the width is their sum.
	/// </summary>
	nonSymmetrical //szerokość/odległość od osi niesymetryczna
}
