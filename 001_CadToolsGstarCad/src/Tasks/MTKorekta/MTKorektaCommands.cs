/*
 * Connects two LISP calls to terrain tasks that work on 3D faces in the active drawing. The height
 * query takes a 2D point, gathers nearby faces on layer TNTerPow-L, and lets MTKorektaTask compute
 * the elevation from them. The levelling call collects faces inside a polyline, reshapes them
 * against a plane through three points, writes them back, and returns the face count, fill and
 * cut. Each call does its reading and writing in one transaction that is committed before the
 * result is returned.
 */
using CadTools.CoreTasks.MTKorekta;
using CadTools.Core.Geometry;
using CadTools.Core.Models;
using CadTools.Core.Services;
using CadTools.GstarCad.Mapping;
using CadTools.GstarCad.Services;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;
using Application = Gssoft.Gscad.ApplicationServices.Core.Application;

namespace CadTools.GstarCad.Tasks.MTKorekta
{
    public class MTKorektaCommands
    {
        [LispFunction("MT_DajWysokoscTerenuWPktFFF")]
        public ResultBuffer MT_DajWysokoscTerenuWPktFFF(ResultBuffer args)
        {
            var tv = args.AsArray();

            // 1. Odczytaj punkt X i Y wskazany przez usera
            Point2 point = this.ReadPoint2(tv);

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var service = new CadMTService(tr, db);

                // Faces are gathered around the point with 50 as the distance argument and
                // restricted to layer TNTerPow-L; the height task sees only these faces.
                var faces = service.GetTinsFacesNearPoint(
                    point.ToCad(),
                    50,
                    "TNTerPow-L");

                var provider = new TerrainHeightService(faces);

                var task = new MTKorektaTask(provider);

                double height = task.Execute(point);

                tr.Commit();

                return new ResultBuffer(new TypedValue(
                    (int)LispDataType.Double,
                    height));
            }
        }

        private Point2 ReadPoint2(TypedValue[] tv)
        {
            // The first LISP argument must be a 2D point; any other type makes the cast throw.
            Point2d point = (Point2d)tv[0].Value;
            return new Point2(point.X, point.Y);
        }

        [LispFunction("MT_NiwelujFFF")]
        public ResultBuffer MT_NiwelujFFF(ResultBuffer args)
        {
            // 1) odczyt i konwersja LISP → Core
            TypedValue[] tv = args.AsArray();
            // The argument order is fixed: polyline id, then three 3D points defining the plane,
            // then the face layer name.
            var polylineId = (ObjectId)tv[0].Value;
            var p1 = ((Gssoft.Gscad.Geometry.Point3d)tv[1].Value).ToCore();
            var p2 = ((Gssoft.Gscad.Geometry.Point3d)tv[2].Value).ToCore();
            var p3 = ((Gssoft.Gscad.Geometry.Point3d)tv[3].Value).ToCore();
            string wysObrLayer = tv[4].Value.ToString();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // A — odczyt landmarków
                var polyline = (Polyline)tr.GetObject(polylineId, OpenMode.ForRead);
                var landmarks = polyline.ReadPolyline();

                // B — pobranie faces
                var service = new CadMTService(tr, db);

                // C — mapowanie CAD → Core i wyznaczenie płaszczyzny
                var faces = service.GetFacesInPolyline(polyline, wysObrLayer);
                var plane = new Plane3D(p1, p2, p3);

                // D — przetworzenie faces zgodnie z biznesem (MT_MainNiwelujFace)
                var task = new MTNiwelujTask();

                // The task changes the face objects only in memory. Nothing reaches the drawing
                // until ModyfyFaces writes them, and the volume is computed from the same modified
                // list.
                task.Execute(faces, landmarks, plane);

                int quantity = service.ModyfyFaces(faces);
                var result = service.CalculateVolume(faces);
                // The commit comes before the count check, so a run that modified no faces still
                // ends the transaction normally and then returns null, which LISP reads as nil.
                tr.Commit();

                if (quantity == 0) return null;
                return new ResultBuffer(
                    new TypedValue((int)LispDataType.ListBegin, null),
                    new TypedValue((int)LispDataType.Int32, result.FaceCount),
                    new TypedValue((int)LispDataType.Double, result.Fill),
                    new TypedValue((int)LispDataType.Double, result.Cut),
                    new TypedValue((int)LispDataType.ListEnd, null)
                );

            }
        }
    }
}
