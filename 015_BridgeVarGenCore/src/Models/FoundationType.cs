/*
 * Lists the two foundation kinds, shallow and deep, as named values.
 */
namespace BridgeVarGen.Core.Models
{
    public enum FoundationType
    {
        shallow,
        deep
    }
}
