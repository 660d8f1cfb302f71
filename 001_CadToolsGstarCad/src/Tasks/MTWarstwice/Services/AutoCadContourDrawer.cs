/*
 * Turns contour results into drawing entities. For each level, the segments are joined into point
 * chains, each chain becomes a polyline on layer TNTerWar-L, and text labels with the level value
 * are placed along it. Every level gets its own colour from ColorGenerator, in the order the
 * levels arrive. The layer is created or made usable before any entity is added. All objects are
 * added through the transaction given to the constructor, so the caller must commit it for them to
 * persist.
 */
using System.Collections.Generic;
using System.Linq;
using CadTools._Core.Contours;
using CadTools._CoreTasks.MTWarstwice.Services;
using CadTools.Core.Geometry;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.Colors;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Application = Gssoft.Gscad.ApplicationServices.Core.Application;
using Point3 = CadTools.Core.Geometry.Point3;

namespace CadTools.GstarCad.Tasks.MTWarstwice.Services
{
    public class AutoCadContourDrawer
    {
        private readonly Transaction _tr;
        private readonly Database _db;

        public AutoCadContourDrawer(Transaction tr, Database db)
        {
            _tr = tr;
            _db = db;
        }

        public void Draw(List<(double Level, List<(Point3 P1, Point3 P2)> Segments)> result, bool draw3D)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Model space is opened for write because every polyline and label is appended to it.
            BlockTable bt = (BlockTable)_tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)_tr.GetObject(
                bt[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite);

            EnsureLayer(db, _tr, "TNTerWar-L");

            ColorGenerator cg = new ColorGenerator();
            // One colour is generated per level. colorIndex advances once per level even when that
            // level yields no polyline, which keeps colours aligned with level positions.
            var colors = cg.GenerateColors(result.Count);

            int colorIndex = 0;

            foreach (var level in result)
            {
                // 1. Dolacz segmenty tego poziomu w poliline
                var polylinesPoints = SegmentJoiner.JoinSegments(level.Segments, 0.01);

                foreach (var polylinePoints in polylinesPoints)
                {
                    // Each point's Z is replaced by the level value, so every chain lies flat at
                    // its own level.
                    var pts3d = polylinePoints
                        .Select(p => new Point3(p.X, p.Y, level.Level))
                        .ToList();

                    DrawPolyline(btr, pts3d, colors[colorIndex], draw3D);
                }

                colorIndex++;
            }
        }

        private void EnsureLayer(Database db, Transaction tr, string layerName)
        {
            LayerTable lt =
                (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

            // An existing layer is switched on, thawed and unlocked so the new polylines and texts
            // are visible and can be placed on it.
            if (lt.Has(layerName))
            {
                ObjectId id = lt[layerName];

                LayerTableRecord layer =
                    (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);

                layer.IsOff = false;
                layer.IsFrozen = false;
                layer.IsLocked = false;
            }
            else
            {
                // The table was opened for read and must be upgraded before a record can be added;
                // the new layer gets colour index 7.
                lt.UpgradeOpen();

                LayerTableRecord newLayer = new LayerTableRecord
                {
                    Name = layerName,
                    Color = Gssoft.Gscad.Colors.Color.FromColorIndex(
                                ColorMethod.ByAci, 7)
                };

                lt.Add(newLayer);
                tr.AddNewlyCreatedDBObject(newLayer, true);
            }
        }

        private void AddTextsAlongPolyline(
                BlockTableRecord btr,
                List<Point3> pts,
                short color,
                double z,
                bool draw3D)
        {
            // Each placement supplies a position as Item1 and a rotation as Item2; 20 is passed as
            // TextPlacement's second argument.
            foreach (var placement in TextPlacement.GetPositions(pts, 20))
            {
                // The label shows the level with two decimals, e.g. 123.456 becomes "123.46"; in
                // flat mode its Z is forced to 0 to match the polyline.
                DBText text = new DBText
                {
                    Position = new Gssoft.Gscad.Geometry.Point3d(
                                   placement.Item1.X,
                                   placement.Item1.Y,
                                   draw3D ? placement.Item1.Z : 0),
                    Height = 1.5,
                    TextString = z.ToString("F2"),
                    Rotation = placement.Item2,
                    Layer = "TNTerWar-L",
                    ColorIndex = color
                };

                btr.AppendEntity(text);
                _tr.AddNewlyCreatedDBObject(text, true);
            }
        }

        private void DrawPolyline(
                BlockTableRecord btr,
                List<Point3> pts,
                short colorIndex,
                bool draw3D)
        {
            // A chain with fewer than two points cannot form a polyline and gets neither a
            // polyline nor labels.
            if (pts.Count < 2)
            {
                return;
            }

            Polyline pl = new Polyline();

            for (int i = 0; i < pts.Count; i++)
            {
                pl.AddVertexAt(
                     i,
                     new Gssoft.Gscad.Geometry.Point2d(
                         pts[i].X,
                         pts[i].Y),
                     0,
                     0,
                     0);
            }

            // A lightweight polyline has one elevation for all its vertices, taken here from the
            // first point. In flat mode it sits at 0, while the labels still show the real level.
            pl.Elevation = draw3D ? pts[0].Z : 0;
            pl.Layer = "TNTerWar-L";
            pl.Color = Gssoft.Gscad.Colors.Color.FromColorIndex(
                            ColorMethod.ByAci,
                            colorIndex);

            btr.AppendEntity(pl);
            _tr.AddNewlyCreatedDBObject(pl, true);

            AddTextsAlongPolyline(btr, pts, colorIndex, pts[0].Z, draw3D);
        }
    }
}
