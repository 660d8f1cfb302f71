/*
 * Copies a polyline's vertices, in vertex order, into a new list of core 2D points. ToCorePoints
 * and ReadPolyline return the same result. Only vertex positions are kept, so bulges and the
 * closed flag are dropped.
 */
using CadTools.Core.Geometry;
using Gssoft.Gscad.DatabaseServices;
using System.Collections.Generic;


namespace CadTools.GstarCad.Mapping;

public static class AutoCadPolylineExtensions
{
    public static List<Point2> ToCorePoints(this Polyline poly)
    {
        var list = new List<Point2>();
        // A polyline with no vertices yields an empty list.
        for (int i = 0; i < poly.NumberOfVertices; i++)
        {
            var p = poly.GetPoint2dAt(i);
            list.Add(new Point2(p.X, p.Y));
        }
        return list;
    }


    public static List<Point2> ReadPolyline(this Polyline poly)
    {
        var polygon = new List<Point2>();
        for (int i = 0; i < poly.NumberOfVertices; i++)
        {
            var p = poly.GetPoint2dAt(i);
            polygon.Add(new Point2(p.X, p.Y));
        }
        return polygon;
    }

}
