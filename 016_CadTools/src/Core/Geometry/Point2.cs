namespace CadTools.Core.Geometry
{
    /// <summary>
    /// Punkt 2D (X,Y) w układzie rysunku.
    /// </summary>
    public readonly struct Point2
    {
        public double X { get; }
        public double Y { get; }

        public Point2(double x, double y)
        {
            X = x; Y = y;
        }
    }
}
