/*
 * Exposes the river obstacle's geometry as bindable properties that read and write an
 * ObstacleRiver model, along with the limits used to check them. Each input setter stores its
 * value in the model, raises a change notification and calls DrawObstacle. The PropertyChanged
 * handler attached in the constructor then refreshes the two derived levels and calls
 * InvalidateRedraw. Some limits are fixed, while others are computed from the model's current
 * geometry, so they shift as other inputs change. The wall toggles and the height-offset command
 * change several inputs one after another, and each change goes through that same setter path.
 */
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.Obstacles.River.Models;
using System.ComponentModel;
using BridgeVarGen.Core.Helpers;
using BridgeVarGen.Core.Models;
using System.Windows.Input;
using ToastNotifications;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.UI.Shared.ValidationRules;
using ToastNotifications.Messages;

namespace BridgeVarGen.Obstacles.River.ViewModels;

public class RiverObstacleViewModel : ObstacleViewModelBase<ObstacleRiver>
{
    /// <summary>
    /// Each computed limit narrows the model's geometric bound with a fixed cap, and it is re-read
    /// on every get. For example, a model minimum of -150 gives -100 here, and a model maximum of
    /// 2500 gives 2000.
    /// </summary>
    public double LvlWaterHigh_min { get => Math.Max(-100, Model.GetMinHighWaterLevelGeometry); }
    public double LvlWaterHigh_max { get => Math.Min(2000, Model.GetMaxHighWaterLevelGeometry); }
    /// <summary>
    /// This minimum is not capped, so it is taken straight from the model, given
    /// MaxDistanceFromBottom.
    /// </summary>
    public double LvlWaterMeasured_min { get => Model.GetMinMeasuredWaterLevelGeometry(MaxDistanceFromBottom); }
    public double LvlWaterMeasured_max { get => Math.Min(2000, Model.GetMaxMeasuredWaterLevelGeometry); }
    public double LvlShelfLeft_min { get => Math.Max(ShelfMin, Model.GetMinShelfLeftGeometry()); }
    public double LvlShelfLeft_max { get => Math.Min(Model.GetMaxShelfLeftGeometry(MaxDistanceFromBottom), ShelfMax); }
    public double LvlShelfRight_min { get => Math.Max(ShelfMin, Model.GetMinShelfRightGeometry()); }
    public double LvlShelfRight_max { get => Math.Min(Model.GetMaxShelfRightGeometry(MaxDistanceFromBottom), ShelfMax); }
    public double DepthToRiverBottom_max { get => Math.Min(20,Model.GetMaxDepthGeometry); }
    public double WdtWaterSurface_min { get => Math.Max(0.5, Model.GetMinWaterSurfaceGeometry); }

    /// <summary>
    /// CurrentData_PropertyChanged returns early while this is true. It is cleared at the end of
    /// the constructor.
    /// </summary>
    private bool firstLoad = true;
    public double WdtShelfLeft_min { get; set; }
    public double WdtShelfRight_min { get; set; }
    public double DepthToRiverBottom_min { get; set; } = 0.01;
    public double WdtWaterSurface_max { get; set; } = 500;
    public double WdtShelfLeft_max { get; set; } = 20;
    public double WdtShelfRight_max { get; set; } = 20;
    /// <summary>
    /// The slope minimums default to 0, so the slope setters raise any negative value to 0.
    /// </summary>
    public double SlopeLeft_min { get; set; }
    public double SlopeLeft_max { get => Math.Min(5,Model.GetMaxSlopeLeftGeometry); }
    public double SlopeRight_min { get; set; }
    public double SlopeRight_max { get => Math.Min(5, Model.GetMaxSlopeRightGeometry); }
    public double ClrAboveShelves_min { get => Math.Max(0, Model.GetMinClrAboveShelves); }
    public double ClrAboveShelves_max { get; set; } = 20;
    /// <summary>
    /// These are public fields rather than properties, so WPF cannot bind to them and no change
    /// notification is raised. They bound shelf levels both in the shelf limits and in
    /// ApplyHeightOffset.
    /// </summary>
    public double ShelfMax = 2000;
    public double ShelfMin = -100;
    /// <summary>
    /// This value is passed to the model when working out the measured-water minimum and the shelf
    /// maximums.
    /// </summary>
    public double MaxDistanceFromBottom = 20;
    public BridgeVarGen.Core.Models.ProgramMode ProgramWorkingMode
    {
        get => Model.ProgramWorkingMode;
        set
        {
            Model.ProgramWorkingMode = value;
            NotifyChange(nameof(ProgramWorkingMode));
        }
    }
    /// <summary>
    /// Like most of the inputs, this setter stores the value without a range check and redraws
    /// immediately.
    /// </summary>
    public double LvlWaterHigh
    {
        get => Model.LvlWaterHigh;
        set
        {
            Model.LvlWaterHigh = value;
            NotifyChange(nameof(LvlWaterHigh));
            DrawObstacle();
        }
    }
    public double LvlWaterMeasured
    {
        get => Model.LvlWaterMeasured;
        set
        {
            Model.LvlWaterMeasured = value;
            NotifyChange(nameof(LvlWaterMeasured));
            DrawObstacle();
        }
    }
    public double LvlShelfLeft
    {
        get => Model.LvlShelfLeft;
        set
        {
            Model.LvlShelfLeft = value;
            NotifyChange(nameof(LvlShelfLeft));
            DrawObstacle();
        }
    }
    public double LvlShelfRight
    {
        get => Model.LvlShelfRight;
        set
        {
            Model.LvlShelfRight = value;
            NotifyChange(nameof(LvlShelfRight));
            DrawObstacle();
        }
    }
    public double DepthToRiverBottom
    {
        get => Model.DepthToRiverBottom;
        set
        {
            Model.DepthToRiverBottom = value;
            NotifyChange(nameof(DepthToRiverBottom));
            DrawObstacle();
        }
    }
    public double WdtWaterSurface
    {
        get => Model.WdtWaterSurface;
        set
        {
            Model.WdtWaterSurface = value;
            NotifyChange(nameof(WdtWaterSurface));
            DrawObstacle();
        }
    }
    public double WdtShelfLeft
    {
        get => Model.WdtShelfLeft;
        set
        {
            Model.WdtShelfLeft = value;
            NotifyChange(nameof(WdtShelfLeft));
            DrawObstacle();
        }
    }
    public double WdtShelfRight
    {
        get => Model.WdtShelfRight;
        set
        {
            Model.WdtShelfRight = value;
            NotifyChange(nameof(WdtShelfRight));
            DrawObstacle();
        }
    }
    /// <summary>
    /// Unlike most inputs, the slope is clamped here. If the model allows more than 5, setting 7
    /// stores 5, and -1 becomes SlopeLeft_min (0 by default).
    /// </summary>
    public double SlopeLeft
    {
        get => Model.SlopeLeft;
        set
        {
            if (value < SlopeLeft_min) value = SlopeLeft_min;
            if (value > SlopeLeft_max) value = SlopeLeft_max;

            Model.SlopeLeft = value;
            NotifyChange(nameof(SlopeLeft));
            DrawObstacle();
        }
    }
    public double SlopeRight
    {
        get => Model.SlopeRight;
        set
        {
            if (value < SlopeRight_min) value = SlopeRight_min;
            if (value > SlopeRight_max) value = SlopeRight_max;
            Model.SlopeRight = value;
            NotifyChange(nameof(SlopeRight));
            DrawObstacle();
        }
    }
    public double ClrAboveShelves
    {
        get => Model.ClrAboveShelves;
        set
        {
            Model.ClrAboveShelves = value;
            NotifyChange(nameof(ClrAboveShelves));
            DrawObstacle();
        }
    }

    /// <summary>
    /// These read-only values come from the model. CurrentData_PropertyChanged re-notifies the two
    /// levels after other changes.
    /// </summary>
    public double TotalWidth { get => Model.TotalWidth;}
    public double TotalHeight { get => Model.TotalHeight; }
    public double LvlRiverBottom { get => Model.LvlRiverBottom;}
    public double LvlStructureBottom { get => Model.LvlStructureBottom; }

    /// <summary>
    /// The offset lives only in the view model. Setting it moves nothing until
    /// ApplyHeightOffsetCommand runs.
    /// </summary>
    private double _heightOffset;
    public double HeightOffset_min { get; set; } = -500;
    public double HeightOffset_max { get; set; } = 500;
    public double HeightOffset
    {
        get => _heightOffset;
        set
        {
           _heightOffset = value;
            NotifyChange(nameof(HeightOffset));
        }
    }
    /// <summary>
    /// A new RelayCommand is built on every get.
    /// </summary>
    public ICommand ApplyHeightOffsetCommand { get => new RelayCommand(ApplyHeightOffset); }
    /// <summary>
    /// Both shelf levels are checked against ShelfMin and ShelfMax before anything changes, so a
    /// failed check leaves all four levels as they were. For example, shelves at 1995 and 1990 with
    /// an offset of 10 give 2005, which exceeds 2000, so an error is shown and nothing moves. On
    /// success, the shelves and both water levels shift by the same amount.
    /// </summary>
    private void ApplyHeightOffset()
    {
        double offsetValue = HeightOffset;
        bool noExceptions = true;
        if (LvlShelfLeft + offsetValue > ShelfMax || LvlShelfRight + offsetValue > ShelfMax)
        {
            noExceptions = false;
            // The toast is shown only if a notifier exists. Any exception from showing it is
            // swallowed, so IsModelValid is still set.
            try { notifier?.ShowError($"Poziom półek nie może przekraczać {ShelfMax} m"); } catch { }
            IsModelValid = noExceptions;
            return;
        }
        if (LvlShelfLeft + offsetValue < ShelfMin || LvlShelfRight + offsetValue < ShelfMin)
        {
            noExceptions = false;
            try { notifier?.ShowError($"Poziom półek nie może być mniejszy niż {ShelfMin} m"); } catch { }
            IsModelValid = noExceptions;
            return;
        }
        IsModelValid = noExceptions;
        LvlShelfLeft += offsetValue;
        LvlShelfRight += offsetValue;
        LvlWaterHigh += offsetValue;
        LvlWaterMeasured += offsetValue;
        DrawObstacle();
    }

    /// <summary>
    /// The early return stops a repeated set from overwriting the saved slope. Turning the wall on
    /// saves the current slope and sets it to 0, and turning it off restores the saved value. The
    /// restored value passes through the SlopeLeft clamp, and the saved value is 0 until the wall
    /// has been turned on once.
    /// </summary>
    public bool LeftWallIsConsidered
    {
        get => Model.LeftWallIsConsidered;
        set
        {
            if (Model.LeftWallIsConsidered == value) return;

            Model.LeftWallIsConsidered = value;
            NotifyChange(nameof(LeftWallIsConsidered));
            DrawObstacle();

            if (value)
            {
                tempLeftSlope = SlopeLeft;
                SlopeLeft = 0;
            }
            else
            {
                SlopeLeft = tempLeftSlope;
            }
        }
    }
    private double tempLeftSlope;
    /// <summary>
    /// This mirrors LeftWallIsConsidered for the right side, using tempRightSlope.
    /// </summary>
    public bool RightWallIsConsidered
    {
        get => Model.RightWallIsConsidered;
        set
        {
            if (Model.RightWallIsConsidered == value) return;

            Model.RightWallIsConsidered = value;
            NotifyChange(nameof(RightWallIsConsidered));
            DrawObstacle();

            if (value)
            {
                tempRightSlope = SlopeRight;
                SlopeRight = 0;
            }
            else
            {
                SlopeRight = tempRightSlope;
            }
        }
    }
    private double tempRightSlope;
    
    /// <summary>
    /// The base receives null as its second argument. Every time this constructor runs, it
    /// registers the river binding-provider factory with TextBoxBindingProviderFactory. The handler
    /// is attached before firstLoad is cleared and before the first DrawObstacle.
    /// </summary>
    public RiverObstacleViewModel(ObstacleRiver model) : base(model, null)
    {
        firstLoad = true;
        
        this.ProgramWorkingMode = model.ProgramWorkingMode;

        TextBoxBindingProviderFactory.Register(ObstacleType.River, () => new RiverTextBoxBindingProvider());

        InitializeRedrawingDispatchers();
        firstLoad = false;
        DrawObstacle();
    }
    private void InitializeRedrawingDispatchers()
    {
        // Removing the handler before adding it keeps exactly one subscription, even if this
        // method runs more than once.
        PropertyChanged -= CurrentData_PropertyChanged;
        PropertyChanged += CurrentData_PropertyChanged;
    }

    private void CurrentData_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (firstLoad) return;

        // The levels the view shows read-only are worked out from the inputs, so each change
        // refreshes them too.
        if (e.PropertyName != nameof(LvlRiverBottom) && e.PropertyName != nameof(LvlStructureBottom))
        {
            NotifyChange(nameof(LvlRiverBottom));
            NotifyChange(nameof(LvlStructureBottom));
        }
        InvalidateRedraw();
    }
    private void ValidateModel(PropertyChangedEventArgs e)
    {
    }   
}
