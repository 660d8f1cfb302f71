/*
 * Returns the terrain height at a 2D point by passing it directly to the injected height provider.
 */
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;

namespace CadTools.CoreTasks.MTKorekta
{
    public class MTKorektaTask
    {
        private readonly ITerrainHeightProvider _terrain;

        public MTKorektaTask(ITerrainHeightProvider terrain)
        {
            _terrain = terrain;
        }

        public double Execute(Point2 pt)
        {
            return _terrain.GetHeight(pt);
        }
    }
}
