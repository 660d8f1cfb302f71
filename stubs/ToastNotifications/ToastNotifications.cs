// Stand-in for the NuGet packages ToastNotifications and ToastNotifications.Messages, which the package
// registry here does not serve. Only the members the project calls: a Notifier configured with a position
// next to a window and a lifetime, and ShowError/ShowWarning, which show a small toast window there.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    /// <summary>Shows short messages as toasts placed by the configured position provider.</summary>
    public class Notifier
    {
        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();
        private readonly List<Window> _shown = new List<Window>();

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            configureAction?.Invoke(_configuration);
        }

        internal void Show(string message, Brush background)
        {
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(() => Show(message, background)));
                return;
            }

            var supervisor = _configuration.LifetimeSupervisor;
            int max = supervisor?.MaximumCount ?? int.MaxValue;
            while (_shown.Count >= max)
            {
                var oldest = _shown[0];
                _shown.RemoveAt(0);
                oldest.Close();
            }

            var toast = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Content = new Border
                {
                    Background = background,
                    CornerRadius = new CornerRadius(3),
                    Padding = new Thickness(10, 6, 10, 6),
                    MaxWidth = 350,
                    Child = new TextBlock { Text = message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap }
                }
            };
            toast.Closed += (s, e) => { _shown.Remove(toast); Arrange(); };
            toast.SizeChanged += (s, e) => Arrange();

            var owner = _configuration.PositionProvider?.ParentWindow;
            if (owner != null && owner.IsLoaded) toast.Owner = owner;

            _shown.Add(toast);
            toast.Show();
            Arrange();

            if (supervisor != null)
            {
                var timer = new DispatcherTimer { Interval = supervisor.NotificationLifetime };
                timer.Tick += (s, e) => { timer.Stop(); toast.Close(); };
                timer.Start();
            }
        }

        // Stacks the toasts shown downward from the corner the position provider gives.
        private void Arrange()
        {
            var origin = _configuration.PositionProvider?.GetPosition() ?? new Point(0, 0);
            double y = origin.Y;
            foreach (var w in _shown)
            {
                w.Left = origin.X;
                w.Top = y;
                y += w.ActualHeight + 5;
            }
        }
    }
}

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }
    }
}

namespace ToastNotifications.Position
{
    public enum Corner { TopLeft }

    /// <summary>Places toasts at an offset from the top-left corner of a window's client area (the only Corner).</summary>
    public class WindowPositionProvider
    {
        private readonly double _offsetX, _offsetY;

        /// <summary>
        /// The corner argument is never read, so toasts always sit at the offsets from the window's
        /// top-left corner, whereas the library places them by the corner given.
        /// </summary>
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        public Window ParentWindow { get; }

        /// <summary>Screen point (device-independent units) where the first toast goes.</summary>
        public Point GetPosition()
        {
            if (ParentWindow == null || PresentationSource.FromVisual(ParentWindow) is not PresentationSource source)
                return new Point(_offsetX, _offsetY);
            var corner = ParentWindow.PointToScreen(new Point(0, 0));
            if (source.CompositionTarget != null) corner = source.CompositionTarget.TransformFromDevice.Transform(corner);
            return new Point(corner.X + _offsetX, corner.Y + _offsetY);
        }
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count) => Count = count;
        public int Count { get; }
        public static MaximumNotificationCount FromCount(int count) => new MaximumNotificationCount(count);
    }

    /// <summary>Closes each toast after its lifetime, and the oldest when more than the maximum are shown.</summary>
    public class TimeAndCountBasedLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumCount = Math.Max(1, maximumNotificationCount?.Count ?? int.MaxValue);
        }

        public TimeSpan NotificationLifetime { get; }
        public int MaximumCount { get; }
    }
}

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        public static void ShowError(this Notifier notifier, string message) =>
            notifier.Show(message, new SolidColorBrush(Color.FromRgb(0xC6, 0x28, 0x28)));

        public static void ShowWarning(this Notifier notifier, string message) =>
            notifier.Show(message, new SolidColorBrush(Color.FromRgb(0xE6, 0x8A, 0x00)));
    }
}
