/*
 * Builds a WPF binding for a text box from its label name, pointing at a property of a railway
 * obstacle view model and attaching a numeric range check whose bounds are read from that same
 * view model. It returns null when the view model is not a RailwayObstacleViewModel or when the
 * label is not recognised. Some labels target the view model's own properties, while others reach
 * into its TrenchLeft or TrenchRight objects through a dotted property path.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.UI.Shared.ValidationRules;
using System.Windows;
using System.Windows.Data;

namespace BridgeVarGen.Obstacles.Railway.ViewModels;

public class RailwayTextBoxBindingProvider : ITextBoxBindingProvider
{
    /// <summary>
    /// Callers must treat a null result as meaning no binding exists for this label.
    /// </summary>
    public Binding? CreateBinding(string labelName, IObstacleViewModel obstacleViewModel)
    {
        if (obstacleViewModel is not RailwayObstacleViewModel railwayVM)
        {
            return null; // Ensure correct type
        }

        // Setting Source makes the path resolve against railwayVM rather than against the text
        // box's DataContext.
        var binding = new Binding
        {
            Source = railwayVM
        };
        // Labels are matched by exact, case-sensitive string comparison, so "sun" would fall
        // through to the default case.
        switch (labelName)
        {
            //RailwayObstacleViewModel
            case "SUN":
                // The label SUN maps to a property whose name differs from the label.
                binding.Path = new PropertyPath("DistanceGaugeSuperstructure");
                // The Min and Max values are taken from the view model at the moment the binding
                // is built.
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.SUN_min , Max = railwayVM.SUN_max});
                break;
            case "Sp":
                binding.Path = new PropertyPath("Sp");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.Sp_min, Max = railwayVM.Sp_max });
                break;
            case "Dp":
                binding.Path = new PropertyPath("Dp");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.Dp_min, Max = railwayVM.Dp_max });
                break;
            case "HPt":
                binding.Path = new PropertyPath("HPt");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.Hpt_min, Max = railwayVM.Hpt_max });
                break;
            case "SeL":
                binding.Path = new PropertyPath("SeL");
                // SeL and SeP both use the Se_min and Se_max bounds, so the two fields are checked
                // against the same range.
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.Se_min, Max = railwayVM.Se_max });
                break;
            case "SeP":
                binding.Path = new PropertyPath("SeP");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.Se_min, Max = railwayVM.Se_max });
                break;
            case "XPt":
                binding.Path = new PropertyPath("XPt");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.XPt_min, Max = railwayVM.XPt_max });
                break;
            //TRENCH LEFT
            //TrenchLeftViewModel
            case "RLd":
                // WPF resolves the dotted path by reading TrenchLeft on the source first and then
                // BottomWidth on that object.
                binding.Path = new PropertyPath("TrenchLeft.BottomWidth");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchLeft.BotWidth_min, Max = railwayVM.TrenchLeft.BotWidth_max });
                break;
            //TrenchLeftViewModel
            case "RLN":
                binding.Path = new PropertyPath("TrenchLeft.TerrainLevel");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchLeft.TerrainLev_min, Max = railwayVM.TrenchLeft.TerrainLev_max });
                break;
            //TrenchLeftViewModel
            case "RLH":
                binding.Path = new PropertyPath("TrenchLeft.BottomLevel");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchLeft.BotLev_min, Max = railwayVM.TrenchLeft.BotLev_max });
                break;
            //TRENCH RIGHT
            //TrenchRightViewModel
            case "RPd":
                binding.Path = new PropertyPath("TrenchRight.BottomWidth");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchRight.BotWidth_min, Max = railwayVM.TrenchRight.BotWidth_max });
                break;
            //TrenchRightViewModel
            case "RPN":
                binding.Path = new PropertyPath("TrenchRight.TerrainLevel");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchRight.TerrainLev_min, Max = railwayVM.TrenchRight.TerrainLev_max });
                break;
            //TrenchRightViewModel
            case "RPH":
                binding.Path = new PropertyPath("TrenchRight.BottomLevel");
                binding.ValidationRules.Add(new DoubleValidation() { Min = railwayVM.TrenchRight.BotLev_min, Max = railwayVM.TrenchRight.BotLev_max });
                break;
            // An unknown label returns null instead of a binding that has no path.
            default:
                return null;
        }
        return binding;
    }
}
