/*
 * Works on 3D faces in model space through a transaction the caller opens and later commits. It
 * picks faces on one layer either near a point or touching a polyline, and writes edited vertices
 * back with a color by sign. It also totals fill and cut. GetFacesInPolyline builds
 * EditableTinFace records keyed by handle value, with Volume set to zero. ModyfyFaces and
 * CalculateVolume then read those records.
 */
using CadTools.Core.Geometry;
using CadTools.Core.Helpers;
using CadTools.Core.Models;
using CadTools.GstarCad.Geometry;
using CadTools.GstarCad.Mapping;

using Gssoft.Gscad;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;

using System;
using System.Collections.Generic;
using System.Linq;


namespace CadTools.GstarCad.Services;

public class CadMTService
{
    /// <summary>
    /// Every object is opened through this transaction, so it must stay open while any method runs.
    /// </summary>
    private readonly Transaction _tr;
    private readonly Database _db;

    public CadMTService(Transaction tr, Database db)
    {
        _tr = tr; 
        _db = db;
    }


    public List<TinFaceData> GetTinsFacesNearPoint(Point2d pt, double radius, string layer)
    {
        var result = new List<TinFaceData>();
        var bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)_tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        // Squared distances are compared so no square root is needed. With radius 2, r2 is 4, and
        // a centroid offset by (1,1) gives 2, so the face is kept.
        double r2 = radius * radius;

        foreach (ObjectId id in ms)
        {

            if (_tr.GetObject(id, OpenMode.ForRead) is not Face face) continue;

            if (face.Layer != layer) continue;

            // Only the first three corners are read, so a four-corner face is treated as the
            // triangle formed by corners 0, 1 and 2.
            var vertices = new[]
            {
            face.GetVertexAt(0),
            face.GetVertexAt(1),
            face.GetVertexAt(2)
        };
            // The filter tests only the centroid, so a face whose edge crosses the circle but
            // whose centroid lies outside it is skipped.
            var center = new Point2d(
                (vertices[0].X + vertices[1].X + vertices[2].X) / 3.0,
                (vertices[0].Y + vertices[1].Y + vertices[2].Y) / 3.0
            );
            double dx = center.X - pt.X, dy = center.Y - pt.Y;
            if (dx * dx + dy * dy > r2) continue;

            // Box is the XY extents of the three corners; corners (0,0), (4,1) and (2,3) give a
            // box from (0,0) to (4,3).
            result.Add(new TinFaceData
            {
                P1 = new Point3(vertices[0].X, vertices[0].Y, vertices[0].Z),
                P2 = new Point3(vertices[1].X, vertices[1].Y, vertices[1].Z),
                P3 = new Point3(vertices[2].X, vertices[2].Y, vertices[2].Z),
                Box = new BoundingBox2D(
                    Math.Min(vertices.Min(p => p.X), vertices.Max(p => p.X)),
                    Math.Min(vertices.Min(p => p.Y), vertices.Max(p => p.Y)),
                    Math.Max(vertices.Min(p => p.X), vertices.Max(p => p.X)),
                    Math.Max(vertices.Min(p => p.Y), vertices.Max(p => p.Y)))
            });
        }


        return result;
    }

    public List<EditableTinFace> GetFacesInPolyline(Polyline poly, string layer)
    {
        var editableTinFaces = new List<EditableTinFace>();
        var polygon = poly.ToCorePoints();
        var bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)_tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

        foreach (ObjectId id in ms)
        {
            if (_tr.GetObject(id, OpenMode.ForRead) is not Face face) continue;

            if (face.Layer != layer) continue;


            var vertices = new List<Point3>();
            // All four corners are copied, unlike GetTinsFacesNearPoint, which reads three.
            for (short i = 0; i < 4; i++)
            {
                var p = face.GetVertexAt(i);
                vertices.Add(new Point3(p.X, p.Y, p.Z));
            }


            // The touch test is left to PolygonHelper, with the face's 3D corners and the
            // polyline's 2D vertices.
            if (!PolygonHelper.FaceTouchesPolygon(vertices, polygon)) continue;


            // VerticesBefore is a separate copy, so edits made later to Vertices leave the
            // original corners recorded.
            editableTinFaces.Add(new EditableTinFace
            {
                Id = id.Handle.Value,
                Vertices = vertices,
                VerticesBefore = vertices.Select(v => new Point3(v.X, v.Y, v.Z)).ToList(),
                Volume = 0
            });
        }
        return editableTinFaces;
    }


    public int ModyfyFaces(List<EditableTinFace> faces)
    {
        int count = 0;
        foreach (var f in faces)
        {
            // The stored handle value is resolved back to an object id in this database before the
            // face is opened for write.
            var dbId = f.Id.ToObjectId(_db);
            var face = (Face)_tr.GetObject(dbId, OpenMode.ForWrite);
            // Corner i is set from Vertices[i] for each stored vertex.
            for (short i = 0; i < f.Vertices.Count; i++)
                face.SetVertexAt(i, f.Vertices[i].ToCad());

            // A volume of exactly zero gets the same color as fill (90), and only negative volumes
            // get 140.
            if (f.Volume >= 0)
                face.ColorIndex = 90;
            else
                face.ColorIndex = 140; // niebieski
            // count is the number of faces written, which matches faces.Count when no face fails
            // to open.
            count++;
        }
        return count;
    }


    public VolumeResult CalculateVolume(IEnumerable<EditableTinFace> faces)
    {
        var result = new VolumeResult();

        foreach (var f in faces)
        {
            result.FaceCount++;
            // Cut is kept positive; a volume of -3.5 adds 3.5 to Cut, and a zero volume adds
            // nothing while still raising FaceCount.
            if (f.Volume >= 0)
                result.Fill += f.Volume;
            else
                result.Cut += -f.Volume;
        }
        return result;
    }


}
