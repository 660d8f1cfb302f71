namespace CadTools.Core.Geometry
{
    /// <summary>
    /// Wektor 3D, np. krawędź trójkąta lub normalna płaszczyzny.
    /// </summary>
    public readonly struct Vector3
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Vector3(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        // Iloczyn wektorowy a x b
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(
                a.Y * b.Z - a.Z * b.Y,
                a.Z * b.X - a.X * b.Z,
                a.X * b.Y - a.Y * b.X);
        }
    }
}
