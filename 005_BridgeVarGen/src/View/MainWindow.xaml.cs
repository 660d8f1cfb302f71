/*
 * Hosts the main drawing surfaces and connects them to the view models. The constructor registers
 * the three base canvases by name and wraps that registry in a provider, both exposed as static
 * properties. Once the window has loaded, its canvases and main grid are handed to the sub view
 * models of a MainViewModel data context, and the first drawings are triggered based on startup
 * state. Mouse events from the upper canvases and the window are forwarded through one helper to
 * the matching command of the top view, levels or results view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Services;
using BridgeVarGen.Infrastructure;
using BridgeVarGen.ViewModels;

namespace BridgeVarGen.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static so other code can reach the canvases without a window reference; each constructed
        /// MainWindow replaces both values.
        /// </summary>
        public static CanvasRegistry CanvasRegistry { get; private set; }
        public static ICanvasProvider CanvasProvider { get; private set; }


        public MainWindow()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns the named canvas fields; registering
            // earlier would store null canvases.
            CanvasRegistry = new CanvasRegistry();

            CanvasRegistry.Register(CanvasNames.TopView, canvasBaseTopView);
            CanvasRegistry.Register(CanvasNames.Levels, canvasBaseLevels);
            CanvasRegistry.Register(CanvasNames.Results, canvasBaseResults);

            // Built after all three registrations so the provider sees the complete registry.
            CanvasProvider = new CanvasProvider(CanvasRegistry);
        }

        /// <summary>
        /// Does nothing unless DataContext is a MainViewModel, so it relies on the data context
        /// being set before Loaded fires.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainViewModel viewModel)
            {
                // The canvases and grid are assigned before any drawing call below, so those calls
                // have surfaces to work on.
                viewModel.TopViewMapVM.CanvasTopView = canvasUpperTopView;
                viewModel.TopViewMapVM.CanvasTopViewBase = canvasBaseTopView;                
                viewModel.TopViewMapVM.MainAppGrid = MainAppGrid;

                // A state created by BC takes priority; the JSON rebuild runs only when that flag
                // is not true, and neither runs for other reading modes.
                if (Program.State.AppStateManager.StateService.State.CreatedByBC == true)
                {
                    viewModel.TopViewMapVM.DrawPictureFromBC(true);
                }
                else if (App.StartupContext.DataReadingMode == DataReading.JSON)
                {
                    viewModel.TopViewMapVM.RebuildVisualsIfLoadingDataCreatedWithoutBC();
                }

                viewModel.LevelsVM.CanvasBaseLevels = canvasBaseLevels;
                viewModel.LevelsVM.CanvasLevels = canvasUpperLevels;
                // Independent of the top view branch: the levels picture is drawn whenever the app
                // was launched by BC, whatever the data reading mode.
                if (App.StartupContext.LaunchedByBC == true)
                {
                    viewModel.LevelsVM.DrawPicture(true);
                }

                // The results view model uses the properties named CanvasBaseLevels and
                // CanvasLevels for the results canvases; it also receives the shared provider so
                // it can look up the other registered canvases.
                viewModel.BridgeResultsVM.CanvasBaseLevels = canvasBaseResults;
                viewModel.BridgeResultsVM.CanvasLevels = canvasUpperResults;

                viewModel.BridgeResultsVM.PassCanvasProvider(CanvasProvider);
            }
        }

        private int errorCount = 0;

        /// <summary>
        /// Adds one for each reported error and subtracts one for any other action, so the count is
        /// the number of currently active errors.
        /// </summary>
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                errorCount++;
            else
                errorCount--;
        }

        /// <summary>
        /// Both this property and the indexer below always return null.
        /// </summary>
        public string Error => null;

        public string this[string columnName] => null;

        #region CANVAS EVENTS

        /// <summary>
        /// The selector chooses a command from the current view model; the sender and original
        /// event are wrapped in one CanvasInputArgs, which is passed to both CanExecute and
        /// Execute. If DataContext is not a MainViewModel, the event is ignored.
        /// </summary>
        void ExecuteCanvasCommand<TArgs>(object sender, TArgs e, Func<MainViewModel, System.Windows.Input.ICommand?> commandSelector)  where TArgs : RoutedEventArgs
        {
            if (DataContext is MainViewModel viewModel)
            {
                var command = commandSelector(viewModel);
                var args = new CanvasInputArgs(sender, e);

                if (command.CanExecute(args))
                {
                    command.Execute(args);
                }
            }
        }

        /// <summary>
        /// Each upper-canvas handler maps one mouse event to the command of the same name on its
        /// view model.
        /// </summary>
        private void canvasUpperTopView_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.MouseWheelCommand);

        private void canvasUpperTopView_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.MouseLeftButtonDownCommand);

        private void canvasUpperTopView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.MouseMoveCommand);

        private void canvasUpperTopView_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.MouseLeftButtonUpCommand);

        private void canvasUpperTopView_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.MouseDownCommand);
         
        /// <summary>
        /// Mouse moves anywhere in the window reach the top view model, with the window rather than
        /// a canvas as the sender.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.TopViewMapVM.WindowMouseMoveCommand);

        /// <summary>
        /// Handlers for the upper levels canvas follow the same pattern.
        /// </summary>
        private void canvasUpperLevels_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.LevelsVM.MouseWheelCommand);

        private void canvasUpperLevels_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.LevelsVM.MouseLeftButtonDownCommand);

        private void canvasUpperLevels_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.LevelsVM.MouseMoveCommand);

        private void canvasUpperLevels_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.LevelsVM.MouseLeftButtonUpCommand);

        private void canvasUpperLevels_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.LevelsVM.MouseDownCommand);

        /// <summary>
        /// Handlers for the upper results canvas follow the same pattern.
        /// </summary>
        private void canvasUpperResults_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.BridgeResultsVM.MouseWheelCommand);

        private void canvasUpperResults_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.BridgeResultsVM.MouseLeftButtonDownCommand);

        private void canvasUpperResults_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.BridgeResultsVM.MouseMoveCommand);

        private void canvasUpperResults_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.BridgeResultsVM.MouseLeftButtonUpCommand);

        private void canvasUpperResults_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
                                    => ExecuteCanvasCommand(sender, e, vm => vm.BridgeResultsVM.MouseDownCommand);

        #endregion


    }
}
