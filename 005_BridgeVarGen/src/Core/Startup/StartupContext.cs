namespace BridgeVarGen.Core.Startup
{
    /// <summary>
    /// Reprezentuje kontekst uruchomienia aplikacji.
    /// Przechowuje stan potrzebny do późniejszej inicjalizacji ViewModelu.
    /// </summary>
    public class StartupContext
    {
        /// <summary>
        /// Tryb odczytu danych przy uruchomieniu aplikacji.
        /// </summary>
        public BridgeVarGen.Core.Models.DataReading DataReadingMode { get; set; }

        /// <summary>
        /// Path of the JSON file to load at startup. Null in EmptyWindows mode, because nothing is
        /// read and a new project is created.
        /// </summary>
        public string JsonFilePath { get; set; }


        /// <summary>
        /// True only when the process was started with the single argument "1".
        /// </summary>
        public bool LaunchedByBC { get; set; }

        /// <summary>
        /// Set only when the registry gives a non-empty BCDataPath, in which case that path is read
        /// in BridgeCadJSON mode.
        /// </summary>
        public bool CreatedByBC {  get; set; }

        public string BCDataPath {  get; set; }
        public string BCTemplateName {  get; set; }

        /// <summary>
        /// Katalog projektu BC z którego uruchomiono aplikację
        /// </summary>
        public string BCProjectDirectory { get; set; }

        /// <summary>
        /// Nazwa mostu 
        /// </summary>
        public string BCBridgeName { get; set; }

        /// <summary>
        /// Ścieżka katalogu w którym będą zapisywane pliki startowe i strojenie okna
        /// </summary>
        public string AppDataSavingDirectory { get; set; }

        /// <summary>
        /// When launched by BC with an existing project directory, points into that project's
        /// bridge folder; otherwise into ApplicationData.
        /// </summary>
        public string DrawingDataSavingPath { get; set; }

        public string WindowDataSavingPath { get; set; }
    }

}
