using CadTools.Core.Geometry;
using CadTools.Core.Models;
using System.Collections.Generic;
using System.Linq;

namespace CadTools.Core.Helpers
{
    public static class FaceFilter
    {
        // Sprawdza czy face przebiega przez płaszczyznę (polygon)
        public static bool IsInside(Face3D face, List<Point2> polygon)
        {
            // Wystarczy, ¿e przynajmniej jeden wierzcho³ek jest w polygonie
            return face.Points.Any(p => PolygonHelper.IsPointInside(p.ToPoint2(), polygon));
        }

        /// <summary>
        /// Inclusive test: a vertex exactly at minZ passes. An empty point list also passes.
        /// </summary>
        public static bool IsAboveElevation(Face3D face, double minZ)
        {
            // Sprawdza, czy wszystkie punkty face są powyżej lub równe minZ
            return face.Points.All(p => p.Z >= minZ);
        }
    }
}
