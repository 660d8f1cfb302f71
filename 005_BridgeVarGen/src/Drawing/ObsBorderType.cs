/*
 * Declares four named values, OOL, OOP, PDL and PDP, numbered 0 to 3 by default.
 */
namespace BridgeVarGen.Drawing
{
    public enum ObsBorderType
    {
        OOL, OOP, PDL, PDP
    }
}
