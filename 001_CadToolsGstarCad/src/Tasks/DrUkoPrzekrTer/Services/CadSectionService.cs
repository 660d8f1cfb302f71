using CadTools.Core.Models;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using System;
using System.Collections.Generic;
using CadTools.Core.Geometry;

namespace CadTools.GstarCad.Tasks.DrUkoPrzekrTer.Services
{
    /// <summary>
    /// GstarCAD implementation for CAD section service
    /// Handles 3DFACE entity reading and TIN face filtering
    /// </summary>
    public class CadSectionService
    {
        /// <summary>
        /// Get TIN faces near the section segment
        /// </summary>
        /// <param name="p1">Start point of segment</param>
        /// <param name="p2">End point of segment</param>
        /// <param name="offset">Offset around segment</param>
        /// <param name="_db">Database</param>
        /// <param name="_tr">Transaction</param>
        /// <returns>List of TIN faces with potential 3D points</returns>
        public static List<TinFaceData> GetTinFacesNearSegment(
            Point2d p1,
            Point2d p2,
            double offset,
            Database _db,
            Transaction _tr)
        {
            // Collects every 3DFACE in model space whose 2D extents overlap the segment box grown
            // by offset; an empty list means no face lies near the segment.
            var allTinFaces = new List<TinFaceData>();

            // Build bounding box
            var minX = Math.Min(p1.X, p2.X) - offset;
            var maxX = Math.Max(p1.X, p2.X) + offset;
            var minY = Math.Min(p1.Y, p2.Y) - offset;
            var maxY = Math.Max(p1.Y, p2.Y) + offset;

            var bbox = new BoundingBox2D(minX, minY, maxX, maxY);

            // Get TIN faces
            var blockTable = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
            var modelSpace = (BlockTableRecord)_tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);

            foreach (ObjectId id in modelSpace)
            {
                // Checking the DXF class name first avoids opening entities that are not faces at
                // all.
                if (id.ObjectClass.DxfName != "3DFACE")
                    continue;

                var entity = (Entity)_tr.GetObject(id, OpenMode.ForRead);

                // Check bounding box intersection
                var extents = entity.GeometricExtents;
                var faceBbox = new BoundingBox2D(
                    extents.MinPoint.X, extents.MinPoint.Y,
                    extents.MaxPoint.X, extents.MaxPoint.Y);

                // Only the XY extents are compared, so elevation never excludes a face.
                if (!faceBbox.Intersects(bbox))
                    continue;

                // Get actual 3D points from face (GstarCAD specific)
                var face = entity as Face;
                // Box holds the face's own extents, not the search box, so callers can filter the
                // result again by their own area.
                allTinFaces.Add(
                    new TinFaceData
                    {
                        Id = id.Handle.Value,
                        Box = faceBbox
                    });

                    // Store actual 3D points
                    allTinFaces
                    [allTinFaces.Count - 1].P1 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(0).X, face.GetVertexAt(0).Y, face.GetVertexAt(0).Z);
                // Only vertices 0 to 2 are stored, so the face is treated as a triangle and a
                // fourth vertex of a quad face is dropped.
                allTinFaces
                    [allTinFaces.Count - 1].P2 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(1).X, face.GetVertexAt(1).Y, face.GetVertexAt(1).Z);
                allTinFaces
                    [allTinFaces.Count - 1].P3 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(2).X, face.GetVertexAt(2).Y, face.GetVertexAt(2).Z);
            }

            return allTinFaces;
        }
    }
}
