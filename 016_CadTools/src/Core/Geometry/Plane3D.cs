namespace CadTools.Core.Geometry
{
    public class Plane3D
    {
        public Point3 P1 { get; }
        public Point3 P2 { get; }
        public Point3 P3 { get; }

        public Plane3D(Point3 p1, Point3 p2, Point3 p3)
        {
            P1 = p1; P2 = p2; P3 = p3;
        }

        // Oblicza wartość Z w danym punkcie XY
        public double GetZ(Point2 pt)
        {
            var v1 = new Vector3(P2.X - P1.X, P2.Y - P1.Y, P2.Z - P1.Z);
            var v2 = new Vector3(P3.X - P1.X, P3.Y - P1.Y, P3.Z - P1.Z);

            // cross product v1 x v2
            var normal = Vector3.Cross(v1, v2);

            double a = normal.X;
            double b = normal.Y;
            double c = normal.Z;

            // Plane equation: a*(X - P1.X) + b*(Y - P1.Y) + c*(Z - P1.Z) = 0
            double d = a * P1.X + b * P1.Y + c * P1.Z;

            return (d - a * pt.X - b * pt.Y) / c;
        }
    }
}
