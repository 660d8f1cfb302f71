/*
 * Adds two boolean flags, BWCantilever and ASCantilever, to the shared support row.
 */
namespace BridgeVarGen.Generator.SupportsData.CSV
{
    public class AbutmentGeometryData : SupportBaseData
    {
        public bool BWCantilever { get; set; }
        public bool ASCantilever { get; set; }
    }
}
