/*
 * Declares two line kinds, roadLine and terrainLine, numbered 0 and 1 by default.
 */
namespace BridgeVarGen.ViewModels
{
    public enum LineType { roadLine, terrainLine }
}
