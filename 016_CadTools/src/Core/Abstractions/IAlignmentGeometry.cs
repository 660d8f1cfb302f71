using CadTools.Core.Geometry;

namespace CadTools.Core.Abstractions
{
    /// <summary>
    /// Dostarcza geometrię osi drogi.
    /// </summary>
    public interface IAlignmentGeometry
    {
        // punkt na osi oddalony o dystans
        Point2 GetPointAtDistance(double distance);

        // kierunek (kąt stycznej) na osi
        double GetTangentAngleAtDistance(double distance);
    }
}
