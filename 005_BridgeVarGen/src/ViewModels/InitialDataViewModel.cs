/*
 * View model that binds an InitialData model to the UI: each property setter writes straight into
 * the model and then raises property-change notifications. Setting TotalWidth, Angle,
 * CurrentRoadClass or FundType also raises InitialDataChanged, while setting InitialRouteKm raises
 * InitialRouteKmChanged instead. A command opens the settings window modally.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Events;
using BridgeVarGen.Models;
using BridgeVarGen.View;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BridgeVarGen.Core;

namespace BridgeVarGen.ViewModels
{
    public class InitialDataViewModel : ViewModelBase<InitialData>
    {
        //Okno z ustawieniami
        private SettingsWindow? SettWindow;

        /// <summary>
        /// Raised only from the InitialRouteKm setter, carrying the value just stored in the model.
        /// </summary>
        public event EventHandler<double> InitialRouteKmChanged;
        /// <summary>
        /// The event args carry only width and angle, so a listener reacting to a road class or
        /// foundation type change must read those values from the sender.
        /// </summary>
        public event EventHandler<InitialDataChangedEventArgs> InitialDataChanged;

        public ICommand OpenSettingsCommand { get; }

        /// <summary>
        /// Nazwa obiektu obejscia
        /// </summary>
        public string BridgeName { get => Model.BridgeName; set { Model.BridgeName = value; NotifyChange(); } }
        /// <summary>
        /// Szerokość całkowita
        /// </summary>
        public double TotalWidth { get => Model.TotalWidth; set { Model.TotalWidth = value; NotifyChange(); NotifyChange(nameof(TotalWidthDisplay)); OnInitialDataChanged(); } }
        /// <summary>
        /// Kąt skrzyżowania
        /// </summary>
        public double Angle { get => Model.Angle; set { Model.Angle = value; NotifyChange(); OnInitialDataChanged(); } }
        /// <summary>
        /// Początkowy kilometr trasy
        /// </summary>
        public double InitialRouteKm { get => Model.InitialRouteKm; set { Model.InitialRouteKm = value; NotifyChange(); OnInitialRouteKmChanged(); } }
        /// <summary>
        /// Obsługiwane klasa drogi
        /// </summary>
        public ObservableCollection<string> RoadClasses { get => Model.RoadClasses; set { Model.RoadClasses = value; NotifyChange(); } }
        /// <summary>
        /// Aktualnie wybrana klasa drogi
        /// </summary>
        public string CurrentRoadClass { get => Model.CurrentRoadClass; set { Model.CurrentRoadClass = value; NotifyChange(); OnInitialDataChanged(); } }
        public FoundationType FundType { get => Model.FundType; set { Model.FundType = value; NotifyChange(); OnInitialDataChanged(); } }

        /// <summary>
        /// This is computed from the model and has no setter, so the TotalWidth setter must raise
        /// its change notification explicitly or the bound text goes stale.
        /// </summary>
        public string TotalWidthDisplay => $"Szerokość całkowita: {Model.TotalWidth} m";

        public InitialDataViewModel(InitialData model) : base(model)
        {
            OpenSettingsCommand = new RelayCommand(OpenSettingsWindow);
            ForwardModelChanges(model, nameof(TotalWidthDisplay));
        }

        public void OnInitialRouteKmChanged() 
        {
            InitialRouteKmChanged?.Invoke(this, InitialRouteKm);
        }

        public void OnInitialDataChanged()
        {
            // The null-conditional call makes setters safe to use before anyone subscribes.
            InitialDataChanged?.Invoke(this, new InitialDataChangedEventArgs(TotalWidth, Angle));
        }

        private void OpenSettingsWindow()
        {
            // A fresh window is created on each call, and ShowDialog blocks until the user closes
            // it.
            SettWindow = new SettingsWindow();
            SettWindow.ShowDialog();
        }
    }
}
