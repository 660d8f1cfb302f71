/*
 * Holds a settable global ILogService; Guard skips logging while it is null.
 */
namespace BridgeVarGen.Core.Services;
public static class LogService
{
    public static ILogService? Instance { get; set; }
}
