namespace BridgeVarGen.Core.Errors;
/// <summary>
/// Definicje kodów błędów technicznych aplikacji.
/// Kody wykorzystywane są w wyjątkach <see cref="GeneratorException"/>
/// oraz w walidacji <see cref="Guard"/>.
/// </summary>
public static class ErrorCodes
{
    /// <summary>Odwołanie do obiektu, który jest null.</summary>
    public const string NullReference = "ERR_NULL_REFERENCE";

    /// <summary>Plik nie istnieje.</summary>
    public const string FileNotFound = "ERR_FILE_NOT_FOUND";

    /// <summary>Naruszenie warunków logicznych lub nieprawidłowa wartość.</summary>
    public const string InvalidValue = "ERR_INVALID_VALUE";

    /// <summary>Nieprawidłowa kolekcja (pusta / uszkodzona / niezgodna).</summary>
    public const string InvalidCollection = "ERR_INVALID_COLLECTION";

    /// <summary>Nieprawidłowa operacja dla danego stanu systemu.</summary>
    public const string InvalidOperation = "ERR_INVALID_OPERATION";

    /// <summary>Błąd odczytu lub zapisu pliku JSON.</summary>
    public const string JsonLoadFailed = "ERR_JSON_LOAD_FAILED";

    /// <summary>Katalog nie istnieje.</summary>
    public const string DirectoryNotFound = "ERR_DIRECTORY_NOT_FOUND";

    /// <summary>Błąd podczas odczytu pliku CSV.</summary>
    public const string CsvReadError = "ERR_CSV_READ";

    /// <summary>Nieprawidłowa struktura danych CSV.</summary>
    public const string InvalidCsvStructure = "ERR_CSV_STRUCTURE";

    /// <summary>Nieprawidłowa wartość w danych CSV.</summary>
    public const string InvalidCsvValue = "ERR_CSV_VALUE";

    /// <summary>Stan obiektu niezgodny z oczekiwanym (state machine).</summary>
    public const string InvalidState = "ERR_INVALID_STATE";

    /// <summary>Próba dodania elementu z już istniejącym kluczem.</summary>
    public const string DuplicateKey = "ERR_KEY_DUPLICATE";

    /// <summary>
    /// Codes are compared as strings, so changing a value breaks any code or logs that match on the
    /// old text.
    /// </summary>
    public const string InvalidImage = "ERR_INVALID_IMAGE";

    /// <summary>Ogólny, krytyczny błąd aplikacji (fail-safe).</summary>
    public const string CriticalDataError = "ERR_CRITICAL";

    /// <summary>Nieprawidłowa lub niedozwolona ścieżka do pliku/katalogu.</summary>
    public const string InvalidPath = "ERR_INVALID_PATH";

    /// <summary>Nieprawidłowe dane wejściowe.</summary>
    public const string InvalidData = "ERR_INVALID_DATA";

    /// <summary>Nieprawidłowy typ danych.</summary>
    public const string InvalidType = "ERR_INVALID_TYPE";

    /// <summary>Nieobsługiwana wersja projektu.</summary>
    public const string UnsupportedProjectVersion = "ERR_UNSUPPORTED_PROJECT_VERSION";

}
