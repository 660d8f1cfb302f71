/*
 * View model for the railway obstacle, exposing ObstacleRailway's values to the input panel
 * together with min/max bounds for the inputs. Most setters write through to the model and raise a
 * change only when the value differs. Change notifications from this view model and from both
 * trenches all arrive at CurrentData_PropertyChanged, which requests a redraw with
 * InvalidateRedraw. Toggling electrification rebuilds the gauge type list and selects its first
 * entry, which in turn looks up CurrentGauge. The firstLoad flag suppresses redraws until the
 * constructor has finished.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Railway.Models;
using BridgeVarGen.Obstacles.Railway.Models.Gauges;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BridgeVarGen.Obstacles.Railway.ViewModels
{
    public class RailwayObstacleViewModel : ObstacleViewModelBase<ObstacleRailway>
    {
        /// <summary>
        /// True only while the constructor runs; while set, CurrentData_PropertyChanged and the
        /// trench toggles skip redrawing. Only the constructor clears it.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Bounds for the inputs, paired with the properties of similar name; the Alt and SUN pairs
        /// are read-only, while the others can be reassigned.
        /// </summary>
        public double Alt_min { get; } = 0;
        public double Alt_max { get; } = 2000;
        public double SUN_min => 0;
        public double SUN_max => 2;

        public double Rdh_min { get; set; } = 0.00;
        public double Rdh_max { get; set; } = 0.20;

        public double Sp_min { get; set; } = 0.30;
        public double Sp_max { get; set; } = 0.50;

        public double RailSpacingMin { get; set; } = 4;
        public double RailSpacingMax { get; set; } = 6;

        public double Dp_min { get; set; } = 0.20;
        public double Dp_max { get; set; } = 1;

        public double Hpt_min { get; set; } = 0;
        public double Hpt_max { get; set; } = 5;

        public double Se_min { get; set; } = 0.50;
        public double Se_max { get; set; } = 2.00;

        public double sPt_min { get; set; } = -10;
        public double sPt_max { get; set; } = 10;

        public double TrackbedSlope_min { get; set; } = 1;
        public double TrackbedSlope_max { get; set; } = 3;

        public double XPt_min { get; set; } = -2;
        public double XPt_max { get; set; } = 2;


        /// <summary>
        /// The order matters: the redraw handlers are hooked before firstLoad is cleared, so
        /// nothing raised earlier in construction triggers a redraw.
        /// </summary>
        public RailwayObstacleViewModel(ObstacleRailway model) : base(model)
        {
            // Passes the model's mode through this view model's setter, which raises no
            // notification.
            ProgramWorkingMode = model.ProgramWorkingMode;

            // Runs on every construction, registering the railway text box provider factory under
            // ObstacleType.Railway.
            TextBoxBindingProviderFactory.Register(ObstacleType.Railway, () => new RailwayTextBoxBindingProvider());

            InitializeRedrawingDispatchers();

            // From here on, property changes and trench toggles redraw.
            firstLoad = false;
        }




        #region ///Header
        public ProgramMode ProgramWorkingMode
        {
            get { return Model.ProgramWorkingMode; }
            set { Model.ProgramWorkingMode = value; }
        }
        #endregion



        #region ///Trench
        public Trench TrenchLeft
        {
            get { return Model.TrenchLeft; }
            set { Model.TrenchLeft = value; }
        }

        public Trench TrenchRight
        {
            get { return Model.TrenchRight; }
            set { Model.TrenchRight = value; }
        }
        #endregion



        #region ///SuperStructure
        public bool OneRailway
        {
            get { return Model.OneRailway; }
            set
            {
                // The equality guard used by most setters here means an unchanged value raises no
                // notification and therefore requests no redraw.
                if (Model.OneRailway != value)
                {
                    Model.OneRailway = value;
                    NotifyChange(nameof(OneRailway));
                }
            }
        }

        public double RailSpacing
        {
            get { return Model.RailSpacing; }
            set
            {
                if (Model.RailSpacing != value)
                {
                    Model.RailSpacing = value;
                    NotifyChange(nameof(RailSpacing));
                }
            }
        }

        public bool IfRailTilt
        {
            get { return Model.IfRailTilt; }
            set
            {
                if (Model.IfRailTilt != value)
                {
                    Model.IfRailTilt = value;
                    NotifyChange(nameof(IfRailTilt));
                }
            }
        }

        public double RailTilt
        {
            get { return Model.RailTilt; }
            set
            {
                if (Model.RailTilt != value)
                {
                    Model.RailTilt = value;
                    NotifyChange(nameof(RailTilt));
                }
            }
        }

        public RailTiltDirection RailTiltDir
        {
            get { return Model.RailTiltDir; }
            set
            {
                if (Model.RailTiltDir != value)
                {
                    Model.RailTiltDir = value;
                    NotifyChange(nameof(RailTiltDir));
                }
            }
        }

        public double Sp
        {
            get { return Model.Sp; }
            set
            {
                if (Model.Sp != value)
                {
                    Model.Sp = value;
                    NotifyChange(nameof(Sp));
                }
            }
        }

        public double Spk
        {
            get { return Model.Spk; }
            set
            {
                // Spk, Gpk, RailH and BallastSlope write straight to the model without notifying,
                // so changing them alone does not request a redraw.
                Model.Spk = value;
            }
        }

        public double Gpk
        {
            get { return Model.Gpk; }
            set
            {
                Model.Gpk = value;
            }
        }

        public double RailH
        {
            get { return Model.RailH; }
            set
            {
                Model.RailH = value;
            }
        }

        public double Dp
        {
            get { return Model.Dp; }
            set
            {
                if (Model.Dp != value)
                {
                    Model.Dp = value;
                    NotifyChange(nameof(Dp));
                }
            }
        }

        public double BallastSlope
        {
            get { return Model.BallastSlope; }
            set
            {
                Model.BallastSlope = value;
            }
        }

        public double SeL
        {
            get { return Model.SeL; }
            set
            {
                if (Model.SeL != value)
                {
                    Model.SeL = value;
                    NotifyChange(nameof(SeL));
                }
            }
        }

        public double SeP
        {
            get { return Model.SeP; }
            set
            {
                if (Model.SeP != value)
                {
                    Model.SeP = value;
                    NotifyChange(nameof(SeP));
                }
            }
        }

        public double sPt
        {
            get { return Model.sPt; }
            set
            {
                if (Model.sPt != value)
                {
                    Model.sPt = value;
                    NotifyChange(nameof(sPt));
                }
            }
        }

        public double TrackbedSlope
        {
            get { return Model.TrackbedSlope; }
            set
            {
                if (Model.TrackbedSlope != value)
                {
                    Model.TrackbedSlope = value;
                    NotifyChange(nameof(TrackbedSlope));
                }
            }
        }

        public double HPt
        {
            get { return Model.HPt; }
            set
            {
                if (Model.HPt != value)
                {
                    Model.HPt = value;
                    NotifyChange(nameof(HPt));
                }
            }
        }

        public double XPt
        {
            get { return Model.XPt; }
            set
            {
                if (Model.XPt != value)
                {
                    Model.XPt = value;
                    NotifyChange(nameof(XPt));
                }
            }
        }
        #endregion



        public bool TrenchLeftIsConsidered
        {
            // These two trench toggles have no equality guard. Every set notifies and, once
            // loading is over, also calls DrawObstacle directly on top of the redraw requested
            // through the notification.
            get { return Model.TrenchLeft.IsConsidered; }
            set
            {
                {
                    Model.TrenchLeft.IsConsidered = value;
                }
                NotifyChange(nameof(TrenchLeftIsConsidered));

                if (!firstLoad)
                    DrawObstacle();
            }
        }
        public bool TrenchRightIsConsidered
        {
            get { return Model.TrenchRight.IsConsidered; }
            set
            {
                {
                    Model.TrenchRight.IsConsidered = value;
                }
                NotifyChange(nameof(TrenchRightIsConsidered));

                if (!firstLoad)
                    DrawObstacle();
            }
        }



        #region ///additional
        public Gauge CurrentGauge
        {
            get { return Model.CurrentGauge; }
            set
            {
                if (Model.CurrentGauge != value)
                {
                    Model.CurrentGauge = value;
                    NotifyChange(nameof(CurrentGauge));
                }
            }
        }



        public bool IsLineElectrified
        {
            get { return Model.IsLineElectrified; }
            set
            {
                if (Model.IsLineElectrified != value)
                {
                    Model.IsLineElectrified = value;

                    NotifyChange(nameof(IsLineElectrified));

                    // The list is rebuilt from the model after the flag changes, so it reflects
                    // the new electrification state.
                    GaugeTypes = GiveCurrentListOfGaugeTypes();

                    // With a non-empty list, the first type is selected, and through
                    // CurrentGaugeType that also sets CurrentGauge. With a null or empty list, the
                    // previous type stays selected. If the first entry equals the current type,
                    // the guard stops anything further from changing.
                    if (GaugeTypes != null && GaugeTypes.Count > 0)
                    {
                        CurrentGaugeType = GaugeTypes[0];
                    }
                }
            }
        }

        public ObservableCollection<string> GaugeTypes
        {
            get { return Model.GaugeTypes; }
            set
            {
                if (Model.GaugeTypes != value)
                {
                    Model.GaugeTypes = value;
                    NotifyChange(nameof(GaugeTypes));
                }
            }
        }

        public string CurrentGaugeType
        {
            get { return Model.CurrentGaugeType; }
            set
            {
                if (Model.CurrentGaugeType != value)
                {
                    Model.CurrentGaugeType = value;
                    NotifyChange(nameof(CurrentGaugeType));

                    // Read back through the getter after assignment. A null type leaves
                    // CurrentGauge unchanged, while a non-null type must be a key of
                    // GaugesDictionary.
                    if (CurrentGaugeType != null)
                        CurrentGauge = Model.GaugesDictionary[CurrentGaugeType];
                }
            }
        }
        #endregion







        // Tworzenie listy rodzaju trasy
        private ObservableCollection<string> GiveCurrentListOfGaugeTypes() => Model.GiveCurrentListOfGaugeTypes();








        /// <summary>
        /// Removing before adding keeps exactly one subscription per source if this is called
        /// again. The trenches are hooked only if they exist when this method runs.
        /// </summary>
        private void InitializeRedrawingDispatchers()
        {
            PropertyChanged -= CurrentData_PropertyChanged;
            PropertyChanged += CurrentData_PropertyChanged;

            if (Model.TrenchLeft != null)
            {
                Model.TrenchLeft.PropertyChanged -= CurrentData_PropertyChanged;
                Model.TrenchLeft.PropertyChanged += CurrentData_PropertyChanged;
            }

            if (Model.TrenchRight != null)
            {
                Model.TrenchRight.PropertyChanged -= CurrentData_PropertyChanged;
                Model.TrenchRight.PropertyChanged += CurrentData_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to any property of the view model or either trench; the property name is not
        /// inspected, so every change requests a full redraw once loading is over.
        /// </summary>
        private void CurrentData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (firstLoad)
                return;

            InvalidateRedraw();
        }
    }
}
