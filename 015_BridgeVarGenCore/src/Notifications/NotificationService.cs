/*
 * Shows one user notification at a time through a process-wide singleton. Info, Warning, Error and
 * Success each replace Current with a new message, which raises PropertyChanged for "Current"
 * through ViewModelCore, and then restart a five-second DispatcherTimer. When the timer fires it
 * stops itself and resets Current to an empty message, so each message disappears five seconds
 * after the most recent call.
 */
using BridgeVarGen.Core.ViewModels;
using System.Windows;
using System.Windows.Threading;

namespace BridgeVarGen.Core.Notifications;
public class NotificationService : ViewModelCore, INotificationService
{
    /// <summary>
    /// The constructor is private, so this instance is the only one.
    /// </summary>
    public static NotificationService Instance { get; } = new NotificationService();

    private NotificationMessage _current = NotificationMessage.Empty;
    private readonly DispatcherTimer _timer;

    public NotificationMessage Current
    {
        get => _current;
        set
        {
            // The comparison is by reference, so every new message object counts as a change and
            // raises the notification.
            if (Equals(_current, value)) return;
            _current = value;
            NotifyChange();
        }
    }

    private NotificationService()
    {
        _timer = new DispatcherTimer();
        _timer.Interval = TimeSpan.FromSeconds(5);
        _timer.Tick += (s, e) =>
        {
            // Stopping here makes the timer fire once per restart instead of clearing on every
            // interval.
            _timer.Stop();
            Current = NotificationMessage.Empty;
        };
    }

    /// <summary>
    /// Stopping and then starting resets the countdown. For example, Info at 0 s followed by Error
    /// at 3 s clears at 8 s, not at 5 s.
    /// </summary>
    private void RestartTimer()
    {
        _timer.Stop();
        _timer.Start();
    }

    public void Info(string message)
    {
        Current = new NotificationMessage { Message = message, Type = NotificationType.Info };
        RestartTimer();
    }

    public void Warning(string message)
    {
        Current = new NotificationMessage { Message = message, Type = NotificationType.Warning };
        RestartTimer();
    }

    public void Error(string message)
    {
        Current = new NotificationMessage { Message = message, Type = NotificationType.Error };
        RestartTimer();
    }

    public void Success(string message)
    {
        Current = new NotificationMessage { Message = message, Type = NotificationType.Success };
        RestartTimer();
    }

}
