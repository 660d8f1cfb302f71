/*
 * Appends timestamped, level-tagged lines to a per-day text file under a Logs folder. Initialize
 * must run first to set the shared path; until then every message is silently dropped. All levels
 * funnel into Write, which serializes appends with a static lock and swallows any exception, so
 * logging never throws to callers.
 */
using BridgeVarGen.Core.Services;
using System.IO;

namespace BridgeVarGen.Services
{
    public class AppLogger : ILogService
    {
        private static readonly object _lock = new();
        /// <summary>
        /// Static, so every AppLogger instance writes to the path set by the most recent Initialize
        /// call.
        /// </summary>
        private static string? _logFilePath;

        public void Initialize(string appDirectory)
        {
            if (string.IsNullOrWhiteSpace(appDirectory))
                return;

            var logsDir = Path.Combine(appDirectory, "Logs");
            if (!Directory.Exists(logsDir))
                Directory.CreateDirectory(logsDir);

            // The date is fixed at initialization, so a session running past midnight keeps
            // writing to the earlier day's file.
            var fileName = $"log_{DateTime.Now:yyyy-MM-dd}.txt";
            _logFilePath = Path.Combine(logsDir, fileName);

            Info("========== START APLIKACJI ==========");
        }

        public void Info(string message) => Write("INFO", message);
        public void Warning(string message) => Write("WARNING", message);
        public void Error(string message) => Write("ERROR", message);
        public void Fatal(string message) => Write("FATAL", message);

        private void Write(string level, string message)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(_logFilePath))
                    return;

                var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {message}";

                lock (_lock)
                {
                    File.AppendAllText(_logFilePath, line + Environment.NewLine);
                }
            }
            catch
            {
                // brak crashu
            }
        }
    }

}
