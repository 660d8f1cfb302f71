/*
 * Reads a BC JSON file into a GeneratorModel in two steps: the text is deserialized into JsonBcDto
 * with case-insensitive names, then JsonBcMapper.Map builds the model. Load accepts only T equal
 * to GeneratorModel and checks this before reading the file. Save writes the given object as is
 * with these options, without mapping back to the DTO shape.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Models;
using BridgeVarGen.Services;
using System.IO;
using System.Text.Json;

namespace BridgeVarGen.Services
{
    public class JsonBCDataService : IDataService
    {
        private readonly JsonSerializerOptions _options = new()
        {
            PropertyNameCaseInsensitive = true
        };
        public T? Load<T>(string filePath) where T : class
        {
            Guard.NotNullOrWhiteSpace(filePath, "ERR_INVALID_PATH", "Ścieżka pliku JSON jest pusta.", true);
            Guard.FileExists(filePath, true);

            Guard.IsTrue(typeof(T) == typeof(GeneratorModel),"ERR_INVALID_TYPE","JsonBcDataService obsługuje tylko GeneratorModel.",true);

            var json = File.ReadAllText(filePath);
            var dto = JsonSerializer.Deserialize<JsonBcDto>(json, _options);

            Guard.NotNull(dto, "ERR_INVALID_DATA", "Nie udało się zdeserializować pliku JSON.", true);

            var model = JsonBcMapper.Map(dto!);

            Guard.NotNull(model, "ERR_INVALID_DATA", "Nie udało się zmapować danych JSON.", true);

            // T has been checked to be GeneratorModel, so this cast returns the mapped model.
            return model as T;
        }

        public void Save<T>(string filePath, T model) where T : class
        {
            var json = JsonSerializer.Serialize(model, _options);
            File.WriteAllText(filePath, json);
        }
    }
}
