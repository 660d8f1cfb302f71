/*
 * Data source modes; StartupContext.DataReadingMode holds one and defaults to JsonBC.
 */
namespace BridgeVarGen.Core.Models;
public enum DataReading
{
    JsonBC,
    JsonWindow,
    TestObject,
    Empty,
}
