/*
 * Holds the project model and the child view models of the main window, and rebuilds those
 * children each time a project is created or loaded. InitializeViewModels gives each child view
 * model its part of GeneratorModel and hooks their change events to handlers here. Each handler
 * passes the change on to the view models that depend on it, then updates the shared app state: it
 * marks the project modified and drops any current results. NewProject or Load must run before the
 * child properties are used. OK and Cancel both shut the application down.
 */
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Dto;
using BridgeVarGen.Events;
using BridgeVarGen.Models;
using BridgeVarGen.Program.State;
using BridgeVarGen.Services;
using BridgeVarGen.View;
using System.Windows;
using System.Windows.Input;
namespace BridgeVarGen.ViewModels
{
    public class MainViewModel
    {
        /// <summary>
        /// Exposes the singleton as an instance property so bindings can reach it through this view
        /// model.
        /// </summary>
        public NotificationService Notification => NotificationService.Instance;
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        /// <summary>
        /// Null after NewProject and set by Load; Save does not change it.
        /// </summary>
        public string? CurrentFilePath { get; private set; }
        private readonly IDataService _dataService;
        private readonly ProjectSaveService _projectSaveService;

        public GeneratorModel GenMainModel { get; set; }
        public InitialDataViewModel InitialDataVM { get; set; }
        public ObstaclesViewModel ObstaclesVM { get; set; }
        public TopViewMapViewModel TopViewMapVM { get; set; }
        public LevelsViewModel LevelsVM { get; set; }
        public BridgeResultsViewModel BridgeResultsVM { get; set; }
        /// <summary>
        /// Copied from the shared app state on Load; NewProject leaves it as it was.
        /// </summary>
        public bool CreatedByBC { get; set; }

        /// <summary>
        /// Only the commands are created here; the model and child view models stay null until
        /// NewProject or Load runs.
        /// </summary>
        public MainViewModel(IDataService dataService, ProjectSaveService projectSaveService)
        {
            _dataService = dataService;
            _projectSaveService = projectSaveService;
            OkCommand = new RelayCommand(OnOk);
            CancelCommand = new RelayCommand(OnCancelled);
        }
        public void NewProject()
        {
            GenMainModel = new GeneratorModel();
            CurrentFilePath = null;
            InitializeViewModels();
        }
        public void Load(string path)
        {
            // Assigned before the load call, so the path stays recorded even if loading throws.
            CurrentFilePath = path;    
            GenMainModel = _projectSaveService.Load(path);
            CreatedByBC = AppStateManager.StateService.State.CreatedByBC;
            InitializeViewModels();
        }
        public void Save(string path)
        {
            _projectSaveService.Save(path, GenMainModel);
        }
        /// <summary>
        /// Writes both saving paths from the startup context to the registry, saves the project,
        /// then shuts down, so the data is on disk before the app exits.
        /// </summary>
        private void OnOk()
        {
            App.SetRegistryValue(
                "WindowDataPath",
                App.StartupContext.WindowDataSavingPath
                );

            App.SetRegistryValue(
                "DrawingDataPath",
                App.StartupContext.DrawingDataSavingPath
                );

            // The save target comes from the shared app state, not from CurrentFilePath.
            string path = AppStateManager.StateService.State.WindowDataPath;
            Save(path);
            Application.Current.Shutdown();
        }
        private void OnCancelled()
        {
            var answer = MessageBox.Show(
                "Czy zapisać aktualne dane?",
                "Zapis danych",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // A Yes answer writes the registry paths and saves the project, as OK does.
            if (answer == MessageBoxResult.Yes)
            {
                App.SetRegistryValue(
                    "WindowDataPath",
                    App.StartupContext.WindowDataSavingPath
                    );

                App.SetRegistryValue(
                    "DrawingDataPath",
                    App.StartupContext.DrawingDataSavingPath
                    );
                Save(AppStateManager.StateService.State.WindowDataPath);
            }
            // Runs for both answers, so No exits without saving anything.
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Each call creates new child view models with fresh subscriptions and replaces the
        /// previous ones.
        /// </summary>
        private void InitializeViewModels()
        {
            // Without a model nothing is built, and the child properties keep their earlier
            // values.
            if (GenMainModel == null) return;

            InitialDataVM = new InitialDataViewModel(GenMainModel.initialData);
            ObstaclesVM = new ObstaclesViewModel(GenMainModel.obstacles);
            TopViewMapVM = new TopViewMapViewModel(GenMainModel.topViewMap);

            // Levels and results get the same list reference taken from the obstacles model.
            var currentObstaclesList = GenMainModel.obstacles.ObstaclesList;
            LevelsVM = new LevelsViewModel(GenMainModel.levels, currentObstaclesList);
            // Results take LevelsVM as an argument, so it must be built first.
            BridgeResultsVM = new BridgeResultsViewModel(GenMainModel.bridgesResults, GenMainModel.initialData, currentObstaclesList, LevelsVM);

            // Subskrybuj zmiany w InitialDataVM
            InitialDataVM.InitialRouteKmChanged += OnInitialKmChanged;
            InitialDataVM.InitialDataChanged += OnInitialDataChanged;
            ObstaclesVM.ObstacleChanged += OnObstacleChanged;
            ObstaclesVM.AnyObstaclesDataChanged += AnyObstaclesDataChanged;

            TopViewMapVM.ObstacleRouteKmAngleChanged += OnObstacleKmAngleChanged;
            TopViewMapVM.AnyObstaclesDataChanged += AnyObstaclesDataChanged;

            LevelsVM.AnyLevelsDataChanged += OnAnyLevelsDataChanged;

            // Called after the subscriptions above, so any events these calls raise reach the
            // handlers in this class.
            InitialDataVM.OnInitialRouteKmChanged();
            InitialDataVM.OnInitialDataChanged();
            BridgeResultsVM.ForceRedrawingWhileReport+=RedrawCanvasesWhileReport;
        }
        /// <summary>
        /// The flags are checked in order: added, updated, removed. When none is set, the event is
        /// a plain change of selection in the list. For example, a removal raises removed=true,
        /// which lands in ObstacleRemoved.
        /// </summary>
        private void OnObstacleChanged(object? sender, ObstacleChangedEventArgs e)
        {
            if (e.Added)
                TopViewMapVM.NewObstacleAdded(e.Obstacle);

            else if (e.Updated)
                TopViewMapVM.CurrentObstacleUpdated(e.Obstacle);

            else if (e.Removed)
                TopViewMapVM.ObstacleRemoved(e.Obstacle);

            else
                TopViewMapVM.CurrentObstacleOnListChanged(e.Obstacle);

            // Marks the project modified only while it is not yet marked, and drops the results
            // only when some exist; every handler below repeats this pair.
            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();

            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        /// <summary>
        /// A new starting route km only moves the top view map.
        /// </summary>
        private void OnInitialKmChanged(object? sender, double currentKM)
        {
            TopViewMapVM.InitialRouteKmChanged(currentKM);
            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();
            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        /// <summary>
        /// Width or angle changes redraw the map and tell the results that the input changed.
        /// </summary>
        private void OnInitialDataChanged(object? sender, InitialDataChangedEventArgs args)
        {
            TopViewMapVM.InitialData_UNwidth_angle_Changed(args);
            BridgeResultsVM.OnAnyInputDataChanged();

            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();

            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        /// <summary>
        /// Goes the other way, from map to list: an obstacle moved or rotated on the map writes its
        /// km and angle back into the obstacle.
        /// </summary>
        private void OnObstacleKmAngleChanged(object? sender, ObstacleKmAngleChangedEventArgs args)
        {
            ObstaclesVM.ObstacleRouteKmAngleChanged(args);

            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();

            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        /// <summary>
        /// Shared by ObstaclesVM and TopViewMapVM, so a list edit and a map edit both refresh the
        /// levels and the results.
        /// </summary>
        private void AnyObstaclesDataChanged(object? sender, EventArgs e)
        {
            LevelsVM.OnAnyObstaclesDataChanged();
            BridgeResultsVM.OnAnyInputDataChanged();

            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();

            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        private void OnAnyLevelsDataChanged(object? sender, EventArgs e)
        {
            BridgeResultsVM.OnAnyInputDataChanged();

            if (!AppStateManager.StateService.State.IsProjectModified)
                AppStateManager.StateService.MarkProjectModified();

            if (AppStateManager.StateService.State.HasResults)
                AppStateManager.StateService.MarkProjectHasNoCurrentResults();
        }
        /// <summary>
        /// Runs when the results view model asks for a redraw during a report; it centres the map
        /// image and both canvases.
        /// </summary>
        private void RedrawCanvasesWhileReport()
        {
            TopViewMapVM.CenterImage();
            TopViewMapVM.CenterMyCanvas();
            LevelsVM.CenterMyCanvas();
        }
    }
}
