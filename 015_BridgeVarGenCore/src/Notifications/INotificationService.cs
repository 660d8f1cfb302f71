/*
 * Contract for user notifications: one current message, replaced through four severity-specific
 * methods.
 */
namespace BridgeVarGen.Core.Notifications;

public interface INotificationService
{
    NotificationMessage Current { get; }
    void Info(string message);
    void Warning(string message);
    void Error(string message);
    void Success(string message);
}
