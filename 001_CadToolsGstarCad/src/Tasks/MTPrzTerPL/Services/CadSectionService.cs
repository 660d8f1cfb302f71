/*
 * Collects 3D faces from model space whose 2D extents overlap the rectangle around a segment,
 * widened by an offset. Each face's handle, box and first three vertices are copied into
 * TinFaceData. The test compares bounding boxes only, so a face can be included when it overlaps
 * the rectangle without touching the segment itself.
 */
using System;
using System.Collections.Generic;
using CadTools.Core.Geometry;
using CadTools.Core.Models;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;

namespace CadTools.GstarCad.Tasks.MTPrzTerPL.Services
{
    public class CadSectionService
    {
        public static List<TinFaceData> GetTinFacesNearSegment(
            Point2d p1,
            Point2d p2,
            double offset,
            Database _db,
            Transaction _tr)
        {
            var faces = new List<TinFaceData>();

            // The search box is the segment's extent grown by offset on every side; for p1 (0,0),
            // p2 (10,5) and offset 2 it spans (-2,-3) to (12,7).
            double minX = Math.Min(p1.X, p2.X) - offset;
            double maxX = Math.Max(p1.X, p2.X) + offset;
            double minY = Math.Min(p1.Y, p2.Y) - offset;
            double maxY = Math.Max(p1.Y, p2.Y) + offset;

            var searchBox = new BoundingBox2D(minX, minY, maxX, maxY);

            BlockTable bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)_tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                // Checking the DXF class name skips non-face entities without opening them.
                if (id.ObjectClass.DxfName != "3DFACE")
                {
                    continue;
                }

                Entity ent = (Entity)_tr.GetObject(id, OpenMode.ForRead);
                Extents3d ext = ent.GeometricExtents;
                var faceBox = new BoundingBox2D(ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);

                if (!faceBox.Intersects(searchBox))
                {
                    continue;
                }

                Face f = ent as Face;
                // Only vertices 0 to 2 are stored, so a four-sided face is recorded as its first
                // triangle.
                faces.Add(new TinFaceData
                {
                    Id = id.Handle.Value,
                    Box = faceBox,
                    P1 = new Point3(f.GetVertexAt(0).X, f.GetVertexAt(0).Y, f.GetVertexAt(0).Z),
                    P2 = new Point3(f.GetVertexAt(1).X, f.GetVertexAt(1).Y, f.GetVertexAt(1).Z),
                    P3 = new Point3(f.GetVertexAt(2).X, f.GetVertexAt(2).Y, f.GetVertexAt(2).Z)
                });
            }

            return faces;
        }
    }
}
