/*
 * Checks runtime conditions and, when one fails, stops the caller by throwing a
 * GeneratorException. Every public method tests a single condition and hands a failure to the
 * private Throw helper. Throw writes "[code] message" to LogService.Instance, skipping this when
 * no logger is set. It then shows the message to the user through
 * NotificationService.Instance.Error, which replaces the current notification and restarts its
 * five-second clear timer. Finally it throws with the given code and critical flag, so the caller
 * never continues past a failed check. Callers pick the error code and message, except in the file
 * and numeric checks, which use fixed ErrorCodes values and build their own Polish texts.
 */
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Core.Notifications;
using BridgeVarGen.Core.Services;
using System.IO;

namespace BridgeVarGen.Core.CoreValidation;

/// <summary>
/// Statyczna klasa walidacyjna aplikacji.
/// Służy do sprawdzania warunków technicznych (null, plik, wartość liczbowa itp.)
/// i w razie potrzeby rzuca wyjątki aplikacyjne <see cref="GeneratorException"/>.
/// </summary>
public static class Guard
{
    // ------------- METODY LOGUJĄCE / ZGŁASZAJĄCE WYJĄTKI -------------
    private static void Throw(string code, string message, bool isCritical)
    {
        // logowanie techniczne
        LogService.Instance?.Error($"[{code}] {message}");

        // powiadomienia dla użytkownika
        NotificationService.Instance.Error(message);

        // rzucenie wyjątku
        throw new GeneratorException(code, message, isCritical);
    }

    // ------------- WALIDACJE OBIEKTÓW -------------
    public static void NotNull(
        object obj,
        string code,
        string message,
        bool isCritical = false)
    {
        // Only a null reference fails; any non-null object passes, including empty strings and
        // empty collections.
        if (obj is null)
        {
            Throw(code, message, isCritical);
        }
    }

    /// <summary>
    /// null, "" and whitespace-only text such as "   " all fail this check.
    /// </summary>
    public static void NotNullOrWhiteSpace(
        string? value,
        string code,
        string message,
        bool isCritical = false)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            Throw(code, message, isCritical);
        }
    }

    /// <summary>
    /// Uses the same IsNullOrWhiteSpace test as NotNullOrWhiteSpace, so whitespace-only text fails
    /// here too, not just "".
    /// </summary>
    public static void StringNotEmpty(
        string? value,
        string code,
        string message,
        bool isCritical = false)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            Throw(code, message, isCritical);
        }
    }

    // ------------- WALIDACJE PLIKÓW / KATALOGÓW -------------
    public static void FileExists(string path, bool isCritical = false)
    {
        // Throw never returns, so File.Exists below is reached only for a non-blank path, and a
        // blank path gets its own message.
        if (string.IsNullOrWhiteSpace(path))
        {
            Throw(ErrorCodes.FileNotFound,
                  "Ścieżka pliku jest pusta.",
                  isCritical);
        }

        if (!File.Exists(path))
        {
            Throw(ErrorCodes.FileNotFound,
                  $"Plik nie istnieje: {path}",
                  isCritical);
        }
    }

    /// <summary>
    /// Follows the same two steps as FileExists but tests for a directory. A path naming an
    /// existing file fails, because Directory.Exists is false for files.
    /// </summary>
    public static void DirectoryExists(string path, bool isCritical = false)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            Throw(ErrorCodes.DirectoryNotFound,
                  "Ścieżka katalogu jest pusta.",
                  isCritical);
        }

        if (!Directory.Exists(path))
        {
            Throw(ErrorCodes.DirectoryNotFound,
                  $"Katalog nie istnieje: {path}",
                  isCritical);
        }
    }

    // ------------- WALIDACJE WARTOŚCI LICZBOWYCH -------------
    public static void Positive(
        double value,
        string parameterName,
        bool isCritical = false)
    {
        // Zero and negatives fail. NaN passes, because NaN <= 0 is false, and positive infinity
        // passes as well; NotNaN and NotInfinity handle those cases.
        if (value <= 0)
        {
            Throw(ErrorCodes.InvalidValue,
                  $"{parameterName} musi być > 0",
                  isCritical);
        }
    }

    public static void NotNaN(
        double value,
        string parameterName,
        bool isCritical = false)
    {
        if (double.IsNaN(value))
        {
            Throw(ErrorCodes.InvalidValue,
                  $"{parameterName} ma wartość NaN",
                  isCritical);
        }
    }

    public static void NotInfinity(
        double value,
        string parameterName,
        bool isCritical = false)
    {
        // IsInfinity is true for both positive and negative infinity, so both fail; NaN is not
        // infinity and passes.
        if (double.IsInfinity(value))
        {
            Throw(ErrorCodes.InvalidValue,
                  $"{parameterName} ma wartość Infinity",
                  isCritical);
        }
    }

    // ------------- WALIDACJE WARUNKÓW LOGICZNYCH -------------
    public static void IsTrue(
        bool condition,
        string code,
        string message,
        bool isCritical = false)
    {
        if (!condition)
        {
            Throw(code, message, isCritical);
        }
    }

    /// <summary>
    /// The mirror of IsTrue: it throws when the condition holds.
    /// </summary>
    public static void IsFalse(
        bool condition,
        string code,
        string message,
        bool isCritical = false)
    {
        if (condition)
        {
            Throw(code, message, isCritical);
        }
    }
}
