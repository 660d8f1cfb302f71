/*
 * Builds the single shared serializer settings for this format: indented output, C# property names
 * kept as they are, and enums as strings, together with both custom converters.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LC_DWGJson.Serialization;

public static class JsonDefaults
{
    private static JsonSerializerOptions Create()
    {
        // With a null naming policy, names such as sEntity and iColor appear exactly as declared,
        // which matches the literal names CadEntityJsonConverter reads and writes. The relaxed
        // encoder writes non-ASCII text without escaping it.
        var options = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNamingPolicy = null,
            AllowTrailingCommas = false,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        // ✅ Stringi dla enumów
        options.Converters.Add(new JsonStringEnumConverter());

        // ✅ Twoje custom convertery
        options.Converters.Add(new CadEntityJsonConverter());
        // With CadEntityJsonConverter registered, every CadEntity passes through its sEntity-based
        // logic in both directions.
        options.Converters.Add(new CadGeometryJsonConverter());

        return options;
    }

    /// <summary>
    /// Created once when the class is first used and shared by every caller afterwards.
    /// </summary>
    public static readonly JsonSerializerOptions Options = Create();
}
