using System;
using System.Collections.Generic;
using CadTools.Core.Geometry;

namespace CadTools.Core.Helpers
{
    public static class PolylineIntersections
    {
        /// <summary>
        /// True when the segment a-b meets any edge of the closed polygon (the last vertex joins the
        /// first). Touching an edge or a vertex counts as meeting it.
        /// </summary>
        public static bool SegmentIntersectsPolygon(Point2 a, Point2 b, List<Point2> polygon)
        {
            for (int i = 0; i < polygon.Count; i++)
            {
                var c = polygon[i];
                var d = polygon[(i + 1) % polygon.Count];

                if (SegmentsIntersect(a, b, c, d))
                    return true;
            }
            return false;
        }

        private static bool SegmentsIntersect(Point2 a, Point2 b, Point2 c, Point2 d)
        {
            int o1 = Orientation(a, b, c);
            int o2 = Orientation(a, b, d);
            int o3 = Orientation(c, d, a);
            int o4 = Orientation(c, d, b);

            // Końce każdego odcinka leżą po różnych stronach drugiego
            if (o1 != o2 && o3 != o4)
                return true;

            // Przypadki współliniowe: koniec jednego odcinka leży na drugim
            return (o1 == 0 && OnSegment(a, b, c)) ||
                   (o2 == 0 && OnSegment(a, b, d)) ||
                   (o3 == 0 && OnSegment(c, d, a)) ||
                   (o4 == 0 && OnSegment(c, d, b));
        }

        // 1 = w lewo, -1 = w prawo, 0 = współliniowo
        private static int Orientation(Point2 p, Point2 q, Point2 r)
        {
            double cross = (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            return Math.Abs(cross) < 1e-12 ? 0 : (cross > 0 ? 1 : -1);
        }

        // r leży w prostokącie opisanym na odcinku p-q (wywoływane tylko dla punktów współliniowych)
        private static bool OnSegment(Point2 p, Point2 q, Point2 r)
        {
            return r.X >= Math.Min(p.X, q.X) && r.X <= Math.Max(p.X, q.X) &&
                   r.Y >= Math.Min(p.Y, q.Y) && r.Y <= Math.Max(p.Y, q.Y);
        }
    }
}
