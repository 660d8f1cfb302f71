namespace CadTools.Core.Geometry
{
    /// <summary>
    /// Prostokąt 2D (X,Y) o bokach równoległych do osi, do szybkich testów nakładania.
    /// </summary>
    public class BoundingBox2D
    {
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }

        public BoundingBox2D()
        {
        }

        public BoundingBox2D(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }

        /// <summary>
        /// Boxes that only touch along an edge or at a corner count as intersecting.
        /// </summary>
        public bool Intersects(BoundingBox2D other)
        {
            return MinX <= other.MaxX && other.MinX <= MaxX &&
                   MinY <= other.MaxY && other.MinY <= MaxY;
        }
    }
}
