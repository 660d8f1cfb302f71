/*
 * Exposes an ObstacleOthers model to the view, keeping width and axis distances consistent with
 * the symmetry choice and requesting a redraw on each property change after construction.
 * OthersTextBoxBindingProvider binds the model's dimension labels to these properties with range
 * checks.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.UI.Shared.ValidationRules;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace BridgeVarGen.Obstacles.Others.ViewModels;

public class ObstacleOthersViewModel : ObstacleViewModelBase<Models.ObstacleOthers>
{
	/// <summary>
	/// True only while the constructor runs, so PropertyChanged raised during setup requests no
	/// redraw.
	/// </summary>
	private bool firstLoad;

	/// <summary>
	/// Goes through IsSymmetrical, which writes the model again and reruns the width rules.
	/// </summary>
	public ObstacleSymType ObstSymType
	{ get => Model.ObstSymType; set { Model.ObstSymType = value; NotifyChange(); 
			IsSymmetrical = ObstSymType == ObstacleSymType.symmetrical;
		} }

	private bool _isSymmetrical;
	/// <summary>
	/// After NotifyChange only one calculation acts: switching to symmetrical with width 20 gives
	/// distances 10 and 10, switching to non-symmetrical sets width to the sum of the current
	/// distances.
	/// </summary>
	public bool IsSymmetrical
	{
		get { return _isSymmetrical; }
		set
		{
			_isSymmetrical = value;
			Model.ObstSymType = value ? ObstacleSymType.symmetrical : ObstacleSymType.nonSymmetrical;
			NotifyChange(); CalculateTotalWidth(); CalculateAxisDists();
		}
	}

	/// <summary>
	/// In symmetrical mode the width is halved into both distances; their setters call
	/// CalculateTotalWidth, which does nothing while symmetrical, so the chain ends.
	/// </summary>
	public double TotalWidth
    {
		get => Model.TotalWidth;
		set
		{
			Model.TotalWidth = value;
			NotifyChange();
			CalculateAxisDists();
		}
    }

	public double TotalHeight
    {
		get => Model.TotalHeight;
        set
        {
            Model.TotalHeight = value;
            NotifyChange();
        }
    }

    /// <summary>
    /// In non-symmetrical mode this sets TotalWidth to the sum, e.g. 8 and 12 give 20; that
    /// setter's CalculateAxisDists then does nothing.
    /// </summary>
    public double DistAxisLeft
    {
        get => Model.DistAxisLeft;
        set
        {
			Model.DistAxisLeft = value;
            NotifyChange();
            CalculateTotalWidth();
        }
    }

    public double DistAxisRight
    {
        get => Model.DistAxisRight;
        set
		{
			Model.DistAxisRight = value;
            NotifyChange();
            CalculateTotalWidth();
        }
	}
    /// <summary>
    /// Limits read by OthersTextBoxBindingProvider for its validation rules.
    /// </summary>
    public double MinAxisDist { get; set; } = 0.5; 
	public double MaxAxisDist { get; set; } = 20.0;

	public double MinTotalWidth { get; set; } = 1.0;
	public double MaxTotalWidth { get; set; } = 40.0;
	public double MinTotalHeight { get; set; } = 0.5;
	public double MaxTotalHeight { get; set; } = 20.0;

    public ObstacleOthersViewModel(Models.ObstacleOthers model) : base(model, null)
	{
		firstLoad = true;

		TextBoxBindingProviderFactory.Register(ObstacleType.Others, () => new OthersTextBoxBindingProvider());

		InitializeRedrawingDispatchers();

		IsSymmetrical = ObstSymType == ObstacleSymType.symmetrical;

		firstLoad = false;
		DrawObstacle();
	}

	/// <summary>
	/// Removing before adding keeps the handler attached only once.
	/// </summary>
	private new void InitializeRedrawingDispatchers()
	{
		PropertyChanged -= CurrentData_PropertyChanged;
        PropertyChanged += CurrentData_PropertyChanged;
    }

	private void CurrentData_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (firstLoad)
			return;

		InvalidateRedraw();
	}

	private void CalculateTotalWidth()
    {
		if (IsSymmetrical == false)
		{
			TotalWidth = DistAxisLeft + DistAxisRight;
		}
    }

	private void CalculateAxisDists()
    {
		//jeżeli symetryczne, to odległości oś obserwowana jest zawsze w połowie szerokości obiektu
		if (IsSymmetrical == true)
		{
			DistAxisLeft = 0.5 * TotalWidth;
			DistAxisRight = 0.5 * TotalWidth;
		}
    }

}

public class OthersTextBoxBindingProvider : ITextBoxBindingProvider
{
    public Binding CreateBinding(string labelName, IObstacleViewModel obstacleViewModel)
    {
		// Returns null for other view models and unknown labels; each known label gets its
		// property path and a DoubleValidation with the matching limits.
		if (obstacleViewModel is not ObstacleOthersViewModel vm)
			return null;

		var binding = new Binding() { Source = vm, };
		switch (labelName)
        {
            case "OOL":
                binding.Path = new PropertyPath(nameof(ObstacleOthersViewModel.DistAxisLeft));
				binding.ValidationRules.Add(new DoubleValidation { Min = vm.MinAxisDist, Max = vm.MaxAxisDist });
				break;

			case "OOP":
                binding.Path = new PropertyPath(nameof(ObstacleOthersViewModel.DistAxisRight));
				binding.ValidationRules.Add(new DoubleValidation { Min = vm.MinAxisDist, Max = vm.MaxAxisDist });
				break;

			case "CSP":
                binding.Path = new PropertyPath(nameof(ObstacleOthersViewModel.TotalWidth));
				binding.ValidationRules.Add(new DoubleValidation { Min = vm.MinTotalWidth, Max = vm.MaxTotalWidth });
				break;

			case "HSK":
                binding.Path = new PropertyPath(nameof(ObstacleOthersViewModel.TotalHeight));
				binding.ValidationRules.Add(new DoubleValidation { Min = vm.MinTotalHeight, Max = vm.MaxTotalHeight });
				break;

			default:
				return null;
        }
        return binding;
    }
}
