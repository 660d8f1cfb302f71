/*
 * Handles the abstract GeometryBase type. Writing passes the value on with its runtime type, so
 * the derived class's own properties are written. Reading always throws NotSupportedException;
 * CadEntityJsonConverter instead chooses a concrete type from sEntity.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson;

public class CadGeometryJsonConverter : JsonConverter<GeometryBase>
{
    public override GeometryBase Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions? options)
    {
        using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
        {
            var root = doc.RootElement;

            throw new NotSupportedException("Deserializacja wymaga kontekstu sEntity");
        }
    }

    /// <summary>
    /// The runtime type is always a subclass, and this converter matches only GeometryBase itself,
    /// so it is not called again here.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, GeometryBase value, JsonSerializerOptions? options)
    {
        // serializuj polimorficznie (bez utraty danych)
        JsonSerializer.Serialize(writer, (object)value, value.GetType(), options);
    }
}
