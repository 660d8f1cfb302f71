/*
 * Builds a terrain cross-section along a line. GeneratePointsAlongLine places sample points at a
 * fixed spacing from one end point to beyond the other and measures each one from the projection
 * of a centre point. CalculateSectionProfile takes that list and reads a height for each sample
 * from the first overlapping TIN face that can supply one.
 */
using System;
using System.Collections.Generic;
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;
using CadTools.Core.Models;

namespace CadTools.CoreTasks.DrUkoPrzekrTer.Services
{
    public class SectionCalculator
    {
        public static List<(double dist, Point2 pt)> GeneratePointsAlongLine(Point2 ptL, Point2 ptC, Point2 ptR, double dist1)
        {
            if (dist1 <= 0) throw new ArgumentException("dist1 must be > 0");

            var results = new List<(double dist, Point2 pt)>();

            double dx = ptR.X - ptL.X;
            double dy = ptR.Y - ptL.Y;
            double len = Math.Sqrt(dx * dx + dy * dy);
            if (len == 0) throw new ArgumentException("ptL and ptR cannot be the same");

            double ux = dx / len;
            double uy = dy / len;

            // This is the distance of ptC's projection along the line from ptL, and it is the zero
            // of the returned offsets.
            double dot = (ptC.X - ptL.X) * ux + (ptC.Y - ptL.Y) * uy;
            double start = -dist1;
            double end = len + dist1;

            // Example: ptL (0,0), ptR (10,0), ptC (4,3), dist1 5 gives len 10 and dot 4; points at
            // x −5, 0, 5, 10, 15 get offsets −9, −4, 1, 6, 11.
            for (double dist = start; dist <= end; dist += dist1)
            {
                double x = ptL.X + dist * ux;
                double y = ptL.Y + dist * uy;

                double relTo = dist - dot;

                results.Add((relTo, new Point2(x, y)));
            }

            results.Sort((a, b) => a.dist.CompareTo(b.dist));

            return results;
        }

        public static List<(double relDistance, double z)> CalculateSectionProfile(
             List<TinFaceData> tinsData,
             List<(double dist, Point2 pt)> pointsAlongLine, IProgressReporter progress, double smallBoxSize = 0.1)
        {
            var ret = new List<(double, double)>();
            // This is half the side of the square search box centred on each sample.
            double halfDiag = smallBoxSize / 2.0;
            long total = pointsAlongLine.Count;
            progress.Start(total);

            foreach (var item in pointsAlongLine)
            {
                var pt = item.pt;

                var searchBox = new BoundingBox2D(
                    pt.X - halfDiag, pt.Y - halfDiag,
                    pt.X + halfDiag, pt.Y + halfDiag
                );

                double? zVal = null;

                foreach (var tin in tinsData)
                {
                    if (!searchBox.Intersects(tin.Box))
                        continue;

                    // A face that throws is skipped and the next overlapping face is tried.
                    try
                    {
                        zVal = tin.GetZAt(pt);
                        break;
                    }
                    catch { }
                }

                // Samples with no height are dropped, so the result can be shorter than the input.
                if (zVal.HasValue)
                    ret.Add((item.dist, zVal.Value));

                // The message counts samples that have a height against the total. progress must
                // not be null.
                progress.Report(1, $"Wyznaczenie przekroju {ret.Count}/{total}");
            }
            progress.Finish("Zakończono");
            return ret;
        }
    }
}
