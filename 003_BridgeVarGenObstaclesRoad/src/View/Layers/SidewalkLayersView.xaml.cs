/*
 * Code-behind for a WPF window; InitializeComponent builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.Obstacles.Road.View.Layers;

public partial class SidewalkLayersView : Window
{
    public SidewalkLayersView()
    {
        InitializeComponent();
    }
}
