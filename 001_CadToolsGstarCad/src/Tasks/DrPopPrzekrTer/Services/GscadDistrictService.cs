/*
 * Collects 3DFACE entities from model space as 2D bounding boxes keyed by handle value, builds
 * districts along an alignment curve through the core district service, links each district to the
 * faces whose boxes overlap it, and recolors those faces district by district. The instance
 * methods GetTinFaces and ColorTinFacesByDistricts work through the transaction and database given
 * to the constructor, so that transaction must stay open while they run, and the caller must
 * commit it for the color changes to persist. The usual order is to read faces, create districts,
 * assign faces, then color.
 */
using CadTools.Core.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Services;
using CadTools.GstarCad.Geometry;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

using CadTools.Core.Geometry;
namespace CadTools.GstarCad.Tasks.DrPopPrzekrTer.Services
{
    /// <summary>
    /// GstarCAD implementation of district service
    /// Handles TIN face reading and purple district filtering
    /// </summary>
    public class GscadDistrictService
    {
        /// <summary>
        /// Shared by the instance methods that read and recolor faces; the caller owns it and
        /// decides when it is committed.
        /// </summary>
        private readonly Transaction _tr;
        private readonly Database _db;

        public GscadDistrictService(Transaction tr, Database db)
        {
            _tr = tr;
            _db = db;
        }

        /// <summary>
        /// Create districts using GstarCAD geometry
        /// </summary>
        /// <param name="axis">Route axis curve</param>
        /// <param name="kmStart">Start kilometer</param>
        /// <param name="kmEnd">End kilometer</param>
        /// <param name="maxLen">Max district length</param>
        /// <param name="width">District width</param>
        /// <returns>List of districts</returns>
        public List<District> CreateDistricts(
            Curve axis,
            double kmStart,
            double kmEnd,
            double maxLen,
            double width)
        {
            var geometry = new GscadAlignmentGeometry(axis);
            // The GstarCAD curve is wrapped in an alignment geometry object, so the core service
            // can split the km range without touching CAD types.
            return DistrictService.CreateDistricts(
                geometry, kmStart, kmEnd, maxLen, width);
        }

        /// <summary>
        /// Compute district bounding box using GstarCAD geometry
        /// </summary>
        private BoundingBox2D ComputeDistrictBox(
            Curve pl,
            double kmStart,
            double km0,
            double km1,
            double width)
        {
            // Kilometres become distances along the curve by subtracting the curve's starting km,
            // so a km equal to kmStart maps to the curve's start point.
            double s0 = km0 - kmStart;
            double s1 = km1 - kmStart;

            Point3d p0 = pl.GetPointAtDist(s0);
            Point3d p1 = pl.GetPointAtDist(s1);

            // The box spans both end points and is padded by width on every side, e.g. p0 (10,20),
            // p1 (30,5) and width 2 give min (8,3) and max (32,22).
            return new BoundingBox2D(
                Math.Min(p0.X, p1.X) - width,
                Math.Min(p0.Y, p1.Y) - width,
                Math.Max(p0.X, p1.X) + width,
                Math.Max(p0.Y, p1.Y) + width
            );
        }

        /// <summary>
        /// Podziel TIN na odcinki (district) nie dłuższe niż maxDistrictLengthM.
        /// Each district collects TIN faces that overlap with it.
        /// </summary>
        public List<District> PodzielTINNaDistricty(Curve pl, double kmStart, double kmEnd, double maxDistrictLengthM, double districtWidth)
        {
            if (pl == null)
                throw new ArgumentNullException(nameof(pl));

            var doc = Gssoft.Gscad.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // A separate transaction on the active document is opened here and committed before
            // the districts are returned.
            using (var tr = db.TransactionManager.StartTransaction())

            {

                var geometry = new GscadAlignmentGeometry(pl);

                var tinFaces = GetTinFaces();
              
                var service = new CadTools.CoreTasks.DrPopPrzekrTer.Services.DistrictService();
                
                // The core service both cuts the km range into pieces no longer than
                // maxDistrictLengthM and attaches the overlapping faces to each piece.
                var districts = service.BuildDistricts(
                    geometry,
                    tinFaces,
                    kmStart,
                    kmEnd,
                    maxDistrictLengthM,
                    districtWidth);

                tr.Commit();

                return districts;


            }


        }

        public List<TinFaceData> GetTinFaces()
        {
            var result = new List<TinFaceData>();

            var bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
            var ms = (BlockTableRecord)_tr.GetObject(
                bt[BlockTableRecord.ModelSpace],
                OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                // The class is tested by DXF name before the object is opened, so entities of
                // other types are never opened.
                if (id.ObjectClass.DxfName != "3DFACE")
                    continue;

                var ent = (Entity)_tr.GetObject(id, OpenMode.ForRead);
                var ext = ent.GeometricExtents;

                // The handle value is stored as a long so that later steps can turn it back into
                // an ObjectId; Z is dropped from the extents, so overlap tests are in plan only.
                result.Add(new TinFaceData
                {
                    Id = id.Handle.Value,
                    Box = new BoundingBox2D(
                        ext.MinPoint.X, ext.MinPoint.Y,
                        ext.MaxPoint.X, ext.MaxPoint.Y)
                });
            }

            return result;
        }

        /// <summary>
        /// Assign TIN IDs to districts based on bounding box intersection
        /// </summary>
        public static void AssignTinFacesToDistricts(
            List<District> districts,
            List<TinFaceData> tinFaces)
        {
            foreach (var district in districts)
            {
                // Each district's list is replaced rather than appended, and a face overlapping
                // several district boxes is listed in each of them.
                district.TinIds = tinFaces
                    .Where(t => district.Box.Intersects(t.Box))
                    .Select(t => t.Id)
                    .ToList();
            }
        }

        public void ColorTinFacesByDistricts(IEnumerable<District> districts)
        {
            var bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
            var ms = (BlockTableRecord)_tr.GetObject(
                bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            // Color indices run 1 to 255 and wrap back to 1, so the 256th district reuses the
            // first district's color.
            short colorIdx = 1;

            foreach (var district in districts)
            {
                if (colorIdx > 255) colorIdx = 1;  // reset palety

                foreach (var tinId in district.TinIds)
                {
                    try
                    {
                        // A handle that no longer resolves, or an object that cannot be opened for
                        // write, throws; the catch skips that face and continues with the rest.
                        var objId = _db.GetObjectId(false, new Handle(tinId), 0);

                        var entity = _tr.GetObject(objId, OpenMode.ForWrite) as Entity;
                        if (entity == null)
                            continue;

                        // A face listed in several districts ends up with the color of the last
                        // district that lists it.
                        entity.ColorIndex = colorIdx;
                    }
                    catch
                    {
                        // brak obiektu w DB — ignoruj
                    }
                }

                colorIdx++;
            }
        }

    }
}
