using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Obstacles.Road.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Road.View;

public partial class RoadObstacleView : UserControl
{
    private int errorCount = 0;
    public RoadObstacleView()
    {
        InitializeComponent();
        // The canvases and drawing are handed over on Loaded rather than in the constructor,
        // because DataContext is usually not yet set there; the canvases must be assigned before
        // drawing and centering.
        Loaded += (s, e) => InitializeForRender();
    }

    public void InitializeForRender()
    {
        if (DataContext is RoadObstacleViewModel vm)
        {
            vm.MyCanvas = myCanvas;
            vm.BaseCanvas = baseCanvas;
            vm.Initialize_TBcanvas();
            vm.DrawObstacle();
            vm.CenterCanvasDrawing();
        }            
    }

    /// <summary>
    /// Counts validation errors raised inside the panel: Added increments, any other action
    /// decrements, so the count is the number of currently active errors. An added error shows
    /// its toast.
    /// </summary>
    private void Validation_Error(object sender, ValidationErrorEventArgs e)
    {
        if (e.Action == ValidationErrorEventAction.Added)
        {
            errorCount++;
            (DataContext as RoadObstacleViewModel)?.OnValidationError(e.Error.ErrorContent?.ToString());
        }
        else
            errorCount--;
    }

    /// <summary>
    /// Routes a canvas mouse event to the command picked from the view model, wrapping sender and
    /// event args in CanvasInputArgs. Does nothing if DataContext is not a RoadObstacleViewModel or
    /// CanExecute refuses the input.
    /// </summary>
    private void ExecuteCanvasCommand<T>(object sender, T e, Func<RoadObstacleViewModel, ICommand> commandSelector)
        where T : RoutedEventArgs
    {
        if (DataContext is RoadObstacleViewModel vm)
        {
            var command = commandSelector(vm);
            var args = new CanvasInputArgs(sender, e);

            if (command.CanExecute(args)) command.Execute(args);
        }
    }
    #region Rysowanie przeszkody
    /// <summary>
    /// Raised by myCanvas, which the commands move and scale inside baseCanvas.
    /// </summary>
    private void myCanvas_MouseWheel(object sender, MouseWheelEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseWheelCommand);

    private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonDownCommand);
    private void myCanvas_MouseMove(object sender, MouseEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseMoveCommand);
    private void myCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonUpCommand);
    private void myCanvas_MouseDown(object sender, MouseButtonEventArgs e) =>
        ExecuteCanvasCommand(sender, e, vm => vm.MouseDownCommand);
	#endregion

	//Zabezpiecza aby Focus nie zostawał na grupie tylko wracał do aktualnie wybranej przeszkody
    private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Clicks on text elements are left alone so they keep their own focus and text input.
        if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox || e.OriginalSource is Label)
            return;

        // Any other click moves focus to the panel itself, so focus does not stay on a group.
        UIElement element = (UIElement)sender;
        element.Focus();
    }
}
