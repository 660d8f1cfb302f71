/*
 * Converts GstarCAD values to core types and back. It covers 2D extents to a bounding box and 3D
 * and 2D points in both directions. It also turns an object id into its handle value as a long,
 * and ToObjectId turns that number back into an id through a given database.
 */
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using CadTools.Core.Geometry;

namespace CadTools.GstarCad.Mapping;

/// <summary>
/// metody rozszerzające typy GstarCAD na typy Core.
/// </summary>
public static class GStarCadMappingExtensions
{
    public static BoundingBox2D ToBoundingBox(this Extents2d ext) => new( ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);

    public static long ToCoreId(this ObjectId id) => id.Handle.Value;
    public static ObjectId ToObjectId(this long handleValue, Database db)
    {
        // Tworzysz Handle z wartości
        var handle = new Handle(handleValue);
        // Passing false for createIfNotFound means no new id is made for a handle the database
        // does not hold.
        return db.GetObjectId(false, handle, 0);
    }

    public static Point3 ToCore(this Point3d p)
    {
        return new Point3(p.X, p.Y, p.Z);
    }

    public static Point3d ToCad(this Point3 p)
    {
        return new Point3d(p.X, p.Y, p.Z);
    }

    public static Point2d ToCad(this Point2 p)
    {
        return new Point2d(p.X, p.Y);
    }

}
