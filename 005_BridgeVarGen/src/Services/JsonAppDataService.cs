/*
 * Saves and loads any reference-type model as indented JSON with case-insensitive property
 * matching. Preserved references write $id/$ref metadata so shared or cyclic objects round-trip,
 * and null properties are omitted on write. Load checks the path and file existence through Guard
 * before reading, and rejects a null deserialization result.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BridgeVarGen.Services
{
    public class JsonAppDataService : IDataService
    {
        private readonly JsonSerializerOptions _options = new()
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            ReferenceHandler = ReferenceHandler.Preserve,
            DefaultIgnoreCondition = System.Text.Json.Serialization
            .JsonIgnoreCondition.WhenWritingNull
        };

        public void Save<T>(string filePath, T model) where T : class
        {
            var json = JsonSerializer.Serialize(model, _options);
            // No path check on save; an existing file is overwritten.
            File.WriteAllText(filePath, json);
        }

        public T Load<T>(string filePath) where T : class
        {
            Guard.NotNullOrWhiteSpace(filePath, "ERR_INVALID_PATH", "Ścieżka pliku JSON jest pusta.", true);
            Guard.FileExists(filePath, true);

            var json = File.ReadAllText(filePath);

            var result = JsonSerializer.Deserialize<T>(json, _options);

            Guard.NotNull(result, "ERR_INVALID_DATA", "Nie udało się zdeserializować danych JSON.", true);

            return result!;
        }
    }
}
