/*
 * Builds a WPF binding from a short label code to one property of a river view model, with a
 * DoubleValidation rule. The rule is given that property's minimum and maximum as they stand when
 * the binding is made. Since doubles are copied, later changes to computed limits such as
 * DepthToRiverBottom_max do not reach an existing binding. Null is returned for any other
 * view-model type or any unrecognised code.
 */
using System.Windows;
using System.Windows.Data;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.UI.Shared.ValidationRules;

namespace BridgeVarGen.Obstacles.River.ViewModels;

public class RiverTextBoxBindingProvider : ITextBoxBindingProvider
{
    public Binding? CreateBinding(string labelName, IObstacleViewModel obstacleViewModel)
    {
        if(obstacleViewModel is not RiverObstacleViewModel riverObstacleViewModel) return null;

        // The binding's Source is set explicitly, so it does not depend on the target element's
        // DataContext.
        Binding b = new Binding();
        b.Source = riverObstacleViewModel;

        // Five codes are handled. Each one maps to a single property and that property's _min and
        // _max pair.
        switch (labelName)
        {
            case "SPL":
                b.Path = new PropertyPath("WdtShelfLeft");
                b.ValidationRules.Add(new DoubleValidation {Min = riverObstacleViewModel.WdtShelfLeft_min, Max = riverObstacleViewModel.WdtShelfLeft_max });
                break;
            case "SPP":
                b.Path = new PropertyPath("WdtShelfRight");
                b.ValidationRules.Add(new DoubleValidation { Min = riverObstacleViewModel.WdtShelfRight_min, Max = riverObstacleViewModel.WdtShelfRight_max });
                break;
            case "GWP":
                b.Path = new PropertyPath("DepthToRiverBottom");
                b.ValidationRules.Add(new DoubleValidation { Min = riverObstacleViewModel.DepthToRiverBottom_min, Max = riverObstacleViewModel.DepthToRiverBottom_max });
                break;
            case "SZW":
                b.Path = new PropertyPath("WdtWaterSurface");
                b.ValidationRules.Add(new DoubleValidation { Min = riverObstacleViewModel.WdtWaterSurface_min, Max = riverObstacleViewModel.WdtWaterSurface_max});
                break;
            case "SUN":
                b.Path = new PropertyPath("ClrAboveShelves");
                b.ValidationRules.Add(new DoubleValidation { Min = riverObstacleViewModel.ClrAboveShelves_min, Max = riverObstacleViewModel.ClrAboveShelves_max});
                break;
            default:
                return null;
        }
        return b;
    }
}
