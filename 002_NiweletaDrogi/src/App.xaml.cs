/*
 * Creates and shows the main window when the application starts, through the Startup event
 * handler.
 */
using System.Windows;

namespace NiweletaDrogi
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var win = new MainWindow();
            win.Show();
        }
    }
}
