using CadTools._Core.Abstractions;

namespace CadTools._CoreTasks.ExternalApps
{
    /// <summary>
    /// Task do uruchomienia zewnętrznego programu "DrPrzTyp".
    /// </summary>
    public class RunDrPrzTypTask
    {
        private readonly IExternalExeRunner _runner;

        public RunDrPrzTypTask(IExternalExeRunner runner)
        {
            _runner = runner;
        }

        /// <summary>
        /// Uruchamia program DrPrzTyp i zwraca komunikat standardowy.
        /// </summary>
        public string Execute()
        {
            // The runner's return text is passed back unchanged to the caller.
            return _runner.Run("DrPrzTyp");
        }
    }
}
