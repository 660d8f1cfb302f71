/*
 * Two program modes, BC_przeszkoda and BridgeGenerator, as named values.
 */
namespace BridgeVarGen.Core.Models
{
    public enum ProgramMode
    {
        BC_przeszkoda,
        BridgeGenerator
    }
}
