/*
 * Cuts every TIN triangle with horizontal planes at heights that ContourCalculator derives from
 * the faces and the interval. For each height it collects the segments where triangles cross that
 * plane. Every height keeps an entry even when no triangle crosses it. Progress advances once per
 * height, so progress must not be null.
 */
using System;
using System.Collections.Generic;
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;
using CadTools._Core.Contours;

namespace CadTools._CoreTasks.MTWarstwice.Services
{
    public class GenerateContoursTask
    {
        /// <summary>
        /// Generuje warstwice Z powierzchni terenu TIN w wybranym interwale.
        /// </summary>
        /// <param name="faces">Lista trójkątów TIN (punkty 3D)</param>
        /// <param name="step">Interwał warstwic [m]</param>
        /// <param name="progress">Raporter postępu</param>
        /// <returns>Lista warstwic: (wysokość, lista odcinków)</returns>
        public List<(double Level, List<(Point3 A, Point3 B)> segments)> Execute(
            List<List<Point3>> faces,
            double step,
            IProgressReporter progress)
        {
            var levels = ContourCalculator.GetLevels(faces, step);
            var results = new List<(double, List<(Point3 A, Point3 B)> segments)>();

            progress.Start(levels.Count);

            foreach (var level in levels)
            {
                var segs = new List<(Point3, Point3)>();
                foreach (var face in faces)
                {
                    // A null result means the face gives no segment at this height. Otherwise its
                    // first two points form the segment.
                    var res = ContourCalculator.IntersectFaceWithZ(face, level);
                    if (res != null)
                        segs.Add((res[0], res[1]));
                }

                results.Add((level, segs));
                progress.Report(1, $"Obliczanie warstw {results.Count}/{levels.Count}");
            }

            progress.Finish("Zakończono");
            return results;
        }
    }
}
