/*
 * Settings dialog that creates its own SettingsViewModel as data context and passes it the
 * window's Close method, so the view model can close the dialog. It keeps a running count of
 * active validation errors. A click on the grid background moves keyboard focus to the grid,
 * except when the click is on text.
 */
using BridgeVarGen.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace BridgeVarGen.View
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {

        private int errorCount = 0;

        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                errorCount++;
            else
                errorCount--;
        }
        public SettingsWindow()
        {
            InitializeComponent();

            SettingsViewModel settingsVM = new SettingsViewModel();
            // Assigned before the view model becomes the DataContext, so the close action is
            // already in place once bindings are active.
            settingsVM.CloseAction = this.Close;
            DataContext = settingsVM;

        }
        /// <summary>
        /// Clicking empty grid area focuses the grid and takes focus away from any edited TextBox;
        /// clicks on a TextBlock or TextBox are left alone.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is TextBlock || e.OriginalSource is TextBox)
                return;

            (sender as IInputElement).Focus();
        }

    }
}
