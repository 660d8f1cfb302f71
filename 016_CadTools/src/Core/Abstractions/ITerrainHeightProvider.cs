/*
 * Contract that returns a terrain height for a 2D plan point.
 */
using CadTools.Core.Geometry;

namespace CadTools.Core.Abstractions
{
    public interface ITerrainHeightProvider
    {
        double GetHeight(Point2 pt);
    }
}
