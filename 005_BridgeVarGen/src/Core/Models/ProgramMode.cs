namespace BridgeVarGen.Core.Models
{
    /// <summary>
    /// Określa ogólny tryb pracy programu.
    /// </summary>
    public enum ProgramMode
    {
        /// <summary>
        /// Tryb pracy standardowej – zwykłe okno aplikacji.
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Tryb programu uruchomiony z poziomu BridgeCAD.
        /// </summary>
        BridgeCAD = 2,
    }

}
