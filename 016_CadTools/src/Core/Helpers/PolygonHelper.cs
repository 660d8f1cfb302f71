/*
 * Point-in-polygon helpers for deciding whether a face touches a region. IsPointInside applies the
 * even-odd ray cast. FaceTouchesPolygon uses only X and Y, checking the face's vertices first and
 * then its edges.
 */
using CadTools.Core.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace CadTools.Core.Helpers
{
    public static class PolygonHelper
    {
        // Metoda sprawdzaj¹ca, czy punkt p jest w poly
        public static bool IsPointInside(Point2 p, List<Point2> poly)
        {
            bool inside = false;
            int j = poly.Count - 1;

            for (int i = 0; i < poly.Count; i++)
            {
                // The Y straddle check runs first, so the division never sees two equal Y values.
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) &&
                    p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                {
                    inside = !inside;
                }
                j = i;
            }
            return inside;
        }
        /// <summary>
        /// Returns true when any vertex lies inside the polygon or any face edge meets it, as
        /// judged by SegmentIntersectsPolygon.
        /// </summary>
        public static bool FaceTouchesPolygon(List<Point3> face, List<Point2> polygon)
        {
            // 1. Sprawdzenie wierzchołków
            foreach (var v in face)
            {
                if (Polygon2D.Contains(polygon, new Point2(v.X, v.Y)))
                {
                    return true;
                }
            }

            // 2. Sprawdzenie przecięcia krawędzi polygonu
            for (int i = 0; i < face.Count; i++)
            {
                var a = face[i];
                // The modulo wraps the last vertex back to the first, so the closing edge is
                // tested as well.
                var b = face[(i + 1) % face.Count];

                if (PolylineIntersections.SegmentIntersectsPolygon(new Point2(a.X, a.Y), new Point2(b.X, b.Y), polygon))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
