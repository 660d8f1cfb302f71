using System;

namespace CadTools.Core.Geometry
{
    // Klasa pomocnicza z funkcjami matematycznymi
    public static class GeometryMath
    {
        // Oblicza pole pow. trójkąta
        public static double TriangleArea(Point3 a, Point3 b, Point3 c)
        {
            // Z is zeroed, so this is the area of the XY projection, not the 3D area.
            Vector3 ab = new Vector3(b.X - a.X, b.Y - a.Y, 0);
            Vector3 ac = new Vector3(c.X - a.X, c.Y - a.Y, 0);
            return 0.5 * Math.Abs(ab.X * ac.Y - ab.Y * ac.X);
        }
    }
}
