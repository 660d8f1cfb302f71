/*
 * Holds one process-wide ICsvDataService in a settable static property.
 */
namespace BridgeVarGen.Generator.Services
{
    public static class CsvServiceManager
    {
        public static ICsvDataService CsvService { get; set; }
    }
}
