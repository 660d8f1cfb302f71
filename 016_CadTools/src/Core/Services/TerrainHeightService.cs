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
            // Boxes of neighbouring triangles overlap, so of the faces whose bounding box holds the
            // point the one that contains it is used; failing that (a point on an outer edge), the
            // first of them.
            var faces = _faces.Where(f =>
                pt.X >= f.Box.MinX && pt.X <= f.Box.MaxX &&
                pt.Y >= f.Box.MinY && pt.Y <= f.Box.MaxY).ToList();
            var face = faces.FirstOrDefault(f => Polygon2D.Contains(new List<Point2> {
                new Point2(f.P1.X, f.P1.Y), new Point2(f.P2.X, f.P2.Y), new Point2(f.P3.X, f.P3.Y) }, pt)) ?? faces.FirstOrDefault();

            // A point outside every box throws instead of returning a default height.
            if (face == null) throw new Exception("Brak triangla w tym miejscu");

            return face.GetZAt(pt);
        }
    }
}
