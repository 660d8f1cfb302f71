/*
 * Builds WPF bindings for labelled text boxes of the canyon view model. Each known label maps to
 * one property plus a DoubleValidation set to that property's current range. Any other label, or a
 * view model of another type, yields null. The view model's constructor registers this provider
 * with TextBoxBindingProviderFactory.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.ViewModels;
using BridgeVarGen.UI.Shared.ValidationRules;

namespace BridgeVarGen.Obstacles.Canyon.ViewModels
{
    public class CanyonTextBoxBindingProvider : ITextBoxBindingProvider
    {
        public Binding? CreateBinding(string labelName, IObstacleViewModel obstacleViewModel)
        {
            if (obstacleViewModel is not CanyonObstacleViewModel vm) return null;

            // The source is the view model itself; each case sets only the path and its rule.
            var binding = new Binding() { Source = vm };

            switch (labelName)
            {
                case "SPL":
                    binding.Path = new PropertyPath(nameof(CanyonObstacleViewModel.WdtShelfLeft));
                    // Min and Max are copied when the binding is created, so a range that depends
                    // on the model, such as DepthToBottom_max or WdtUp_min, stays as it was at
                    // that moment.
                    binding.ValidationRules.Add(new DoubleValidation() { Min = vm.WdtShelfLeft_min, Max = vm.WdtShelfLeft_max });
                    break;

                case "SPP":
                    binding.Path = new PropertyPath(nameof(CanyonObstacleViewModel.WdtShelfRight));
                    binding.ValidationRules.Add(new DoubleValidation() { Min = vm.WdtShelfRight_min, Max = vm.WdtShelfRight_max });
                    break;
                case "GDJ":
                    binding.Path = new PropertyPath(nameof(CanyonObstacleViewModel.DepthToBottom));
                    binding.ValidationRules.Add(new DoubleValidation() { Min = vm.DepthToBottom_min, Max = vm.DepthToBottom_max });
                    break;
                case "SGJ":
                    binding.Path = new PropertyPath(nameof(CanyonObstacleViewModel.WdtUp));
                    binding.ValidationRules.Add(new DoubleValidation() { Min = vm.WdtUp_min, Max = vm.WdtUp_max });
                    break;
                case "SUN":
                    binding.Path = new PropertyPath(nameof(CanyonObstacleViewModel.ClrAboveShelves));
                    binding.ValidationRules.Add(new DoubleValidation() { Min = vm.ClrAboveShelves_min, Max = vm.ClrAboveShelves_max });
                    break;
                // Labels not listed here, including any for the shelf levels or slopes, get no
                // binding from this provider.
                default:
                    return null;
            }

            return binding;
        }
    }
}
