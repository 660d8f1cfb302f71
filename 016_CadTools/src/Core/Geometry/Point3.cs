namespace CadTools.Core.Geometry
{
    /// <summary>
    /// Punkt 3D (X,Y,Z), np. wierzchołek trójkąta TIN.
    /// </summary>
    public readonly struct Point3
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Point3(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        // Rzut na płaszczyznę XY
        public Point2 ToPoint2() => new Point2(X, Y);
    }
}
