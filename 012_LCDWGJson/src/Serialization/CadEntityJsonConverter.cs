/*
 * Reads and writes CadEntity as a flat JSON object. Write emits the entity's scalar fields and
 * then the geometry with all properties of its runtime class, without a type marker. Read takes
 * that marker from sEntity instead and deserializes the geometry into the matching class. As a
 * result, a round trip depends on sEntity matching the kind of geometry stored.
 */
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson.Serialization;

public class CadEntityJsonConverter : JsonConverter<CadEntity>
{
    /// <summary>
    /// The whole object is loaded into a JsonDocument first, so properties can be read in any order
    /// and sEntity is known before the geometry is parsed.
    /// </summary>
    public override CadEntity? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
        {
            JsonElement root = doc.RootElement;
            // sEntity, sLayer, iColor and sLinetype are required. GetProperty throws
            // KeyNotFoundException if one is missing, and GetInt32 throws if iColor is not an
            // integer that fits in Int32.
            var entity = new CadEntity
            {
                sEntity = root.GetProperty("sEntity").GetString()!,
                sLayer = root.GetProperty("sLayer").GetString()!,
                iColor = root.GetProperty("iColor").GetInt32(),
                sLinetype = root.GetProperty("sLinetype").GetString()!,
            };

            // geometry is optional; if it is absent, entity.geometry stays null.
            if (root.TryGetProperty("geometry", out var geomElement))
            {
                // The match is exact and case-sensitive. For example, "LINE" gives a LineGeometry,
                // while "line" or any unlisted kind throws NotSupportedException naming the value.
                // Each case asks for a concrete class, so the GeometryBase converter is not
                // involved.
                entity.geometry = entity.sEntity switch
                {
                    "DIMENSION" =>
                        JsonSerializer.Deserialize<DimensionGeometry>(geomElement, options)!,
                    "INSERT" =>
                        JsonSerializer.Deserialize<InsertGeometry>(geomElement, options)!,
                    "AXISDESCRIPTIONINSERT" =>
                        JsonSerializer.Deserialize<AxisDescriptionInsertGeometry>(geomElement, options)!,
                    "TEXT" =>
                        JsonSerializer.Deserialize<TextGeometry>(geomElement, options)!,
                    "LWPOLYLINE" =>
                        JsonSerializer.Deserialize<LwPolylineGeometry>(geomElement, options)!,
                    "HATCH" =>
                        JsonSerializer.Deserialize<HatchGeometry>(geomElement, options)!,
                    "LINE" =>
                        JsonSerializer.Deserialize<LineGeometry>(geomElement, options)!,
                    "GRADE" =>  
                        JsonSerializer.Deserialize<GradeGeometry>(geomElement, options)!,
                    "SLOPE" =>
                        JsonSerializer.Deserialize<SlopeGeometry>(geomElement, options)!,
                    "DATA" =>
                        JsonSerializer.Deserialize<CrossBarDataGeometry>(geomElement, options)!,
                    "LADER" =>
                        JsonSerializer.Deserialize<LaderGeometry>(geomElement, options)!,
                    "LEGEND" =>
                        JsonSerializer.Deserialize<LegendGeometry>(geomElement, options)!,
                    _ => throw new NotSupportedException("Nieobsługiwany sEntity: " + entity.sEntity)
                };
            }

            // sGrubosc is optional and keeps the enum default when absent. It is read with the
            // same options, so the string enum converter in JsonDefaults accepts the name that
            // Write produces.
            if (root.TryGetProperty("sGrubosc", out var grElem))
            {
                entity.sGrubosc = JsonSerializer.Deserialize<eWidth>(grElem, options);
            }
            return entity;
        }
    }

    /// <summary>
    /// Properties are always written in the same order. geometry must not be null, because GetType
    /// is called on it.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, CadEntity value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteString("sEntity", value.sEntity);
        writer.WriteString("sLayer", value.sLayer);
        // The weight is written as its ToString form, for example "G025", which matches the string
        // enum reading in Read.
        writer.WriteString("sGrubosc", value.sGrubosc.ToString());
        writer.WriteNumber("iColor", value.iColor);
        writer.WriteString("sLinetype", value.sLinetype);

        writer.WritePropertyName("geometry");
        // Passing the runtime type writes the properties of the derived class rather than only
        // those of GeometryBase.
        JsonSerializer.Serialize(writer, (object)value.geometry, value.geometry.GetType(), options);

        writer.WriteEndObject();
    }
}
