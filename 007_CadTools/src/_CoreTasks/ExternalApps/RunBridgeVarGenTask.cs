using CadTools._Core.Abstractions;

namespace CadTools._CoreTasks.ExternalApps
{
    /// <summary>
    /// Task do uruchomienia zewnętrznego programu "BridgeVarGen".
    /// </summary>
    public class RunBridgeVarGenTask
    {
        private readonly IExternalExeRunner _runner;

        public RunBridgeVarGenTask(IExternalExeRunner runner)
        {
            _runner = runner;
        }

        /// <summary>
        /// Uruchamia program BridgeVarGen i zwraca komunikat standardowy.
        /// </summary>
        public string Execute()
        {
            // The extra argument 1 is passed only for this program; the other launcher tasks call
            // Run with the name alone.
            return _runner.Run("BridgeVarGen", 1);
        }
    }
}
