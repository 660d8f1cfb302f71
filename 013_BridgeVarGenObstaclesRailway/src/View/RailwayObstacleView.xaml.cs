/*
 * Code-behind for the railway obstacle editor. Once the control has loaded, it hands its two
 * canvases to the view model and triggers the first drawing and centring. Mouse events on the
 * drawing canvas go to the matching view model commands, wrapped together with their sender in
 * CanvasInputArgs. It also counts validation errors raised in the input panel, passing each new
 * error's message to the view model. Clicks on the panel move focus there unless they land on a
 * text element.
 */
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Obstacles.Railway.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Railway.View
{
    public partial class RailwayObstacleView : UserControl
    {
        /// <summary>
        /// Kept in step by Validation_Error: each validation error added in the input panel
        /// raises it by one (and shows its toast), each removed lowers it by one.
        /// </summary>
        private int errorCount = 0;

        public RailwayObstacleView()
        {
            InitializeComponent();
            // Deferred to Loaded rather than the constructor so the DataContext has a chance to be
            // assigned; WPF may raise Loaded more than once, and each time the canvases are
            // reassigned and the drawing redone.
            Loaded += (s, e) => InitializeForRender();
        }

        public void InitializeForRender()
        {
            if (DataContext is RailwayObstacleViewModel viewModel)
            {
                // The canvases are assigned before the calls below, so the view model already has
                // them when it initializes, draws and centres.
                viewModel.MyCanvas = myCanvas;
                viewModel.BaseCanvas = baseCanvas;
                viewModel.Initialize_TBcanvas();

                viewModel.DrawObstacle();
                viewModel.CenterCanvasDrawing();
            }
        }


        // Obsługa błędów walidacji GUI
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // Only added errors reach the view model; if ErrorContent is null, null is passed
                // as the message.
                errorCount++;
                (DataContext as RailwayObstacleViewModel)?.OnValidationError(e.Error.ErrorContent?.ToString());
            }
            else
            {
                // Any action other than Added, meaning a removal, lowers the count.
                errorCount--;
            }
        }


        /// <summary>
        /// Shared path for every canvas mouse handler: the selector picks a command from the
        /// current view model, sender and event args are bundled into CanvasInputArgs, and Execute
        /// runs only if CanExecute accepts those same args. With no RailwayObstacleViewModel as
        /// DataContext the event is ignored.
        /// </summary>
        private void ExecuteCanvasCommand<T>(object sender, T e, Func<RailwayObstacleViewModel, ICommand> commandSelector)
            where T : RoutedEventArgs
        {
            if (DataContext is RailwayObstacleViewModel viewModel)
            {
                var command = commandSelector(viewModel);

                var args = new CanvasInputArgs(sender, e);

                if (command.CanExecute(args)) command.Execute(args);
            }
        }

        private void myCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ExecuteCanvasCommand(sender, e, vm => vm.MouseWheelCommand);
        }

        private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonDownCommand);
        }

        private void myCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            ExecuteCanvasCommand(sender, e, vm => vm.MouseMoveCommand);
        }

        private void myCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonUpCommand);
        }

        private void myCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ExecuteCanvasCommand(sender, e, vm => vm.MouseDownCommand);
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Unlock mouse wheel after click in StackPanel, except for clicks on text elements
            if (e.OriginalSource is TextBlock ||
                e.OriginalSource is TextBox ||
                e.OriginalSource is Label)
            {
                // Leaves focus handling to the text element itself, for example placing the caret
                // in a TextBox.
                return;
            }

            ((UIElement)sender).Focus();
        }
    }
}
