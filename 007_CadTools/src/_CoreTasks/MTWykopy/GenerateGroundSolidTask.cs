/*
 * Keeps the faces that FaceFilter reports as inside the polygon and above minZ, and pairs each one
 * with its points lowered by depth. The pair gives the top and bottom of an extrusion.
 */
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;
using CadTools.Core.Helpers;
using CadTools.Core.Models;

namespace CadTools._CoreTasks.MTWykopy
{
    public class GenerateGroundSolidTask
    {
        public List<ExtrusionFace> Execute(List<Face3D> faces, List<Point2> polygon, double minZ, double depth, double overlap)
        {
            var facesInside = faces.Where(f => FaceFilter.IsInside(f, polygon) && FaceFilter.IsAboveElevation(f, minZ)).ToList();
            return facesInside.Select(f => CreateExtrusionFace(f, depth)).ToList();
        }

        private ExtrusionFace CreateExtrusionFace(Face3D face, double depth)
        {
            var topPts = face.Points;
            // Only Z changes. Example: a vertex at Z 120 with depth 2 gets a bottom vertex at Z
            // 118 with the same X and Y.
            var bottomPts = topPts.Select(p => new Point3(p.X, p.Y, p.Z - depth)).ToList();

            return new ExtrusionFace
            {
                Top = topPts,
                Bottom = bottomPts
            };
        }
    }
}
