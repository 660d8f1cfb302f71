namespace BridgeVarGen.Core.Models
{
    /// <summary>
    /// Określa źródło danych wykorzystywane do pracy programu.
    /// </summary>
    public enum DataReading
    {
        /// <summary>
        /// Większość danych jest odczytywana z Bridgecadu. Dane dotyczące zebrań okna pochodzą z pliku JSON.
        /// </summary>
        BridgeCadJSON = 0,

        /// <summary>
        /// Większość danych przechowywana jest w pliku JSON. Pliku mogły zostać stworzone przez program BridgeCad.
        /// </summary>
        JSON = 1,

        /// <summary>
        /// Odczyt danych testowych.
        /// </summary>
        Test = 2,

        /// <summary>
        /// Tryb Empty. Używany przy starcie tryby Windows, gdy nie ma żadnych danych.
        /// Odczyt plików JSON startowych i ostatnio używanych. 
        /// </summary>
        EmptyWindows,
    }

}
