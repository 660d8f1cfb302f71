/*
 * Starts the progress window only when a first command-line argument is given; it becomes the
 * registry folder to watch, and without it the application shuts down at once.
 */
using System.Linq;
using System.Windows;

namespace BCprogressBar
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A missing first argument becomes an empty string, which leads to the shutdown
            // branch.
            string katalogParametrow = e.Args.Count() > 0 ? e.Args[0] : "";
            if (katalogParametrow != "")
            {
                var win = new MainWindow(katalogParametrow);
                win.Show();
            }
            else
            {
                Application.Current.Shutdown();
            }
        }
    }
}
