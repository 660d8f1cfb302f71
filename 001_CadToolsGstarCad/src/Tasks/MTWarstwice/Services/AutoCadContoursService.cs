/*
 * Generates contours from the triangulated terrain. Faces on layer TNTerPow-L are read in one
 * transaction, converted to core points, and passed with the step and progress reporter to
 * GenerateContoursTask. A second transaction then asks whether contours should be drawn in 3D and
 * lets AutoCadContourDrawer add them before committing. Reading and generation finish before the
 * user is prompted, so the question appears only after the calculation has run.
 */
using System.Collections.Generic;
using System.Linq;
using CadTools._CoreTasks.MTWarstwice.Services;
using CadTools.Core.Geometry;
using CadTools.GstarCad.Mapping;
using CadTools.Infrastructure.Progress;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.Geometry;
using Application = Gssoft.Gscad.ApplicationServices.Core.Application;
using Point3 = CadTools.Core.Geometry.Point3;

namespace CadTools.GstarCad.Tasks.MTWarstwice.Services
{
    public class AutoCadContoursService
    {
        public void GenerateContours(double step, CadProgressReporter progress)
        {
            var rawFaces = GetTinFaces("TNTerPow-L");

            var generator = new GenerateContoursTask();

            // Each face's CAD points are mapped to core points so the generator works without CAD
            // types.
            var faces = rawFaces
                .Select(face => face.Select(p => p.ToCore()).ToList())
                .ToList();

            var levels = generator.Execute(faces, step, progress);

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var drawer = new AutoCadContourDrawer(tr, db);
                bool draw3D = AskFor3DContours();
                drawer.Draw(levels, draw3D);

                tr.Commit();
            }
        }

        private List<List<Point3d>> GetTinFaces(string layerName)
        {
            var tinFaces = new List<List<Point3d>>();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                                                        bt[BlockTableRecord.ModelSpace],
                                                        OpenMode.ForRead);

                foreach (ObjectId id in ms)
                {
                    // Every model space entity is opened to check its layer, and the layer name
                    // must match exactly, including case.
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || ent.Layer != layerName)
                    {
                        continue;
                    }

                    if (ent is Face face)
                    {
                        var triangle = new List<Point3d>
        {
            face.GetVertexAt(0),
            face.GetVertexAt(1),
            face.GetVertexAt(2)
        };

                        // Sprawdź czy punkt 4 jest inny niż punkt 3 (trójkąt degenerowany)
                        Point3d p4 = face.GetVertexAt(3);
                        // A 3D face stores four corners, and a triangle repeats its third corner
                        // as the fourth. The fourth corner is therefore kept only when it differs
                        // within the default tolerance, giving lists of three or four points.
                        if (!p4.IsEqualTo(triangle[2]))
                        {
                            triangle.Add(p4);
                        }

                        tinFaces.Add(triangle);
                    }
                }

                // Committing ends the read-only transaction; nothing in it was changed.
                tr.Commit();
            }

            return tinFaces;
        }

        public bool AskFor3DContours()
        {
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            Editor _ed = _doc.Editor;

            var pko = new PromptKeywordOptions("\nCzy rysować warstwice przestrzennie?")
            {
                AllowNone = true
            };

            pko.Keywords.Add("Tak");
            pko.Keywords.Add("Nie");
            pko.Keywords.Default = "Nie";

            var pr = _ed.GetKeywords(pko);

            // Any status other than OK, such as a cancel, counts as no; only the keyword Tak
            // selects 3D drawing.
            if (pr.Status != PromptStatus.OK) return false;

            return pr.StringResult == "Tak";
        }
    }
}
