using CadTools._Core.Abstractions;

namespace CadTools._CoreTasks.ExternalApps
{
    /// <summary>
    /// Task do uruchomienia zewnętrznego programu "Niweleta".
    /// </summary>
    public class RunNiweletaTask
    {
        private readonly IExternalExeRunner _runner;

        public RunNiweletaTask(IExternalExeRunner runner)
        {
            _runner = runner;
        }

        /// <summary>
        /// Uruchamia program Niweleta i zwraca komunikat standardowy.
        /// </summary>
        public string Execute()
        {
            // The runner's return text is passed back unchanged to the caller.
            return _runner.Run("Niweleta");
        }
    }
}
