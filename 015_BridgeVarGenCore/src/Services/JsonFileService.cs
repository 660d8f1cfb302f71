/*
 * Writes and reads model objects as JSON files with one shared option set. Loading reports
 * problems to the user in a message box and returns null instead of throwing, while saving lets
 * exceptions reach the caller.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;

namespace BridgeVarGen.Core.Services
{
    public static class JsonFileService
    {
        /// <summary>
        /// Preserve writes $id/$ref metadata, so shared or cyclic references round-trip, and files
        /// must be read back with these same options.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            ReferenceHandler = ReferenceHandler.Preserve
        };

        public static void Save<T>(string filePath, T model) where T : class
        {
            var json = JsonSerializer.Serialize(model, _options);
            File.WriteAllText(filePath, json);
        }

        public static T Load<T>(string filePath) where T : class
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    MessageBox.Show($"Plik nie istnieje: {filePath}",
                                    "Błąd wczytywania",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return null;
                }

                var json = File.ReadAllText(filePath);

                // A file holding only the JSON literal null also yields null here.
                return JsonSerializer.Deserialize<T>(json, _options);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Błąd podczas wczytywania pliku JSON:\n{ex.Message}",
                                "Błąd wczytywania",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return null;
            }
        }
    }
}
