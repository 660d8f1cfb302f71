/*
 * Wires a CanyonObstacleViewModel to the control's two canvases once the control has loaded, and
 * forwards mouse input on the drawing canvas to that view model's commands. Each canvas handler
 * wraps the sender and event args in one CanvasInputArgs and runs the chosen command only if
 * CanExecute accepts it. Nothing happens while DataContext is not a CanyonObstacleViewModel.
 * Validation errors from child bindings are tallied, and each added error is passed to the view
 * model. Clicks on the panel move focus to it, except clicks on text elements.
 */
using BridgeVarGen.Obstacles.Canyon.ViewModels;
using BridgeVarGen.Core.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Canyon.View
{
    /// <summary>
    /// Logika interakcji dla klasy CanyonObstacleView.xaml
    /// </summary>
    public partial class CanyonObstacleView : UserControl
    {
        private int errorCount = 0;

        public CanyonObstacleView()
        {
            InitializeComponent();

            // The wiring waits for Loaded so that a DataContext assigned after construction is
            // already in place; if it is not a CanyonObstacleViewModel then, no canvases are
            // attached and nothing is drawn.
            Loaded += (s, e) =>
            {
                InitializeForRender();
            };
        }

        public void InitializeForRender()
        {
            if (DataContext is CanyonObstacleViewModel vm)
            {
                // The canvases are handed over before the three calls below because those calls
                // work on them; the drawing is centred only after it has been drawn.
                vm.MyCanvas = myCanvas;
                vm.BaseCanvas = baseCanvas;
                vm.Initialize_TBcanvas();
                vm.DrawObstacle();
                vm.CenterCanvasDrawing();
            }
        }

        /// <summary>
        /// Counts validation errors bubbling up from child bindings: Added increments, every other
        /// action decrements, so the count rests on WPF pairing each Added with a Removed. An added
        /// error shows its toast.
        /// </summary>
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {

            if (e.Action == ValidationErrorEventAction.Added)
            {
                errorCount++;
                (DataContext as CanyonObstacleViewModel)?.OnValidationError(e.Error.ErrorContent?.ToString());
            }
            else
            {
                errorCount--;
            }

        }

        /// <summary>
        /// commandSelector picks which of the view model's commands a handler uses, so the
        /// DataContext check and the CanExecute check live in one place for all five canvas events.
        /// </summary>
        private void ExecuteCanvasCommand<T>(object sender, T e, Func<CanyonObstacleViewModel, ICommand> commandSelector) where T : RoutedEventArgs
        {
            if (DataContext is CanyonObstacleViewModel vm)
            {
                var command = commandSelector(vm);
                var p = new CanvasInputArgs(sender, e);
                // CanExecute receives the same CanvasInputArgs instance that Execute later gets,
                // so the command sees one consistent sender and event.
                if (command.CanExecute(p))
                    command.Execute(p);
            }
        }

        private void myCanvas_MouseWheel(object sender, MouseWheelEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseWheelCommand);

        private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) =>
            ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonDownCommand);

        private void myCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) =>
            ExecuteCanvasCommand(sender, e, vm => vm.MouseMoveCommand);

        private void myCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) =>
            ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonUpCommand);

        private void myCanvas_MouseDown(object sender, MouseButtonEventArgs e) =>
            ExecuteCanvasCommand(sender, e, vm => vm.MouseDownCommand);

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click that lands on a TextBlock, TextBox or Label is left alone, so it does not
            // take focus away from that element; any other click focuses the panel.
            if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox || e.OriginalSource is System.Windows.Controls.Label)
                return;

            ((UIElement)sender).Focus();
        }
    }
}
