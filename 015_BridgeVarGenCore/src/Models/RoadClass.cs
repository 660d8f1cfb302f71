/*
 * Seven road classes named by letter codes, listed from D to A.
 */
namespace BridgeVarGen.Core.Models
{
    public enum RoadClass
    {
        D, L, Z, G, GP, S, A
    }
}
