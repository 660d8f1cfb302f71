/*
 * Connects the river obstacle's XAML canvases and input events to its view model. Once the control
 * has loaded, it hands both canvases to the view model, which then initialises, draws and centres
 * the drawing. Each canvas mouse handler runs the matching view-model command through one shared
 * helper. Validation errors from bound fields are counted here and passed on to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BridgeVarGen.Core.Helpers;

namespace BridgeVarGen.Obstacles.River.View;

public partial class RiverObstacleView : UserControl
{
    public RiverObstacleView()
    {
        InitializeComponent();
        // InitializeForRender reads DataContext, so it runs on Loaded rather than in the
        // constructor. If DataContext is not a RiverObstacleViewModel at that point, nothing is
        // drawn.
        this.Loaded += (s, e) => InitializeForRender();
    }

    public void InitializeForRender()
    {
        if (DataContext is ViewModels.RiverObstacleViewModel vm)
        {
            // The canvases are assigned first, so the view model already holds them when the
            // initialise, draw and centre calls run.
            vm.MyCanvas = myCanvas;
            vm.BaseCanvas = baseCanvas;
            vm.Initialize_TBcanvas();
            vm.DrawObstacle();
            vm.CenterCanvasDrawing();
        }
    }
    /// <summary>
    /// Counts validation errors currently raised by bound fields; each Added increments it and each
    /// Removed decrements it. An added error shows its toast.
    /// </summary>
    private int errorCount = 0;

    private void Validation_Error(object sender, ValidationErrorEventArgs e)
    {
        if (e.Action == ValidationErrorEventAction.Added)
        {
            errorCount += 1;
            (DataContext as ViewModels.RiverObstacleViewModel)?.OnValidationError(e.Error.ErrorContent?.ToString());
        }
        else
            errorCount -= 1;
    }

    /// <summary>
    /// commandSelector picks which command to take from the current view model. The sender and
    /// event are wrapped in a CanvasInputArgs. Nothing happens when DataContext is another type or
    /// CanExecute returns false.
    /// </summary>
    private void ExecuteCanvasCommand<T>(object sender, T e, Func<ViewModels.RiverObstacleViewModel, ICommand> commandSelector)
    where T : RoutedEventArgs
    {
        if (DataContext is ViewModels.RiverObstacleViewModel vm)
        {
            var command = commandSelector(vm);
            var args = new CanvasInputArgs(sender, e);
            if (command.CanExecute(args))
                command.Execute(args);
        }
    }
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

    /// <summary>
    /// A click on empty panel space asks to move keyboard focus to the panel. Clicks that start on
    /// a text block, text box or label are left alone.
    /// </summary>
    private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox || e.OriginalSource is Label)
            return;

        ((UIElement)sender).Focus();
    }
}
