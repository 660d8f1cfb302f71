/*
 * Technical log sink with four levels; LogService.Instance holds the active implementation.
 */
namespace BridgeVarGen.Core.Services;
public interface ILogService
{
    void Info(string message);
    void Warning(string message);
    void Error(string message);
    void Fatal(string message);
}
