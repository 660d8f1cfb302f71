using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.View
{
    /// <summary>
    /// Interaction logic for ObstacleWindow.xaml
    /// </summary>
    public partial class ObstacleWindow : Window
    {
        public ObstacleWindow()
        {
            // Has no logic beyond loading its XAML.
            InitializeComponent();
        }
    }
}
