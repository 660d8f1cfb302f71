/*
 * Manages the project's obstacle list and the selected obstacle. It raises ObstacleChanged for
 * each selection, add, update or removal, and AnyObstaclesDataChanged when the list content
 * changes. Adding and editing go through a modal ObstacleWindow. After that window closes, the
 * flags on its view model decide what happens to the list.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Events;
using BridgeVarGen.Models;
using BridgeVarGen.View;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace BridgeVarGen.ViewModels
{
    public class ObstaclesViewModel : ViewModelBase<Models.Obstacles>
    {
        /// <summary>
        /// Reads and writes go straight to the model, so setting this replaces the model's own
        /// collection.
        /// </summary>
        public ObservableCollection<IObstacle> ObstaclesList
        {
            get => Model.ObstaclesList;
            set => Model.ObstaclesList = value;
        }

        private IObstacle _currentObstacle;
        /// <summary>
        /// Holds back the plain selection event while a newly added obstacle is selected, so
        /// subscribers get the "added" event instead.
        /// </summary>
        private bool newObstacleAdded;
        public IObstacle CurrentObstacle
        {
            get => _currentObstacle;
            set
            {
                _currentObstacle = value;
                NotifyChange(nameof(CurrentObstacle));
                if (!newObstacleAdded)
                {
                    // All flags false marks a plain change of selection.
                    OnObstacleChanged(CurrentObstacle, false, false, false);
                }
            }
        }
        public ICommand OpenNewObstacleCommand { get; }
        public ICommand RemoveObstacleCommand { get; }
        public event EventHandler<ObstacleChangedEventArgs> ObstacleChanged;
        public event EventHandler AnyObstaclesDataChanged;
        private ObstacleWindow window;

        public ObstaclesViewModel(Models.Obstacles model) : base(model)
        {
            OpenNewObstacleCommand = new RelayCommand<ObstacleCommandParameter>(OpenNewOrEditObstacle);
            RemoveObstacleCommand = new RelayCommand(RemoveCurrentObstacle);
        }
        private void OpenNewOrEditObstacle(ObstacleCommandParameter param)
        {
            // An edit request without a model opens nothing.
            if (!param.IsNew && param.ExistingModel == null) return;

            // The callback closes the window, which ends ShowDialog below.
            var vm = new ObstacleWindowViewModel(param, () => OnAcceptOrCancel());
            window = new ObstacleWindow() { DataContext = vm };
            vm.InitializeNotifier(window);
            window.ShowDialog();

            if (vm.obstacleAdded)
            {
                IObstacle tmpModelObstacle = vm.CurrentObstacleViewModel.Model;
                // The next number is the last item's Nr plus one, or 1 for an empty list. For
                // example, a list ending with Nr 4 gives 5, even if earlier numbers were removed.
                int nextNr = (ObstaclesList.Count == 0) ? 1 : ObstaclesList.Last().Nr + 1;
                tmpModelObstacle.Nr = nextNr;
                ObstaclesList.Add(tmpModelObstacle);

                newObstacleAdded = true;
                CurrentObstacle = ObstaclesList.Last();
                newObstacleAdded = false;
                OnObstacleChanged(CurrentObstacle, true, false, false);
                OnAnyObstaclesDataChanged();
            }
            if (vm.obstacleUpdated)
            {
                // Reports the currently selected obstacle as updated.
                OnObstacleChanged(CurrentObstacle, false, true, false);
                OnAnyObstaclesDataChanged();
            }
        }
        private void RemoveCurrentObstacle()
        {
            if (CurrentObstacle == null) return;

            if (ObstaclesList == null || ObstaclesList.Count == 0)
                return;

            var answer = MessageBox.Show(
                "Czy na pewno usunąć zaznaczoną przeszkodę?",
                "Usuwanie przeszkody",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning);

            if (answer == MessageBoxResult.No) return;
            // Both events are raised before the removal, so handlers still find the obstacle in
            // the list.
            OnObstacleChanged(CurrentObstacle, false, false, true);
            OnAnyObstaclesDataChanged();

            ObstaclesList.Remove(CurrentObstacle);
            // The selection moves to the last remaining obstacle, which raises a plain selection
            // event, or to null when the list is empty.
            if (ObstaclesList.Count > 0)
            {
                CurrentObstacle = ObstaclesList[^1];
            }
            else
            {
                CurrentObstacle = null;
            }
        }
        private void OnAcceptOrCancel()
        {
            window?.Close();
        }
        private void OnObstacleChanged(IObstacle obstacle, bool added, bool updated, bool removed)
        {
            ObstacleChanged?.Invoke(this, new ObstacleChangedEventArgs(obstacle, added, updated, removed));
        }
        public void OnAnyObstaclesDataChanged()
        {
            AnyObstaclesDataChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Applies map edits to the matching obstacle by Id; an unknown Id is ignored.
        /// </summary>
        public void ObstacleRouteKmAngleChanged(ObstacleKmAngleChangedEventArgs args)
        {
            if (ObstaclesList == null || ObstaclesList.Count == 0)
                return;

            var obstacle = ObstaclesList.FirstOrDefault(a => a.Id == args.Id);
            if (obstacle != null)
            {
                obstacle.RouteKm = args.RouteKm;
                obstacle.ObstacleAngle = args.ObstacleAngle;
            }
        }
    }
}
