/*
 * Wraps a list of 3D points as a face. The constructor keeps the given list reference.
 */
using System.Collections.Generic;
using CadTools.Core.Geometry;

namespace CadTools.Core.Models
{
    public class Face3D
    {
        public List<Point3> Points { get; } // np. wierzchołki TIN

        public Face3D(List<Point3> points)
        {
            Points = points;
        }
    }
}
