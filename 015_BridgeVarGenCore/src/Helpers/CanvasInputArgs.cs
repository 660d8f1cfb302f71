using System;
using System.Windows;

namespace BridgeVarGen.Core.Helpers
{
    /// <summary>
    /// Bundles the event sender and routed event args so a canvas event can be passed as a single
    /// command parameter.
    /// </summary>
    public class CanvasInputArgs
    {
        public object Sender { get; }
        public RoutedEventArgs EventArgs { get; }

        public CanvasInputArgs(object sender, RoutedEventArgs eventArgs)
        {
            Sender = sender;
            EventArgs = eventArgs;
        }

        /// <summary>The event args as the concrete routed event type the handler expects.</summary>
        public T GetArgs<T>() where T : RoutedEventArgs => (T)EventArgs;
    }
}
