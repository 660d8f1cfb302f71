using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Geometry;

namespace CadTools._Core.Contours
{
    // Klasa odpowiada za obliczanie poziomów (levels) dla linii izopoziomicowych
    public static class ContourCalculator
    {
        /// <summary>
        /// Levels start at the multiple of step at or below the lowest Z. Example: min 101.3, max
        /// 104.9, step 1 gives minLevel 101 and levels 101, 102, 103, 104.
        /// </summary>
        public static List<double> GetLevels(List<List<Point3>> faces, double step)
        {
            // Wyciągnij wszystkie wartości Z z faces
            var zValues = faces.SelectMany(f => f.Select(p => p.Z)).ToList();

            // Znajdź minimalne i maksymalne Z
            var min = zValues.Min();
            var max = zValues.Max();

            // Oblicz zakres Z, zaokrąglając min w dół
            var minLevel = Math.Floor(min / step) * step;
            // The count is rounded up, so every level below max is produced; a level equal to max
            // is not. Zero faces make Min throw, and a zero step divides by zero.
            var count = (int)Math.Ceiling((max - minLevel) / step);

            // Wygeneruj listę poziomów od minLevel wzwyż, co step
            var levels = new List<double>();
            for (int i = 0; i < count; i++)
                levels.Add(minLevel + i * step);

            return levels;
        }

        /// <summary>
        /// Walks the face edges in order, wrapping back to the first vertex. It returns the
        /// crossing segment only when exactly two edge crossings are found; otherwise it returns
        /// null.
        /// </summary>
        public static List<Point3> IntersectFaceWithZ(List<Point3> face, double z)
        {
            var result = new List<Point3>();

            for (int i = 0; i < face.Count; i++)
            {
                var p1 = face[i];
                var p2 = face[(i + 1) % face.Count];

                // Jeśli, z poza zakresem Z - nie ma przecięcia
                if ((p1.Z - z) * (p2.Z - z) > 0 || p1.Z == p2.Z) continue;

                // Interpolacja X i Y
                var t = (z - p1.Z) / (p2.Z - p1.Z);
                var x = p1.X + t * (p2.X - p1.X);
                var y = p1.Y + t * (p2.Y - p1.Y);

                var pt = p1.Z == z ? p1 : p2.Z == z ? p2 : new Point3(x, y, z);
                if (!result.Any(r => r.X == pt.X && r.Y == pt.Y))
                    result.Add(pt);
            }

            // Jeśli 2 punkty -> linia
            return result.Count == 2 ? result : null;
        }
    }
}
