/*
 * Joins loose segments into polylines by matching endpoints that lie within a tolerance in X and
 * Y; Z is ignored. Each chain starts from the first remaining segment. It grows at either end by
 * one matching segment at a time until nothing fits, and then the next chain begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Geometry;

namespace CadTools._Core.Contours
{
    public static class SegmentJoiner
    {
        public static List<List<Point3>> JoinSegments(List<(Point3 A, Point3 B)> segments, double tol = 0.01)
        {
            var result = new List<List<Point3>>();
            var remaining = new List<(Point3, Point3)>(segments);

            while (remaining.Count > 0)
            {
                var chain = new List<Point3>();
                var current = remaining[0];
                remaining.RemoveAt(0);

                // Dodajemy od razu oba punkty segmentu
                chain.Add(current.Item1);
                chain.Add(current.Item2);

                bool hasExtended = true;

                while (hasExtended)
                {
                    hasExtended = false;

                    for (int i = 0; i < remaining.Count; i++)
                    {
                        var seg = remaining[i];

                        // Ends are tried in this order: chain end to segment start, chain end to
                        // segment end, chain start to segment start, chain start to segment end.
                        if (IsClose(chain.Last(), seg.Item1, tol))
                        {
                            chain.Add(seg.Item2);
                        }
                        else if (IsClose(chain.Last(), seg.Item2, tol))
                        {
                            chain.Add(seg.Item1);
                        }
                        else if (IsClose(chain.First(), seg.Item1, tol))
                        {
                            chain.Insert(0, seg.Item2);
                        }
                        else if (IsClose(chain.First(), seg.Item2, tol))
                        {
                            chain.Insert(0, seg.Item1);
                        }
                        else continue;

                        // After a match the scan restarts from index 0, because the list has
                        // shifted and the chain's ends have changed.
                        remaining.RemoveAt(i);
                        hasExtended = true;
                        break;
                    }
                }

                // A loop is kept open, so its closing point appears at both ends, for example A,
                // B, C, A.
                result.Add(chain);
            }

            return result;
        }

        private static bool IsClose(Point3 a, Point3 b, double tol)
        {
            // The test is strict and made per axis, so the tolerance is a square: with tol 0.01,
            // dx 0.009 and dy 0.009 still match.
            return Math.Abs(a.X - b.X) < tol && Math.Abs(a.Y - b.Y) < tol;
        }
    }
}
