/*
 * Supplies a WPF Binding for a given label name and obstacle view model.
 */
using System.Windows.Data;
using BridgeVarGen.Core.ViewModels;


namespace BridgeVarGen.Core.Drawing
{
    public interface ITextBoxBindingProvider
    {
        Binding CreateBinding(string labelName, IObstacleViewModel obstacleViewModel);
    }
}
