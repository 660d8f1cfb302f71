/*
 * A single user-facing message with its severity and creation time. ColorBrush turns the severity
 * into the WPF brush used to display it.
 */
namespace BridgeVarGen.Core.Notifications;
public class NotificationMessage
{
    public string Message { get; set; }
    public NotificationType Type { get; set; }
    /// <summary>
    /// Set to the local time when the object is created, not when it is shown.
    /// </summary>
    public DateTime Date { get; set; } = DateTime.Now;

    public System.Windows.Media.Brush ColorBrush
    {
        get
        {
            // Any value outside the four enum members falls back to gray.
            System.Windows.Media.SolidColorBrush colorBrush = Type switch
            {
                NotificationType.Info => Drawing.Options.brushDistinctColor,
                NotificationType.Warning => System.Windows.Media.Brushes.DarkOrange,
                NotificationType.Error => System.Windows.Media.Brushes.IndianRed,
                NotificationType.Success => System.Windows.Media.Brushes.ForestGreen,
                _ => System.Windows.Media.Brushes.Gray
            };

            return colorBrush;
        }
    }

    /// <summary>
    /// Each read builds a new instance. The class does not override Equals, so two Empty values are
    /// not equal under Equals.
    /// </summary>
    public static NotificationMessage Empty => new NotificationMessage { Message = "", Type = NotificationType.Info };
}
