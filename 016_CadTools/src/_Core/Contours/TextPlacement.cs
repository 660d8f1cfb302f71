/*
 * Walks a polyline and returns a position and direction every step units of plan length, counted
 * from the first vertex. The walk carries the leftover length from one segment into the next, so
 * spacing continues across vertices. Fewer than two points give an empty list.
 */
using System;
using System.Collections.Generic;
using CadTools.Core.Geometry;

namespace CadTools._Core.Contours
{
    public class TextPlacement
    {
        // Rozkłada odległości co 'step' wzdłuż linii
        public static List<(Point3 position, double angle)> GetPositions(List<Point3> pts, double step)
        {
            var result = new List<(Point3, double)>();
            double distance = 0;

            for (int i = 1; i < pts.Count; i++)
            {
                var p0 = pts[i - 1];
                var p1 = pts[i];

                double dx = p1.X - p0.X;
                double dy = p1.Y - p0.Y;
                double segLen = Math.Sqrt(dx * dx + dy * dy);

                // Segments shorter than 0.001 are skipped, and their length is not added to
                // distance.
                if (segLen < 0.001) continue;

                double nx = dx / segLen;
                double ny = dy / segLen;

                // Przemieszczamy się wzdłuż odcinka, aż pokonamy dystans 'step'
                while (distance + segLen >= step)
                {
                    // Example: step 10, distance 4 and a 15-long segment give a point 6 along it.
                    // segLen then becomes 9 and distance 0. Since 9 is less than 10, distance ends
                    // at 9.
                    double remaining = step - distance;

                    double x = p0.X + nx * remaining;
                    double y = p0.Y + ny * remaining;

                    // The angle is the segment's direction from the X axis in radians. Z comes
                    // from the segment's start and is not interpolated.
                    double angle = Math.Atan2(dy, dx);

                    result.Add((new Point3(x, y, p0.Z), angle));

                    // Odejmujemy przebyty dystans
                    segLen -= remaining;
                    p0 = new Point3(x, y, p0.Z);
                    distance = 0;
                }

                distance += segLen;
            }

            return result;
        }
    }
}
