/*
 * Tests whether a 2D point lies inside a polygon given as a vertex list, using the even-odd
 * ray-casting rule.
 */
using System.Collections.Generic;

namespace CadTools.Core.Geometry
{
    public static class Polygon2D
    {
        public static bool Contains(List<Point2> poly, Point2 pt)
        {
            bool result = false;
            int j = poly.Count - 1;

            for (int i = 0; i < poly.Count; i++)
            {
                // An edge counts when its ends lie on opposite sides of the point's Y and it
                // crosses to the right of the point; each crossing flips result.
                bool intersect =
                    (poly[i].Y > pt.Y) != (poly[j].Y > pt.Y) &&
                    pt.X < (poly[j].X - poly[i].X) * (pt.Y - poly[i].Y) /
                    (poly[j].Y - poly[i].Y) + poly[i].X;

                if (intersect) result = !result;
                j = i;
            }

            return result;
        }
    }
}
