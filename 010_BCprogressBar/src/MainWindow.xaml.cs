/*
 * Shows a progress window driven by a registry key under the current user, named by the subkey
 * path plus the folder argument. The constructor opens the key and places the window from Left and
 * Top. Loaded reads MaxTime and starts a loop that polls Val, Max and Txt into bound properties.
 * The loop ends when progress reaches 100, when the time limit passes, or when the cancel button
 * fires the token. A confirmed cancel or a timeout writes CzyAnuluj as "1" and closes, while
 * declining the cancel restarts polling with a new token.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BCprogressBar
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Deklaracje

        /// <summary>
        /// These hold the raw Val and Max values and are re-read on every poll, and progress is
        /// derived from them.
        /// </summary>
        long start;
        long total;

        /// <summary>
        /// Used as the delay between polls and awaited with the token, so a cancel during the wait
        /// ends the delay at once.
        /// </summary>
        int checkingTimeMiliSec;

        DateTime startTime;
        /// <summary>
        /// Read from MaxTime and compared with truncated elapsed minutes, so with MaxTime 2 the
        /// timeout fires only once 3 whole minutes have passed.
        /// </summary>
        long maxTimeOperationInMinutes;

        private Task RegistryReader;
        private string windowName;

        private string registrySubDirecory;
        private string registryFolder;
        /// <summary>
        /// Computed once in the constructor, and both setWindowOpeningLocation and
        /// MainWindow_Loaded branch on it.
        /// </summary>
        private bool registryPathExist;
        /// <summary>
        /// Opened writable so the loop can write CzyAnuluj, shared by every registry method and
        /// closed in CloseWindow.
        /// </summary>
        RegistryKey Regkey;

        #endregion
        // interface INotifyPropertyChanged wymagany dla funkcji binding
        #region NotifyChange
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// CallerMemberName supplies the setter's property name, so bindings to progress and
        /// infoText refresh.
        /// </summary>
        private void NotifyChange([CallerMemberName] string propertyChange = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyChange));
        }

        #endregion

        #region Dane pas i zegar

        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Integer percentage, and the polling loop runs while it differs from 100.
        /// </summary>
        public long progress
        {
            get { return _progress; }
            set { _progress = value; NotifyChange(); }
        }
        long _progress;
        public string infoText
        {
            get { return _infoText; }
            set { _infoText = value; NotifyChange(); }
        }
        string _infoText;

        /// <summary>
        /// Set by SetRestartAfterCancelValue after the cancel prompt, and when true the outer
        /// do-while in CheckIfRegistryChanged runs another pass.
        /// </summary>
        private bool restartAfterCancel { get; set; }

        #endregion

        public MainWindow(string registryFolder)
        {
            // Bindings in the XAML resolve against this window's progress and infoText.
            DataContext = this;
            this.registryFolder = registryFolder;
            checkingTimeMiliSec = 200;
            windowName = "Raport postępu";
            InitializeComponent();
            registrySubDirecory = "SOFTWARE\\DRADEREX\\pasekCDM\\";
            // Must precede setWindowOpeningLocation, which reads Regkey.
            registryPathExist = RegistryPathExists();
            setWindowOpeningLocation();
        }
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!registryPathExist)
            {
                MessageBox.Show("Błąd odczytu danych z rejestrów. Ścieżka nie istnieje. \n", windowName, MessageBoxButton.OK, MessageBoxImage.Error);
                CloseWindow();
                return;
            }
            // The token source must exist before CheckIfRegistryChanged reads tokenSource.Token.
            OpenRegistryAndGetInitialValues();
            startTime = DateTime.Now;
            restartAfterCancel = false;
            InitializeTokenSource();
            RegistryReader = CheckIfRegistryChanged();
        }

        #region Registry events
        private bool RegistryPathExists()
        {
            // OpenSubKey returns null when the key does not exist.
            Regkey = Registry.CurrentUser.OpenSubKey(registrySubDirecory + registryFolder, true);
            return Regkey != null;
        }
        private void setWindowOpeningLocation()
        {
            if (registryPathExist)
            {
                bool RegKeyLeftExists = Regkey.GetValue("Left") != null;
                bool RegKeyTopExists = Regkey.GetValue("Top") != null;
                if (RegKeyLeftExists && RegKeyTopExists)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    Left = Convert.ToDouble(Regkey.GetValue("Left").ToString());
                    Top = Convert.ToDouble(Regkey.GetValue("Top").ToString());
                }
                else
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
        }
        private void OpenRegistryAndGetInitialValues()
        {

            {
                try
                {
                    // A missing MaxTime makes ToString throw on null; the catch reports it, closes
                    // the window and rethrows out of the Loaded handler.
                    string howLong = Regkey.GetValue("MaxTime").ToString();
                    maxTimeOperationInMinutes = Convert.ToInt64(howLong);
                    SetDataFromRegistry();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd odczytu danych z rejestrów na starcie. \n" + ex, windowName, MessageBoxButton.OK, MessageBoxImage.Error);
                    CloseWindow();
                    throw;
                }
            }
        }
        private void SetDataFromRegistry()
        {
            string startFromRegistry = Regkey.GetValue("Val").ToString();
            string totalFromRegistry = Regkey.GetValue("Max").ToString();
            // Txt is optional and becomes empty, while a missing Val or Max throws.
            string InfoTxtFromRegistry = (Regkey.GetValue("Txt") != null) ? Regkey.GetValue("Txt").ToString() : "";

            start = Convert.ToInt64(startFromRegistry);
            total = Convert.ToInt64(totalFromRegistry);
            // Truncating integer percent, for example Val 37 and Max 120 give 3700 / 120 = 30, and
            // Max 0 gives 0.
            progress = (total != 0) ? start * 100 / total : 0;
            infoText = InfoTxtFromRegistry;
        }

        #endregion

        #region Threads
        public async Task CheckIfRegistryChanged()
        {
            do
            {
                // Read fresh on each outer pass because declining a cancel replaces tokenSource.
                var token = tokenSource.Token;
                restartAfterCancel = false;
                try
                {
                    while (progress != 100 && !token.IsCancellationRequested)
                    {
                        // The read is marshalled back to the UI thread, so the registry access and
                        // property updates run there.
                        await Task.Run(() =>
                        {
                            Application.Current.Dispatcher.Invoke(
                                DispatcherPriority.Normal,
                                new Action(() => SetDataFromRegistry())
                                );
                        });

                        await Task.Delay(checkingTimeMiliSec, token);

                        var passedTime = GetPassedTime();
                        // Elapsed whole minutes must exceed the limit, not just reach it.
                        if (passedTime > maxTimeOperationInMinutes)
                        {
                            MessageBox.Show($"Przekroczono maksymalny czas operacji.", windowName, MessageBoxButton.OK, MessageBoxImage.Error);
                            // Written on timeout and on a confirmed cancel, but not when progress
                            // reaches 100.
                            Regkey.SetValue("CzyAnuluj", "1");
                            CloseWindow();
                            return;
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        // A cancel seen at the loop condition is thrown so it reaches the same
                        // catch as a cancel during the delay.
                        token.ThrowIfCancellationRequested();
                    }
                    else CloseWindow();
                }
                catch (OperationCanceledException ex)
                {
                    {
                        // Yes confirms the stop and No resumes polling.
                        MessageBoxResult result = MessageBox.Show("Czy na pewno przerwać działanie programu?", windowName, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                        Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.Normal,
                            new Action(() => SetRestartAfterCancelValue(result))
                            );
                    }

                    // False after Yes, and also after any other result, because each pass resets
                    // the flag at the top.
                    if (restartAfterCancel == false)
                    {
                        MessageBox.Show($"Przerwano działanie programu.\n" + ex.Message, windowName, MessageBoxButton.OK, MessageBoxImage.Information);

                        tokenSource.Dispose();
                        Regkey.SetValue("CzyAnuluj", "1");
                        CloseWindow();
                    }
                    else Application.Current.Dispatcher.Invoke(
                        DispatcherPriority.Normal,
                        new Action(() => InitializeTokenSource())
                        );
                }
            } while (restartAfterCancel);
        }

        private long GetPassedTime()
        {
            DateTime actualTime = DateTime.Now;
            // Truncates to whole minutes, so 2.9 minutes counts as 2.
            return (long)(actualTime - startTime).TotalMinutes;
        }
        private void BT_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }
        }

        #endregion

        #region Small methods
        private void CloseWindow()
        {
            // Regkey is null when the key was not found, so only an opened key is closed.
            if (Regkey != null) Regkey.Close();
            this.Close();
        }
        private void SetRestartAfterCancelValue(MessageBoxResult result)
        {
            if (result == MessageBoxResult.Yes) restartAfterCancel = false;
            if (result == MessageBoxResult.No) restartAfterCancel = true;
        }
        private void InitializeTokenSource()
        {
            tokenSource = new CancellationTokenSource();
        }
        
        #endregion
    }
}
