using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Obstacles.Others.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridgeVarGen.Obstacles.Others.View;

public partial class ObstacleOthersView : UserControl
{
	public ObstacleOthersView()
	{
		InitializeComponent();

		// Deferred to Loaded because the named canvases are only usable once the control is in the
		// visual tree, and DataContext is normally set by then.
		this.Loaded += (s, e) =>
		{
			InitializeForRender(); // tworzym w zdarzeniu Loaded, żeby canvas był dostępny
		};
	}

	public void InitializeForRender()
	{
		// Does nothing when the DataContext is another view model, so the canvas stays empty
		// rather than throwing.
		if (DataContext is ObstacleOthersViewModel obstacleVM)
		{
			obstacleVM.MyCanvas = myCanvas;
			obstacleVM.BaseCanvas = baseCanvas;
			// Order matters: the canvases must be assigned before initialising, drawing and
			// centring, which work on them.
			obstacleVM.Initialize_TBcanvas();
			obstacleVM.DrawObstacle();
			obstacleVM.CenterCanvasDrawing();
		}
	}

	/// <summary>
	/// Counts live validation errors: Added increments, any other action decrements, so the value
	/// tracks currently invalid bindings. An added error shows its toast.
	/// </summary>
	private int errorCount = 0;

	private void Validation_Error(object sender, ValidationErrorEventArgs e)
	{
		if (e.Action == ValidationErrorEventAction.Added)
		{
			errorCount++;
			(DataContext as ObstacleOthersViewModel)?.OnValidationError(e.Error.ErrorContent?.ToString());
		}
		else
			errorCount--;
	}

	/// <summary>
	/// Routes a canvas event to the view model command chosen by the selector, wrapping sender and
	/// args so the command can reach the canvas and mouse data.
	/// </summary>
	private void ExecuteCanvasCommand<T>(
		object sender,
		T e,
		System.Func<ObstacleOthersViewModel, System.Windows.Input.ICommand> commandSelector)
		where T : RoutedEventArgs
	{
		if (DataContext is not ObstacleOthersViewModel vm)
			return;

		var command = commandSelector(vm);
		var commandArgs = new CanvasInputArgs(sender, e);

		if (command.CanExecute(commandArgs))
			command.Execute(commandArgs);
	}

	private void myCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
		=> ExecuteCanvasCommand(sender, e, vm => vm.MouseWheelCommand);

	private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		=> ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonDownCommand);

	private void myCanvas_MouseMove(object sender, MouseEventArgs e)
		=> ExecuteCanvasCommand(sender, e, vm => vm.MouseMoveCommand);

	private void myCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		=> ExecuteCanvasCommand(sender, e, vm => vm.MouseLeftButtonUpCommand);

	private void myCanvas_MouseDown(object sender, MouseButtonEventArgs e)
		=> ExecuteCanvasCommand(sender, e, vm => vm.MouseDownCommand);

	/// <summary>
	/// Enter moves focus on to the next control, as Tab does.
	/// </summary>
	private void Textbox_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key != Key.Enter)
			return;
		e.Handled = true;
		(sender as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next) { Wrapped = true });
	}

	private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
	{
		// Clicks on text elements are left alone so the text cursor does not change; clicks
		// elsewhere move focus to the panel, taking it away from a text box.
		if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox || e.OriginalSource is Label)//żeby kursor nie zmieniał się na edycyjny w textbox
			return;
		(sender as UIElement).Focus();
	}
}
