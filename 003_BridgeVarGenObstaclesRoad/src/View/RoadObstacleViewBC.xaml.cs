/*
 * Code-behind for a WPF user control that gives its two canvases to the RoadObstacleViewModel
 * found in DataContext and forwards canvas mouse events to that view model's commands. On Loaded
 * the canvases are assigned first, then the view model initializes, draws, centers and sets
 * enabled states.
 */
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Obstacles.Road.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Road.View;

public partial class RoadObstacleViewBC : UserControl
{
    /// <summary>
    /// Number of currently active validation errors; only Validation_Error changes it.
    /// </summary>
    private int errorCount = 0;
    public RoadObstacleViewBC()
    {
        InitializeComponent();
        // Does nothing when DataContext is not a RoadObstacleViewModel; the canvases are set
        // before the view model calls run.
        Loaded += (s, e) =>
        {
            if (DataContext is RoadObstacleViewModel vm)
            {
                vm.MyCanvas = myCanvas;
                vm.BaseCanvas = baseCanvas;
                vm.Initialize_TBcanvas();
                vm.DrawObstacle();
                vm.CenterCanvasDrawing();
                vm.SetIf_SP3_SP4_PA_areEnabled();
            }            
        };
    }

    /// <summary>
    /// Added increments and any other action decrements, so the count follows errors as they appear
    /// and clear.
    /// </summary>
    private void Validation_Error(object sender, ValidationErrorEventArgs e)
    {
        if (e.Action == ValidationErrorEventAction.Added)
            errorCount++;
        else
            errorCount--;
    }

    /// <summary>
    /// Picks a command from the view model, wraps sender and event args in CanvasInputArgs, and
    /// runs it only if CanExecute returns true.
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
    /// Each canvas handler differs only in the command it selects.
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
        // Clicks on text elements keep their own focus; any other click focuses the sending panel.
        if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox || e.OriginalSource is Label)
            return;

        UIElement element = (UIElement)sender;
        element.Focus();
    }
}
