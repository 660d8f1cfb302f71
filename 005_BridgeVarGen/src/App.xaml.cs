using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Core.Startup;
using BridgeVarGen.Generator.Services;
using BridgeVarGen.Dto;
using BridgeVarGen.Program.State;
using BridgeVarGen.Services;
using BridgeVarGen.View;
using BridgeVarGen.ViewModels;
using Microsoft.Win32;

using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Services;
using System.Windows.Threading;

namespace BridgeVarGen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {

        #region PUBLIC STATIC PROPERTIES
        
        /// <summary>
        /// Kontekst uruchomienia aplikacji (BridgeCAD / Standalone).
        /// Przechowuje dane wejściowe potrzebne do późniejszej inicjalizacji ViewModelu.
        /// </summary>
        public static StartupContext StartupContext { get; private set; } = new StartupContext();

        public static ProgramMode ProgramWorkingMode { get; set; } = ProgramMode.BridgeGenerator;

        #endregion


        #region STATIC FIELDS and PROPERTIES

        /// <summary>
        /// Predefiniowane nazwy plików JSON przechowujące dane o oknie i o strojeniu.
        /// </summary>
        public const string WindowDataFileName = "BridgeVarGenWindowData.json";

        public const string DrawingDataFileName = "BridgeVarGenDrawingData.json";


        /// <summary>
        /// Nazwa katalogu w katalogu ApplicationData przechowujący domyślne pliki startowe.
        /// </summary>
        public const string AppDataCatName = "BridgeVarGen";

        /// <summary>
        /// Nazwa pliku startowe 
        /// </summary>
        public const string SettingsFileName = "settings.csv";



        /// <summary>
        /// Rejestr do komunikacji.
        /// </summary>
        public const string RegistrySubDirectory = @"SOFTWARE\DRADEREX\WymianaZBeStCAD\BridgeVarGen\";

        public const string BridgeCatNameInProj = "Mosty";

        public static char decimalSeparator;
        #endregion


        public App()
        {
        }

        #region INSTANCE FIELDS and PROPERTIES

        public string DrawingDataPath { get ; set; }

        public string WindowDataPath { get ; set; }

        #endregion

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Order matters. The startup mode fills StartupContext, InitializePaths reads
            // LaunchedByBC and the BC names from it, and the CSV service and logger need
            // AppDataSavingDirectory.
            InitializeStartupMode(e.Args);

            InitializeTestMode();

            InitializePaths();

            InitializeAppStateManager();

            InitializeCSVservice();

            InitializeAppLogger();

            
            // Can be null only for an unmapped DataReading value. CreateMainViewModel skips the
            // null check only for EmptyWindows.
            IDataService dataService = CreateDataService();

            var mainVm = CreateMainViewModel(dataService);

            ShowMainWindow(mainVm);


        }

        /// <summary>
        /// base.OnStartup raises the Startup event, so Application_Startup (paths, state, CSV
        /// service, logger, view models, shown MainWindow) runs inside it; the Settings
        /// initialization at its end sees the filled paths and comes before any job reads them.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Rejestruje kodowanie Win-1250, aby nie wystąpił problem wyjątek 
            // Zarejestruj providera kodowań - MUSI być przed użyciem Encoding.GetEncoding(1250)
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Overriding LanguageProperty makes WPF bindings format numbers and dates with the
            // user's culture instead of the default en-US.
            var culture = CultureInfo.CurrentCulture;
            FrameworkElement.LanguageProperty.OverrideMetadata(
            typeof(FrameworkElement),
            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(culture.IetfLanguageTag))
            );

            // zainicjowałem decimalSeparator używanym przy TextBox
            decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];


            #region Rejestracja walidacji do TextBox

            // Rejestracja dla wszystkich TextBox w aplikacji
            EventManager.RegisterClassHandler(
            typeof(TextBox),
            UIElement.PreviewMouseLeftButtonDownEvent,
            new MouseButtonEventHandler(TextBox_SelectivelyIgnoreMouseButton),
            true);

            // handledEventsToo is true here, so the text is selected even when a control has
            // already marked focus as handled.
            EventManager.RegisterClassHandler(
            typeof(TextBox),
            UIElement.GotKeyboardFocusEvent,
            new RoutedEventHandler(SelectAllText),
            true);

            // Registered without handledEventsToo, so an Enter that a control has already handled
            // does not move focus.
            EventManager.RegisterClassHandler(
                typeof(TextBox),
                TextBox.KeyUpEvent,
                new KeyEventHandler(TextBox_KeyUp));

            #endregion

            // Both handlers end in HandleCriticalException. The dispatcher one covers UI-thread
            // exceptions and can mark them handled. The AppDomain one sees exceptions from other
            // threads, where the process still ends.
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            base.OnStartup(e);

            //inicjuje statyczny Instance  Settings.
            Generator.Settings.SettingsService.Instance.Initialize(StartupContext.AppDataSavingDirectory, SettingsFileName, StartupContext.BCProjectDirectory);
        }

        #region METHODS

        /// <summary>
        /// Określa tryb uruchomienia aplikacji na podstawie liczby argumentów
        /// oraz ich zawartości.
        /// </summary>
        /// <param name="args">Argumenty przekazane do aplikacji przy starcie.</param>
        /// <remarks>
        /// Aktualnie obsługiwane są dwa tryby:
        /// <list type="bullet">
        /// <item>
        /// <description><b>BridgeCAD</b> – uruchomienie przez program BridgeCAD</description>
        /// </item>
        /// <item>
        /// <description><b>Windows</b> – standardowe uruchomienie aplikacji</description>
        /// </item>
        /// </list>
        /// </remarks>
        private void InitializeStartupMode(string[] args)
        {
            // Any other argument count or value, including no arguments, falls back to Windows
            // mode.
            if (args.Length == 1 && args[0] == "1")
            {
                InitializeBCMode();

                
            }
            else
            {

                InitializeWindowsMode();
            }

           
        }

        private void InitializeBCMode()
        {
            //ustawienia startowe flagi klucze

            StartupContext.LaunchedByBC = true;

            // The key is opened read-only. A missing key gives null rather than an exception and
            // leads to empty mode.
            using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(RegistrySubDirectory))
            {
                if (key != null)
                {
                    StartupContext.BCDataPath = key.GetValue("BCDataPath")?.ToString();
                    StartupContext.BCTemplateName = key.GetValue("BCTemplateName")?.ToString();
                    StartupContext.BCProjectDirectory = key.GetValue("BCProjectDirectory")?.ToString();
                    StartupContext.BCBridgeName = key.GetValue("BCBridgeName")?.ToString();

                    // A non-empty BCDataPath takes priority over the project directory. When it is
                    // empty, the bridge's own WindowData file in the project is tried instead.
                    if (!string.IsNullOrEmpty(StartupContext.BCDataPath))
                    {
                        StartupContext.DataReadingMode = DataReading.BridgeCadJSON;

                        StartupContext.JsonFilePath = StartupContext.BCDataPath;

                        StartupContext.CreatedByBC = true;

                        return;
                    }
                    else
                    {

                        InitializeExistingProjectMode();
                    }
                }
                else
                {
                    // Nie znaleziono klucza rejestru – nie wiemy czy obiekt istnieje ani czy jest zapisany w projekcie 
                    // Wykorzystuje tryb safe start
                    InitializeEmptyMode();
                }
            }
        }

        private void InitializeExistingProjectMode()
        {
            // Po uruchomieniu w trybie BC nie wiemy czy obiekt jest utworzony czy jest nowym obiektem.
            // Nie wiemy czy plik BVJ obiektu istnieje.
            // Na tym etapie wymagania w ścieżce projektowej.

            if (string.IsNullOrEmpty(StartupContext.BCProjectDirectory))
            {
                /// nie mamy nawet projektu, a co dopiero bridge. 
                /// tworze safe start
                InitializeEmptyMode();

                return;
            }

            // Throws when the project directory is known but the bridge name is missing, so such a
            // start fails instead of falling back to empty mode.
            Guard.StringNotEmpty(StartupContext.BCBridgeName, "ERR_INVALID_OPERATION", "Brak nazwy obiektu mostowego.");

            // restore obiektu z bvj

            // czy plik bvj istnieje
            // jesli tak wczytuje jesli nie tworzy nowy 
            StartupContext.JsonFilePath = Path.Combine(
            StartupContext.BCProjectDirectory,
            BridgeCatNameInProj,
            StartupContext.BCBridgeName,
            WindowDataFileName);

            if (File.Exists(StartupContext.JsonFilePath))
            {
                StartupContext.DataReadingMode = DataReading.JSON;
            }
            else
            {
                /// brak danych do odczytu BvgData.json
                /// tworzę safe start
                InitializeEmptyMode();


                return;
            }
        }
        /// <summary>
        /// Inicjalizuje aplikację w trybie emptyBC.
        /// Aplikacja uruchamiana jest z pustymi zasobami czyli brakuje pliku JSON
        /// </summary>
        private void InitializeEmptyMode()
        {
            //Nie znaleziono żadnego pliku do wczytania, wiec ustawiam tryb safe start.
            // Taki tryb nie powoduje wyjątków i uruchamia się zwracając pustą tabelę lub bez zadanych elementów.
            StartupContext.DataReadingMode = DataReading.EmptyWindows;

            // Clears any path set earlier, so CreateMainViewModel never loads a file in this mode.
            StartupContext.JsonFilePath = null;
        }

        private void InitializeWindowsMode()
        {

            //ustawienia startowe flagi klucze
            StartupContext.LaunchedByBC = false;

            // Resets the BC values so that path selection and Settings treat this as a standalone
            // start.
            StartupContext.BCDataPath = null;

            StartupContext.BCTemplateName = null;

            StartupContext.BCProjectDirectory  = null;

            StartupContext.BCBridgeName = null;

            InitializeEmptyMode();
        }

        private void InitializeTestMode()
        {
        }

        private void InitializePaths()
        {
            // The template name only affects this directory when launched by BC, for example
            // ApplicationData\DRADEREX\<template>\BridgeVarGen.
            StartupContext.AppDataSavingDirectory = Give_AppDataSavingDirectory();
            Guard.DirectoryExists(StartupContext.AppDataSavingDirectory);


            StartupContext.DrawingDataSavingPath = Give_DrawingDataFilePath();
            Guard.StringNotEmpty(StartupContext.DrawingDataSavingPath, "ERR_INVALID_OPERATION", "Nie ustawiono ścieżki pliku DrawingData.");
           

            StartupContext.WindowDataSavingPath = Give_WindowDataFilePath();
            Guard.StringNotEmpty(StartupContext.WindowDataSavingPath, "ERR_INVALID_OPERATION", "Nie ustawiono ścieżki pliku WindowData.");
            
        }

        private void InitializeAppStateManager()
        {
            // Instancja używana w cyklu życia programu.
            // Ustawienia globalne dla całej aplikacji powinny być traktowane jako obiekt z cyklem życia równym cyklowi życia aplikacji.
            AppStateManager.StateService = new ApplicationStateService();

            // Called after StateService is assigned, which reads the StartupContext already filled
            // in above.
            AppStateManager.StateService.InitializeFromStartupContext();



        }

        private void InitializeCSVservice()
        {
            CsvServiceManager.CsvService = new CsvDataService(StartupContext.AppDataSavingDirectory);
        }

        private void InitializeAppLogger()
        {
            var appLogger = new AppLogger();

            appLogger.Initialize(StartupContext.AppDataSavingDirectory);

            LogService.Instance = appLogger;
        }





        private IDataService CreateDataService()
        {
            // Odczyt danych początkowych w zależności od startupMode
            // Tu podejmowane są decyzje o wyborze IDataService.

            IDataService? dataService = StartupContext.DataReadingMode switch
            {
                DataReading.BridgeCadJSON => new JsonBCDataService(),

                DataReading.JSON => new JsonAppDataService(),

                DataReading.Test => new TestDataService(),

                DataReading.EmptyWindows => new JsonAppDataService(),

                _ => null


            };

            return dataService;

        }

        private void ShowMainWindow(MainViewModel vm)
        {
            // przyda się jak coś.
            Guard.NotNull(vm, "ERR_NULL_REFERENCE", "MainViewModel jest nullem.");


            MainWindow mainWindow = new MainWindow
            {
                DataContext = vm
            };

            mainWindow.Show();
        }


        /// <summary>
        /// Tworzy instancję MainViewModel na podstawie DataReading i przekazanego IDataService.
        /// </summary>
        private MainViewModel CreateMainViewModel(IDataService dataService)
        {
            // In EmptyWindows mode a null data service is accepted, although CreateDataService
            // returns a JsonAppDataService for it.
            if (StartupContext.DataReadingMode != DataReading.EmptyWindows) 
            {
                Guard.NotNull(dataService, "ERR_NULL_REFERENCE", "IDataService jest nullem.");
            }

            ProjectSaveService projectSaveService = new ProjectSaveService(dataService);


            // Tworzymy instancję MainViewModel na podstawie trybu uruchomienia
            var vm = new MainViewModel(dataService, projectSaveService);

            switch (StartupContext.DataReadingMode)
            {
                case DataReading.EmptyWindows:
                    vm.NewProject();
                    break;

                case DataReading.BridgeCadJSON:
                case DataReading.JSON:

                    //ostawtni raz sprawdzam zmienna json plik
                    Guard.NotNullOrWhiteSpace(StartupContext.JsonFilePath, "ERR_INVALID_PATH", "Nie ustawiono ścieżki pliku JSON.");
                    
                    // Checked again here because the file may have been removed since the mode was
                    // chosen.
                    Guard.FileExists(StartupContext.JsonFilePath);

                    vm.Load(StartupContext.JsonFilePath);

                    break;
                case DataReading.Test:
                    // Test mode loads with no path, so the data service itself has to supply the
                    // data.
                    vm.Load(null);
                    break;

                default:

                    vm.NewProject();
                    break;
                    

               
            }
            return vm;

        }

        /// <summary>
        /// A GeneratorException that is not critical only shows a notification and the app keeps
        /// running. Every other exception shows a message box and shuts the app down.
        /// </summary>
        private void HandleCriticalException(Exception ex)
        {
             
            // Null-conditional, because an exception can arrive before InitializeAppLogger has
            // assigned the logger.
            LogService.Instance?.Fatal(ex.ToString());

            if (ex is GeneratorException ge && !ge.IsCritical)
            {   
                NotificationService.Instance.Error(ge.Message);
            
            }
            else
            {
                NotificationService.Instance.Error(ex.Message);

                MessageBox.Show(ex.Message, "Błąd krytyczny (zamknięcie aplikacji)", MessageBoxButton.OK, MessageBoxImage.Error);
                Current.Shutdown();
            }

        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleCriticalException(e.Exception);
            // Marked handled so WPF does not end the process itself, leaving the decision to
            // HandleCriticalException.
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
            {
               HandleCriticalException(ex);
            }
        }

        /// <summary>
        /// Creates the key when it is missing. Any failure is swallowed, so callers get no signal
        /// that the write failed.
        /// </summary>
        public static void SetRegistryValue(string valueName, object value)
        {
            try
            {
                using var explorer = Registry.CurrentUser.CreateSubKey(RegistrySubDirectory);
                if (explorer != null)
                {
                    explorer.SetValue(valueName, value);
                }
            }
            catch (Exception)
            {
            }


        }

        private string Give_AppDataSavingDirectory()
        {
            string? dir = null;

            if (StartupContext.LaunchedByBC && !string.IsNullOrEmpty(StartupContext.BCTemplateName))
            {
                // Nazwa szablonu wykorzystywana jest w ścieżce zapisu Windowsowym ApplicationData.

                dir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "DRADEREX",
                StartupContext.BCTemplateName,
                AppDataCatName);
            }
            else
            {
                dir = Path.Combine(
               Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
               AppDataCatName);
            }

            // CreateDirectory also creates any missing parent folders. The following Guard throws
            // when creation still did not produce the directory.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);

                Guard.DirectoryExists(dir);
            }




            return dir;
        }

        private string Give_DrawingDataFilePath()
        {
            // The project directory has to exist on disk and the bridge name has to be set. Otherwise the file falls back to
            // ApplicationData\BridgeVarGen, even when launched by BC with a template-specific data
            // directory.
            if (StartupContext.LaunchedByBC
            && !string.IsNullOrWhiteSpace(StartupContext.BCProjectDirectory)
            && Directory.Exists(StartupContext.BCProjectDirectory)
            && !string.IsNullOrWhiteSpace(StartupContext.BCBridgeName))
            {
                return Path.Combine(
                    StartupContext.BCProjectDirectory,
                    BridgeCatNameInProj,
                    StartupContext.BCBridgeName!,
                    DrawingDataFileName
                );
            }

            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AppDataCatName,
                DrawingDataFileName
            );
        }

        private string Give_WindowDataFilePath()
        {
            if (StartupContext.LaunchedByBC
            && !string.IsNullOrWhiteSpace(StartupContext.BCProjectDirectory)
            && Directory.Exists(StartupContext.BCProjectDirectory)
            && !string.IsNullOrWhiteSpace(StartupContext.BCBridgeName))
            {
                return Path.Combine(
                    StartupContext.BCProjectDirectory,
                    BridgeCatNameInProj,
                    StartupContext.BCBridgeName!,
                    WindowDataFileName
                );
            }

            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AppDataCatName,
                WindowDataFileName
            );
        }

        #endregion


        #region EVENT HANDLERS


        /// <summary>
        /// A first click on an unfocused TextBox only focuses it and is swallowed, so the caret is
        /// not placed and the select-all from focus stays.
        /// </summary>
        private static void TextBox_SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Skip if the TextBox is already focused and not fully hit tested
            var textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            if (textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            // Matched by type name because TextBoxView is an internal WPF type that cannot be
            // referenced directly.
            if (e.OriginalSource.GetType().Name != "TextBoxView")
            {
                // Ignore if the mouse didn't start in the text box area itself
                return;
            }

            e.Handled = true;
            textBox.Focus();
        }

        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }


        /// <summary>
        /// Handles enter key in textboxes so that focus moves to the next control.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = (TextBox)sender;
                // Wrapped lets focus return to the first control after the last one.
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next) { Wrapped = true });
            }
        }

        #endregion

    }
}
