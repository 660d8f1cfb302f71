using CadTools.Core.Geometry;
using System;

namespace CadTools.Core.Models
{
    /// <summary>
    /// Reprezentuje pojedynczy trójkąt siatki TIN.
    /// </summary>
    public class TinFaceData
    {
        // Identyfikator trójkąta z Autocad
        public long Id { get; set; }

        /// <summary>
        /// Bounding box 2D (X,Y) dla szybkiego testu punktu.
        /// </summary>
        public BoundingBox2D Box { get; set; }

        /// <summary>
        /// Trzy wierzchołki trójkąta w przestrzeni 3D.
        /// Umożliwiają obliczenia Z, wolumenów i ewentualne renderowanie.
        /// </summary>
        public Point3 P1 { get; set; }
        public Point3 P2 { get; set; }
        public Point3 P3 { get; set; }

        /// <summary>
        /// Obliczenie Z w punkcie 2D wewnątrz trójkąta
        /// </summary>
        public double GetZAt(Point2 pt2D)
        {
            // The plane normal comes from two edge vectors. Its Z part is zero when the triangle
            // is vertical or degenerate in XY.
            Vector3 P1P2 = new Vector3(P2.X - P1.X, P2.Y - P1.Y, P2.Z - P1.Z);
            Vector3 P1P3 = new Vector3(P3.X - P1.X, P3.Y - P1.Y, P3.Z - P1.Z);
            var normal = Vector3.Cross(P1P2, P1P3);

            double a = normal.X;
            double b = normal.Y;
            double c = normal.Z;

            // This guards the division below, which would otherwise give infinity or NaN.
            if (Math.Abs(c) < 1e-8)
                throw new InvalidOperationException("Trójkąt pionowy lub degenerate, nie można wyliczyć Z.");

            // d places the plane through P1. The result lies on that plane even when pt is outside
            // the triangle.
            double d = a * P1.X + b * P1.Y + c * P1.Z;

            double x = pt2D.X;
            double y = pt2D.Y;

            // Z = (d - a*x - b*y) / c
            return (d - a * x - b * y) / c;
        }
    }
}
