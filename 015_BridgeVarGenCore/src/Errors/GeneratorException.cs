using System;

namespace BridgeVarGen.Core.Errors;
/// <summary>
/// Wyjątek techniczny aplikacji.
/// Przenosi kod błędu oraz informację, czy błąd jest krytyczny.
/// Warstwa UI/Startup decyduje, czy wyjątek jest obsłużony i logowany.
/// </summary>
public class GeneratorException : Exception
{
    /// <summary>
    /// Kod błędu zgodny z definicjami w <see cref="ErrorCodes"/>.
    /// </summary>
    public string ErrorCode { get; }

    /// <summary>
    /// Określa, czy błąd wymaga natychmiastowego zatrzymania operacji (wyjątek krytyczny).
    /// </summary>
    public bool IsCritical { get; }

    /// <summary>
    /// Tworzy nowy wyjątek aplikacyjny z kodem błędu oraz informacją, czy jest krytyczny.
    /// </summary>
    public GeneratorException(string errorCode, string message, bool isCritical = false)
        : base(message)
    {
        // ErrorCode is normally one of the ErrorCodes constants, but any string is accepted.
        // IsCritical defaults to false.
        ErrorCode = errorCode;
        IsCritical = isCritical;
    }
}
