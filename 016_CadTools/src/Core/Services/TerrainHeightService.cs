using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Abstractions;
using CadTools.Core.Models;
using CadTools.Core.Geometry;

namespace CadTools.Core.Services
{
    public class TerrainHeightService : ITerrainHeightProvider
    {
        private readonly List<TinFaceData> _faces;

        public TerrainHeightService(List<TinFaceData> faces)
        {
            _faces = faces;
        }

        public double GetHeight(Point2 pt)
        {
            // Only the first face whose bounding box holds the point is used. Boxes of
            // neighbouring triangles overlap, so that face may not actually contain the point.
            var face = _faces.FirstOrDefault(f =>
                pt.X >= f.Box.MinX && pt.X <= f.Box.MaxX &&
                pt.Y >= f.Box.MinY && pt.Y <= f.Box.MaxY);

            // A point outside every box throws instead of returning a default height.
            if (face == null) throw new Exception("Brak triangla w tym miejscu");

            return face.GetZAt(pt);
        }
    }
}
