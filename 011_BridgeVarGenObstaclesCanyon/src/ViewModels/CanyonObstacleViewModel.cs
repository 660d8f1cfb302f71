/*
 * Exposes the dimensions of an ObstacleCanyon model for editing, together with the allowed range
 * of each, and redraws the obstacle when an input changes. Most ranges mix fixed bounds with
 * limits the model computes from its current geometry, so they are recomputed on every read and
 * shift as other inputs change. Each editable setter writes the model, raises a change and calls
 * DrawObstacle. The constructor also subscribes to its own PropertyChanged, so every change
 * refreshes the derived levels and requests a redraw. The height offset is kept outside the model
 * and is only applied when its command runs, which moves both shelf levels by the same amount.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.Canyon.Models;
using System;
using BridgeVarGen.UI.Shared.ValidationRules;
using ToastNotifications;
using ToastNotifications.Messages;

namespace BridgeVarGen.Obstacles.Canyon.ViewModels
{
    public class CanyonObstacleViewModel : ObstacleViewModelBase<ObstacleCanyon>
    {
        /// <summary>
        /// While true, CurrentData_PropertyChanged returns at once, so values set during
        /// construction cause no refresh or redraw.
        /// </summary>
        private bool firstLoad;
        private double _heightOffset;
        /// <summary>
        /// shelfMin and shelfMax are hard bounds on both shelf levels; they cap the level ranges
        /// below and are also checked by ApplyHeightOffset.
        /// </summary>
        private double shelfMin = -100;
        private double shelfMax = 2000;
        /// <summary>
        /// Passed to the model's height-based shelf limits and also the ceiling of
        /// DepthToBottom_max.
        /// </summary>
        private double shelfToBottom_max = 20;

        #region Min-Max Setup

        public double LvlShelfLeft_min
        {
            get
            {
                // The lower bound is the largest of three values. For example, model limits of 3
                // and 5 give max(-100, 5) = 5, so the fixed -100 only counts when both model
                // limits are below it.
                return Math.Max(shelfMin, Math.Max(Model.GetMinShelfLeftGeometry, Model.GetMinShelfLeftLvl_Height(shelfToBottom_max)));
            }
        }

        public double LvlShelfLeft_max
        {
            get
            {
                // The upper bound is the smallest of three values. For example, model limits of
                // 150 and 120 give min(2000, 150, 120) = 120.
                return Math.Min(Math.Min(shelfMax, Model.GetMaxShelfLeftLvl_BottomWidth), Model.GetMaxShelfLeftLvl_Height(shelfToBottom_max));
            }
        }

        public double LvlShelfRight_min
        {
            get
            {
                // Same pattern as the left shelf, but it takes the model's bottom-width limit
                // where the left side uses its geometry limit.
                return Math.Max(shelfMin, Math.Max(Model.GetMinShelfRightLvl_BottomWidth, Model.GetMinShelfRightLvl_Height(shelfToBottom_max)));
            }
        }

        public double LvlShelfRight_max
        {
            get
            {
                return Math.Min(Math.Min(shelfMax, Model.GetMaxShelfRightLvl_BottomWidth), Model.GetMaxShelfRightLvl_Height(shelfToBottom_max));
            }
        }

        /// <summary>
        /// A fixed positive minimum, so a depth of 0 falls outside the range.
        /// </summary>
        public double DepthToBottom_min { get; set; } = 0.01;
        public double DepthToBottom_max
        {
            get
            {
                // The model's limit is capped by shelfToBottom_max. For example, a model limit of
                // 35 gives 20.
                return Math.Min(Model.GetMaxDepthGeometry_BottomWidth, shelfToBottom_max);
            }
        }

        public double WdtUp_min
        {
            get
            {
                // Never below 0.5, however small the model's limit is.
                return Math.Max(0.5, Model.GetMinUpWidth_BottomWidth);
            }
        }

        public double WdtUp_max { get; set; } = 500;

        public double WdtShelfLeft_min { get; set; }
        public double WdtShelfLeft_max { get; set; } = 20;

        public double WdtShelfRight_min { get; set; } = 00;
        public double WdtShelfRight_max { get; set; } = 20;

        public double SlopeLeft_min { get; set; } = 0.05;
        public double SlopeLeft_max
        {
            get
            {
                // Capped at 5, so a model limit of 8 still yields 5.
                return Math.Min(5.00, Model.GetMaxSlopeLeft_BottomWidth);
            }
        }

        public double SlopeRight_min { get; set; } = 0.05;
        public double SlopeRight_max
        {
            get
            {
                return Math.Min(5.00, Model.GetMaxSlopeRight_BottomWidth);
            }
        }
        public double ClrAboveShelves_min
        {
            get
            {
                return 0;
            }
        }
        public double ClrAboveShelves_max { get; set; } = 20;

        public double HeightOffset_min { get; set; } = -500;
        public double HeightOffset_max { get; set; } = 500;

        #endregion

        #region Model parameters

        /// <summary>
        /// Unlike the dimension setters, this one does not call DrawObstacle; it only raises the
        /// change.
        /// </summary>
        public ProgramMode ProgramWorkingMode
        {
            get { return Model.ProgramWorkingMode; }
            set
            {
                Model.ProgramWorkingMode = value;
                NotifyChange(nameof(ProgramWorkingMode));
            }
        }

        /// <summary>
        /// This is the pattern for each editable dimension below: write the model, notify, then
        /// draw. The notification also reaches CurrentData_PropertyChanged, which requests a
        /// further redraw.
        /// </summary>
        public double LvlShelfLeft
        {
            get { return Model.LvlShelfLeft; }
            set
            {
                Model.LvlShelfLeft = value;
                NotifyChange(nameof(LvlShelfLeft));
                DrawObstacle();
            }
        }

        public double LvlShelfRight
        {
            get { return Model.LvlShelfRight; }
            set
            {
                Model.LvlShelfRight = value;
                NotifyChange(nameof(LvlShelfRight));
                DrawObstacle();
            }
        }

        public double DepthToBottom
        {
            get { return Model.DepthToBottom; }
            set
            {
                Model.DepthToBottom = value;
                NotifyChange(nameof(DepthToBottom));
                DrawObstacle();
            }
        }

        public double WdtUp
        {
            get { return Model.WdtUp; }
            set
            {
                Model.WdtUp = value;
                NotifyChange(nameof(WdtUp));
                DrawObstacle();
            }
        }

        public double WdtShelfLeft
        {
            get { return Model.WdtShelfLeft; }
            set
            {
                Model.WdtShelfLeft = value;
                NotifyChange(nameof(WdtShelfLeft));
                DrawObstacle();
            }
        }

        public double WdtShelfRight
        {
            get { return Model.WdtShelfRight; }
            set
            {
                Model.WdtShelfRight = value;
                NotifyChange(nameof(WdtShelfRight));
                DrawObstacle();
            }
        }

        public double SlopeLeft
        {
            get { return Model.SlopeLeft; }
            set
            {
                Model.SlopeLeft = value;
                NotifyChange(nameof(SlopeLeft));
                DrawObstacle();
            }
        }

        public double SlopeRight
        {
            get { return Model.SlopeRight; }
            set
            {
                Model.SlopeRight = value;
                NotifyChange(nameof(SlopeRight));
                DrawObstacle();
            }
        }

        public double ClrAboveShelves
        {
            get { return Model.ClrAboveShelves; }
            set
            {
                Model.ClrAboveShelves = value;
                NotifyChange(nameof(ClrAboveShelves));
                DrawObstacle();
            }
        }

        /// <summary>
        /// Stored in a field, not the model, so changing it moves nothing by itself;
        /// ApplyHeightOffset adds it to the shelf levels.
        /// </summary>
        public double HeightOffset
        {
            get { return _heightOffset; }
            set
            {
                _heightOffset = value;
                NotifyChange(nameof(HeightOffset));
            }
        }

        /// <summary>
        /// These read-only pass-throughs get no change notification from this class; only LvlBottom
        /// and LvlStructureBottom are refreshed by the handler.
        /// </summary>
        public double TotalWidth
        {
            get { return Model.TotalWidth; }
        }

        public double TotalHeight
        {
            get { return Model.TotalHeight; }
        }

        public double LvlBottom
        {
            get { return Model.LvlBottom; }
        }

        public double LvlStructureBottom
        {
            get { return Model.LvlStructureBottom; }
        }

        #endregion

        public CanyonObstacleViewModel(ObstacleCanyon model) : base(model)
        {
            // The PropertyChanged handler is attached only after the assignment below, and this
            // flag guards it as well.
            firstLoad = true;

            // Writes the model's own value back through the setter, which raises the change for
            // ProgramWorkingMode.
            ProgramWorkingMode = model.ProgramWorkingMode;

            TextBoxBindingProviderFactory.Register(ObstacleType.Canyon, () => new CanyonTextBoxBindingProvider());

            InitializeRedrawingDispatchers();

            firstLoad = false;
            
            // This is the first draw, made with the model's initial values; the view's Loaded
            // handler draws again once the canvases have been assigned.
            DrawObstacle();
        }

        #region HeightOffset

        public System.Windows.Input.ICommand ApplyHeightOffsetCommand
        {
            get
            {
                // A new RelayCommand is created on each read of the property.
                return new RelayCommand(ApplyHeightOffset);
            }
        }

        private void ApplyHeightOffset()
        {
            // Both shelves are checked before either one moves. For example, left 1990, right 1950
            // and offset 20 put the left shelf at 2010 > 2000, so neither moves. The upper bound
            // is tested first, so only one message appears.
            double heightValue = HeightOffset;

            bool shelfValid = true;

            if (LvlShelfLeft + heightValue > shelfMax || LvlShelfRight + heightValue > shelfMax)
            {
                shelfValid = false;
                // An exception thrown by the toast notifier is swallowed, so the check still sets
                // IsModelValid and returns.
                try { notifier?.ShowError($"Poziom półek nie może przekraczać {shelfMax} m"); } catch { }
            }
            else if (LvlShelfLeft + heightValue < shelfMin || LvlShelfRight + heightValue < shelfMin)
            {
                shelfValid = false;
                try { notifier?.ShowError($"Poziom półek nie może być mniejszy niż {shelfMin} m"); } catch { }
            }

            // The result of this check alone overwrites IsModelValid, so a successful shift sets
            // it to true.
            this.IsModelValid = shelfValid;
            if (!shelfValid)
                return;

            // Each += goes through the setter, which draws on its own; a final DrawObstacle
            // follows once both shelves have moved.
            LvlShelfLeft += heightValue;
            LvlShelfRight += heightValue;
            DrawObstacle();
        }

        #endregion


        private void InitializeRedrawingDispatchers()
        {
            // Removing the handler first means a repeated call cannot attach it twice.
            PropertyChanged -= CurrentData_PropertyChanged;
            PropertyChanged += CurrentData_PropertyChanged;
        }

        private void CurrentData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (firstLoad) return;

            // The levels the view shows read-only are worked out from the inputs, so each change
            // refreshes them too.
            if (e.PropertyName != nameof(LvlBottom) && e.PropertyName != nameof(LvlStructureBottom))
            {
                // If NotifyChange raises PropertyChanged on this instance, these calls re-enter
                // this handler, and the name check above stops the recursion. One edit then gives
                // three InvalidateRedraw calls.
                NotifyChange(nameof(LvlBottom));
                NotifyChange(nameof(LvlStructureBottom));
            }
            InvalidateRedraw();
        }

        private void ValidateModel(System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
