/*
 * Static mutable fields that any code in the process can overwrite.
 */
namespace BridgeVarGen.Generator
{
    public static class Variables
    {
        public static string currentRoadClass = string.Empty;
        public static double cShapeFoundationWidth = 2.0;
    }
}
