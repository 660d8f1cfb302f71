/*
 * Code-behind for a WPF window whose content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.Obstacles.Road.View.Layers;

public partial class RoadLayersView : Window
{
    public RoadLayersView()
    {
        InitializeComponent();
    }
}
