/*
 * Edits the application settings on a clone, so the shared settings instance changes only on Save.
 * Save copies the clone back, persists it, warns when results already exist, and closes the window
 * through CloseAction. Restore fills the clone with the built-in defaults, and Set as default
 * passes the clone to the defaults store. Neither of these two closes the window.
 */
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Program.State;
using System.Windows;
using System.Windows.Input;


namespace BridgeVarGen.ViewModels
{
    public class SettingsViewModel
    {
        /// <summary>
        /// The shared settings object from the service; only OnSave writes to it.
        /// </summary>
        private readonly AppSettings _original;

        public AppSettings Editable { get; }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand RestoreDataCommand { get; }
        public ICommand SetAsDefaultCommand { get; }

        /// <summary>
        /// Set by the window; while it is null, Save and Cancel close nothing.
        /// </summary>
        public Action CloseAction { get; set; }

        public SettingsViewModel()
        {
            _original = SettingsService.Instance.Settings;
            Editable = _original.Clone();

            SaveCommand = new RelayCommand(OnSave);
            CancelCommand = new RelayCommand(OnCancel);
            RestoreDataCommand = new RelayCommand(OnRestoreData);
            SetAsDefaultCommand = new RelayCommand(OnSetAsDefault);
        }
        #region methods
        private void OnSave()
        {
            // Copied into the shared instance before Save, so the persisted settings include the
            // edits.
            _original.CopyFrom(Editable);
            SettingsService.Instance.Save();

            if (AppStateManager.StateService.State.HasResults)
            {
                // Shown only when results exist, since settings changes can leave them out of
                // date.
                Core.Notifications.NotificationService.Instance.Warning("Po zmianie ustawień, wygenerowane rezultaty mogą być nieaktualne. Ponów generację");
            }
            CloseAction?.Invoke();
        }

        private void OnCancel()
        {
            // Bez zmian — po prostu zamykamy okno
            CloseAction?.Invoke();
        }

        private void OnRestoreData()
        {
            var answer = MessageBox.Show(
                "Czy przywrócić ustawienia startowe wbudowane w aplikację?",
                "Przywracanie ustawień startowych",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (answer == MessageBoxResult.Yes)
            {
                var defaults = SettingsService.Instance.LoadDefaultsToNewInstance();
                // Editable is get-only, so the defaults are copied into the same object instead of
                // replacing it.
                Editable.CopyFrom(defaults);
            }
        }

        private void OnSetAsDefault()
        {
            var answer = MessageBox.Show(
                "Czy zapisać aktualne ustawienia jako domyślne dla nowych projektów?",
                "Zapis ustawień domyślnych",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (answer == MessageBoxResult.Yes)
            {
                SettingsService.Instance.SaveDefaultsFromInstance(Editable);
            }
        }
        #endregion
    }
}
