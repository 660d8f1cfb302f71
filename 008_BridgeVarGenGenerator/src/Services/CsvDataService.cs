/*
 * Resolves CSV files to copies in a "CSV" folder under the given app-data directory, which the
 * constructor creates. GetCsvPath keeps only the file name of the relative path and returns that
 * file in the folder. The first time a name is requested, it copies the file from the
 * application's base directory.
 */
using BridgeVarGen.Core;
using CoreValidation = BridgeVarGen.Core.CoreValidation;
using System;
using System.IO;

namespace BridgeVarGen.Generator.Services
{
    public class CsvDataService : ICsvDataService
    {
        private readonly string _csvDirectory;

        public CsvDataService(string appDataDirectory)
        {
            CoreValidation.Guard.NotNullOrWhiteSpace(appDataDirectory, "ERR_INVALID_PATH", "Brak katalogu AppData.");
            _csvDirectory = Path.Combine(appDataDirectory, "CSV");
            Directory.CreateDirectory(_csvDirectory);
        }

        public string GetCsvPath(string sourceRelativePath)
        {
            CoreValidation.Guard.NotNullOrWhiteSpace(sourceRelativePath, "ERR_INVALID_PATH", "Relative CSV path is empty.");

            // Only the file name is kept, so two sources with the same name in different
            // subfolders map to one target.
            string fileName = Path.GetFileName(sourceRelativePath);
            CoreValidation.Guard.NotNullOrWhiteSpace(fileName, "ERR_INVALID_PATH", "Nie udało się odczytać nazwy pliku CSV.");

            string targetPath = Path.Combine(_csvDirectory, fileName);
            EnsureFileExists(targetPath, sourceRelativePath);
            return targetPath;
        }

        private void EnsureFileExists(string targetPath, string sourceRelativePath)
        {
            // An existing copy is never overwritten, so changes made to it persist.
            if (File.Exists(targetPath))
            {
                return;
            }

            string sourcePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sourceRelativePath);
            CoreValidation.Guard.FileExists(sourcePath);

            File.Copy(sourcePath, targetPath);
        }
    }
}
