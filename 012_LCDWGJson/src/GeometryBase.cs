/*
 * Abstract base of every geometry payload. Each CadEntity holds one, and the converters choose its
 * concrete class.
 */
using System.Text.Json.Serialization;
using LC_DWGJson.Geometry;

namespace LC_DWGJson;

[JsonPolymorphic]
[JsonDerivedType(typeof(InsertGeometry))]
[JsonDerivedType(typeof(DimensionGeometry))]
[JsonDerivedType(typeof(LwPolylineGeometry))]
[JsonDerivedType(typeof(TextGeometry))]
public abstract class GeometryBase
{
    protected GeometryBase() { }
}
