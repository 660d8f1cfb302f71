// Stand-in for the GstarCAD .NET API (namespace Gssoft.Gscad.Geometry), part of a CAD host program:
// the points and the vector that the plug-in reads and writes.
using System;

namespace Gssoft.Gscad.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>Equal within 1e-10 on each coordinate.</summary>
        public bool IsEqualTo(Point3d other)
        {
            return Math.Abs(X - other.X) <= 1e-10 && Math.Abs(Y - other.Y) <= 1e-10 && Math.Abs(Z - other.Z) <= 1e-10;
        }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }
}
