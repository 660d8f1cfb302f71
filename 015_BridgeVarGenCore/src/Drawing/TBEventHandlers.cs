/*
 * Turns canvas labels into in-place editors by moving one shared TextBox over whichever label is
 * clicked. The constructor adds the box to the canvas, hidden, and attaches its event handlers.
 * LabelClick then positions and sizes the box over the label, binds its Text through the
 * provider's binding for that label's name, and focuses it. Enter, Tab or loss of focus hide the
 * box again, and binding validation errors are passed to the supplied callback. Two flags, one for
 * an active label and one for the mouse being over it, decide when the exit path hides the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BridgeVarGen.Core.ViewModels;

namespace BridgeVarGen.Core.Drawing
{
    public class TBEventHandlers
    {
        private readonly Action<string> _onValidationError;
        private readonly TextBox TBcanvas;
        private readonly Canvas myCanvas;
        private readonly IObstacleViewModel obstacleVM;
        private readonly ITextBoxBindingProvider bindingProvider;

        /// <summary>
        /// Copied from Options.PrimaryColor once, when the instance is built, so a later
        /// reassignment of that static field does not change this box.
        /// </summary>
        private SolidColorBrush kolorAktywnegoTB = Options.PrimaryColor;
        private SolidColorBrush kolorNieaktywnegoTB = Brushes.DarkGray;
        private bool czyLabelAktywny = false;
        private bool czyMyszkaNadAktywnymLabelem = false;

        public TBEventHandlers(TextBox TBcanvas, Canvas myCanvas,IObstacleViewModel obstacleVM,
                                ITextBoxBindingProvider bindingProvider, Action<string> onValidationError)
        {
            this.myCanvas = myCanvas;
            this.TBcanvas = TBcanvas;
            this.obstacleVM = obstacleVM;
            this.bindingProvider = bindingProvider;
            this._onValidationError = onValidationError;
            ustawTBNaCanvas();
        }

        /// <summary>
        /// Removing the box before adding it makes it the last child of this canvas and avoids
        /// adding it to the same canvas twice, which Add would reject. A second call would register
        /// every handler again, so each event would then run its handler twice.
        /// </summary>
        public void ustawTBNaCanvas()
        {
            TBcanvas.Visibility = Visibility.Hidden;
            TBcanvas.HorizontalContentAlignment = HorizontalAlignment.Center;
            TBcanvas.VerticalContentAlignment = VerticalAlignment.Center;
            TBcanvas.BorderThickness = new Thickness(1);
            TBcanvas.Background = kolorAktywnegoTB;
            TBcanvas.Padding = new Thickness(10.0, 0.0, 10.0, 0.0);
            myCanvas.Children.Remove(TBcanvas);
            myCanvas.Children.Add(TBcanvas);
            TBcanvas.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(LostFocusEventTBNaCanvas));
            TBcanvas.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(TB_KeyDown));
            // MouseEventHandler can wrap methods that take RoutedEventArgs because MouseEventArgs
            // derives from it and delegates allow that contravariance.
            TBcanvas.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(MouseLeaveEvent ));
            TBcanvas.AddHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(MouseCaptureEvent ));
            TBcanvas.AddHandler(Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>(OnValidationError));
        }
        public void MouseLeaveEvent(object sender, RoutedEventArgs e) => czyMyszkaNadAktywnymLabelem = false;
        public void MouseCaptureEvent(object sender, RoutedEventArgs e) => czyMyszkaNadAktywnymLabelem = true;
        /// <summary>
        /// Hides the box only when a label is active and the mouse is not over it; if both flags
        /// are false, nothing happens.
        /// </summary>
        public void WyjscieZEdycjiTBNaCanvas()
        {
            if (czyLabelAktywny && !czyMyszkaNadAktywnymLabelem) TBcanvas.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Setting both flags first makes the check in WyjscieZEdycjiTBNaCanvas pass, so losing
        /// focus always hides the box. The replacement always turns a point into a comma, whatever
        /// the culture, so "2.5" becomes "2,5".
        /// </summary>
        public void LostFocusEventTBNaCanvas(object sender, RoutedEventArgs e)
        {
            czyLabelAktywny = true;
            czyMyszkaNadAktywnymLabelem = false;
            WyjscieZEdycjiTBNaCanvas();
            if(TBcanvas.Text.Contains('.'))
            {
                TBcanvas.Text = TBcanvas.Text.Replace('.', ',');
            }
        }
        public void LabelClick(object sender, RoutedEventArgs e)
        {
            czyMyszkaNadAktywnymLabelem = true;
            czyLabelAktywny = true;
            // The cast throws if this handler is attached to anything other than a Label.
            var label = (Label)sender;
            // pozycja labela na kanwie
            double left = Canvas.GetLeft(label);
            double top = Canvas.GetTop(label);
            // szerokość labela
            double width = label.ActualWidth;
            // pokaz i uż.
            TBcanvas.Visibility = Visibility.Visible;
            Canvas.SetLeft(TBcanvas, left);
            Canvas.SetTop(TBcanvas, top);
            TBcanvas.Width = width;

            // stwórz czysty Binding dla cyfr w labelu i jego przypisanie do TextBoxa
            var labelName = label.Name;
            // The provider is asked for a binding by the label's Name; a null result means it has
            // none for that name, and the method stops before binding anything.
            var binding = bindingProvider.CreateBinding(
                labelName,
                obstacleVM);
            if (binding == null)
            {
                MessageBox.Show("Brak bindowania dla etykiety " + labelName);
                return;
            }
            else
            {
                // żeby nie wywalało błędu w przypadku wpisania czegoś innego niż liczba
                binding.NotifyOnValidationError = true;
                TBcanvas.SetBinding(TextBox.TextProperty, binding);

            }

            // Ustaw focus i BringIntoView po zakończeniu layoutu
            TBcanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                TBcanvas.BringIntoView();
                TBcanvas.Focus();
                TBcanvas.SelectAll();
            }), System.Windows.Threading.DispatcherPriority.Background);

            // A z-index of 10000 lifts the box above any canvas children with a lower z-index.
            Panel.SetZIndex(TBcanvas, 10000);
        }
        /// <summary>
        /// Enter and Tab both just hide the box; with AcceptsTab false, Tab is not typed into the
        /// text. Other keys are left to normal text input.
        /// </summary>
        private void TB_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    TBcanvas.Visibility = Visibility.Hidden;
                    break;
                case Key.Tab:
                    TBcanvas.AcceptsTab = false;
                    TBcanvas.Visibility = Visibility.Hidden;
                    break;

                default:
                    break;
            }

        }
        /// <summary>
        /// Picks the separator from the current culture: if it is a comma, points become commas;
        /// otherwise commas become points, so "1,25" becomes "1.25" under a culture that uses a
        /// point.
        /// </summary>
        private void NormalizeDecimalSeparator(TextBox tb)
        {
            var currentSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (currentSeparator == ",") // polskie, niemieckie, francuskie
            {
                tb.Text = tb.Text.Replace('.', ',');
            }
            else // angielskie, indyjskie
            {
                tb.Text = tb.Text.Replace(',', '.');
            }

        }

        /// <summary>
        /// Only added errors are forwarded, and removals are ignored. The message is the error
        /// content's text, or null when the error or its content is missing, and nothing is called
        /// when no callback was given.
        /// </summary>
        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                _onValidationError?.Invoke(e.Error?.ErrorContent?.ToString());
            }
        }
    }
}
