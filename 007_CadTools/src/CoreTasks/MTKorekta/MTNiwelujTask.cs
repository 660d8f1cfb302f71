/*
 * Moves TIN vertices that lie inside a polygon onto a plane, keeping each vertex's previous
 * position, then recomputes each face's volume.
 */
using System.Collections.Generic;
using CadTools.Core.Geometry;
using CadTools.Core.Models;

namespace CadTools.CoreTasks.MTKorekta
{
    public class MTNiwelujTask
    {
        public void Execute(List<EditableTinFace> faces, List<Point2> polygon, Plane3D plane)
        {
            foreach (var face in faces)
            {
                for (int i = 0; i < face.Vertices.Count; i++)
                {
                    Point3 pt = face.Vertices[i];
                    Point2 pt2 = new(pt.X, pt.Y);

                    if (!Polygon2D.Contains(polygon, pt2))
                        continue;

                    double newZ = plane.GetZ(pt2);

                    // The old vertex is saved at the same index before it is overwritten, so
                    // VerticesBefore must be at least as long as Vertices.
                    face.VerticesBefore[i] = new Point3(pt.X, pt.Y, pt.Z);
                    face.Vertices[i] = new Point3(pt.X, pt.Y, newZ);
                }

                // This runs for every face, even when none of its vertices moved.
                face.CalculateVolume();
            }
        }
    }
}
