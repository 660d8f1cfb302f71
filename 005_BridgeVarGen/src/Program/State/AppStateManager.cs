/*
 * Global holder for the ApplicationStateService; it stays null until startup code assigns it.
 */
namespace BridgeVarGen.Program.State
{
    public static class AppStateManager
    {
        public static ApplicationStateService StateService { get; set; } = null!;
    }
}
