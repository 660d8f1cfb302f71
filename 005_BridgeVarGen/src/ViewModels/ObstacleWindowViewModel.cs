/*
 * Backs the dialog that adds or edits one obstacle. The constructor chooses the obstacle type and
 * builds a working model: a new one, a deep clone, or a fresh instance filled by CopyToOriginal.
 * It then wraps that model in the view model for its type. The obstacle already in the list stays
 * unchanged until Update copies the working model back into it. Add, Update and Cancel each set
 * the result flags and then run the completion callback. The caller reads those flags after the
 * dialog closes. InitializeNotifier should run after construction so the obstacle view model gets
 * the notifier.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Canyon.Models;
using BridgeVarGen.Obstacles.Canyon.ViewModels;
using BridgeVarGen.Obstacles.Others.Models;
using BridgeVarGen.Obstacles.Others.ViewModels;
using BridgeVarGen.Obstacles.Railway.Models;
using BridgeVarGen.Obstacles.Railway.ViewModels;
using BridgeVarGen.Obstacles.River.Models;
using BridgeVarGen.Obstacles.River.ViewModels;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.Road.ViewModels;
using FastDeepCloner;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace BridgeVarGen.ViewModels
{
    public class ObstacleWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name when a property setter calls this without an
        /// argument.
        /// </summary>
        protected void NotifyChange([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Stays null when no type can be found or no case matches.
        /// </summary>
        public IObstacleViewModel CurrentObstacleViewModel { get; }
        public ICommand AddCommand { get; set; }
        public ICommand UpdateCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        /// <summary>
        /// Run at the end of every command; the caller uses it to close the window.
        /// </summary>
        private readonly Action _onCompleted;
        private bool _addingNewObstacle;



        /// <summary>
        /// Set only when editing an existing obstacle; for a new one it stays null. OnUpdated
        /// switches on its ObstacleType.
        /// </summary>
        private IObstacle OriginalModel;

        /// <summary>
        /// Read by the caller after ShowDialog returns, to decide whether to insert or report the
        /// obstacle.
        /// </summary>
        public bool obstacleAdded { get; set; }
        public bool obstacleUpdated { get; set; }
        public bool obstacleRemoved { get; set; }
        public bool AddingNewObstacle
        {
            get => _addingNewObstacle;
            set
            {
                _addingNewObstacle = value;
                NotifyChange(nameof(AddingNewObstacle));
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the model constructors below
        /// receive this mode.
        /// </summary>
        public ProgramMode ProgramWorkingMode { get; set; } =App.ProgramWorkingMode;



        public ObstacleWindowViewModel(ObstacleCommandParameter param, Action onCompleted)
        {
            AddCommand = new RelayCommand(OnAdded);
            UpdateCommand = new RelayCommand(OnUpdated);
            CancelCommand = new RelayCommand(OnCancelled);
            _onCompleted = onCompleted;

            // A new obstacle takes its type from param.Type; an edit takes it from the existing
            // model. A null existing model gives a null type, and no view model is created.
            ObstacleType? type = param.IsNew ? param.Type : param.ExistingModel?.ObstacleType;
            AddingNewObstacle = param.IsNew;
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case ObstacleType.Road:
                      
                        {
                            ObstacleRoad road_model;
                            // When editing, the dialog works on a deep clone, so its changes don't
                            // reach the listed obstacle until Update copies them back.
                            if (param.IsNew)
                                road_model = new ObstacleRoad(ProgramWorkingMode);
                            else
                            {
                                road_model = DeepCloner.Clone(param.ExistingModel as ObstacleRoad);
                                OriginalModel = param.ExistingModel;
                            }
                            // Only the road view model receives the flag, which is true when
                            // editing.
                            CurrentObstacleViewModel = new RoadObstacleViewModel(road_model, !param.IsNew);
                            break;
                        }
                    case ObstacleType.River:
                        {
                            ObstacleRiver river_model;
                            if (param.IsNew)
                                river_model = new ObstacleRiver(ProgramWorkingMode);
                            else
                            {
                                river_model = DeepCloner.Clone(param.ExistingModel as ObstacleRiver);
                                OriginalModel = param.ExistingModel;
                            }
                            CurrentObstacleViewModel = new RiverObstacleViewModel(river_model);
                            break;
                        }
                    case ObstacleType.Canyon:
                        {
                            ObstacleCanyon canyon_model;
                            if (param.IsNew)
                            {
                                canyon_model = new ObstacleCanyon(ProgramWorkingMode);
                            }
                            else
                            {
                               
                                // Here CopyToOriginal copies from the listed obstacle into the
                                // fresh working instance; OnUpdated later copies in the other
                                // direction.
                                var source = param.ExistingModel as ObstacleCanyon;
                                canyon_model = new ObstacleCanyon(ProgramWorkingMode);
                                source.CopyToOriginal(canyon_model);
                                OriginalModel = param.ExistingModel;
                            }
                            CurrentObstacleViewModel = new CanyonObstacleViewModel(canyon_model);
                            break;
                        }
                    case ObstacleType.Railway:
                        {
                            ObstacleRailway railway_model;
                            if (param.IsNew)
                                railway_model = new ObstacleRailway(ProgramWorkingMode);
                            else
                            {
                                var source = param.ExistingModel as ObstacleRailway;

                                railway_model = new ObstacleRailway();
                                source.CopyToOriginal(railway_model);
                                OriginalModel = param.ExistingModel;
                            }
                            CurrentObstacleViewModel = new RailwayObstacleViewModel(railway_model);
                            break;
                        }
                    case ObstacleType.Others:
                        {
                            ObstacleOthers other_model;
                            if (param.IsNew)
                            {
                                other_model = new ObstacleOthers();
                            }
                            else
                            {
                                other_model = DeepCloner.Clone(param.ExistingModel as ObstacleOthers);
                                OriginalModel = param.ExistingModel;
                            }
                            CurrentObstacleViewModel = new ObstacleOthersViewModel(other_model);
                            break;
                        }
                    default:
                        // Returning here leaves CurrentObstacleViewModel null, and the commands
                        // that use ?. do nothing with it.
                        return; // nie pokazujemy widoku
                }
            }
        }

        #region Notificator
        private Notifier? notifier;
        /// <summary>
        /// A second call returns early, so one view model has one notifier. Toasts are pinned to
        /// the window's top-left corner, offset 310 by 25. Each toast lasts five seconds, and no
        /// more than five show at once.
        /// </summary>
        public void InitializeNotifier(Window window)
        {
            // Tworzenie notifiera - nie zależy od ViewModel, tylko od okna, które je wywołuje, więc nie powinno być w ViewModel . w DI też nie bo wymagałoby to zmian we wszystkich modelach
            if (notifier != null) return; // już zainicjalizowany

            notifier = new Notifier(cfg =>
            {
                // ustawiamy pozycję powiadomień względem konkretnego okna
                cfg.PositionProvider = new WindowPositionProvider(
                    parentWindow: window,   // <- tutaj okno, na którym będą wyświetlane powiadomienia
                    corner: Corner.TopLeft,
                    offsetX: 310,
                    offsetY: 25
                );

                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                    notificationLifetime: TimeSpan.FromSeconds(5),
                    maximumNotificationCount: MaximumNotificationCount.FromCount(5)
                );
            });
            // Handed on only if an obstacle view model was built.
            CurrentObstacleViewModel?.SetNotifier(notifier);
        }
        #endregion


        /// <summary>
        /// Results are calculated on the working model first; the caller then numbers that same
        /// model and inserts it into the list.
        /// </summary>
        private void OnAdded()
        {
            CurrentObstacleViewModel?.CalculateResults();
            obstacleAdded = true;
            _onCompleted?.Invoke();
        }
        /// <summary>
        /// Results are calculated, then the working copy is written back into OriginalModel, so the
        /// list keeps the same object reference. obstacleUpdated is set only when one of the cases
        /// matches.
        /// </summary>
        private void OnUpdated()
        {
            CurrentObstacleViewModel.CalculateResults();
            // Each case casts to the same concrete type that the constructor built for that
            // obstacle type.
            switch (OriginalModel.ObstacleType)
            {
                case ObstacleType.Road:
                    {
                        var actual = CurrentObstacleViewModel.Model as ObstacleRoad;
                        var dest = OriginalModel as ObstacleRoad;
                        actual.CopyToOriginal(dest);
                        obstacleUpdated = true;
                        break;
                    }
                case ObstacleType.River:
                    {
                        var actual = CurrentObstacleViewModel.Model as ObstacleRiver;
                        var dest = OriginalModel as ObstacleRiver;
                        actual.CopyToOriginal(dest);
                        obstacleUpdated = true;
                        break;
                    }
                case ObstacleType.Canyon:
                    {
                        var actual = CurrentObstacleViewModel.Model as ObstacleCanyon;
                        var dest = OriginalModel as ObstacleCanyon;
                        actual.CopyToOriginal(dest);
                        obstacleUpdated = true;
                        break;
                    }
                case ObstacleType.Others:
                    {
                        var actual = CurrentObstacleViewModel.Model as ObstacleOthers;
                        var dest = OriginalModel as ObstacleOthers;
                        actual.CopyToOriginal(dest);
                        obstacleUpdated = true;
                        break;
                    }
                case ObstacleType.Railway:
                    {
                        var actual = CurrentObstacleViewModel.Model as ObstacleRailway;
                        var dest = OriginalModel as ObstacleRailway;
                        actual.CopyToOriginal(dest);
                        obstacleUpdated = true;
                        break;
                    }

            }
            // Runs whether or not a case matched.
            _onCompleted?.Invoke();
        }

        /// <summary>
        /// Clears both flags so the caller neither inserts nor reports anything; the working copy
        /// is simply dropped.
        /// </summary>
        private void OnCancelled()
        {
            obstacleAdded = false;
            obstacleUpdated = false;
            _onCompleted?.Invoke();
        }
    }
}
