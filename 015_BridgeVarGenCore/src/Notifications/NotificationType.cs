/*
 * Severity of a NotificationMessage; its ColorBrush picks one brush for each value.
 */
namespace BridgeVarGen.Core.Notifications;
public enum NotificationType
{
    Info,
    Warning,
    Error,
    Success
}
