/*
 * Turns a list of kilometres into terrain cross-sections: for each km it finds the first district
 * whose range contains it, reads that district's faces with their three corner points, and places
 * probe points perpendicular to the route axis at the given offsets. The probe points and faces go
 * to SectionCalculator, which returns the (x, z) profile. The result has one entry per input km,
 * in input order; a km outside every district, or in a district with no faces, gets an empty point
 * list. All CAD reads go through the caller's transaction.
 */
using CadTools.CoreTasks.DrPopPrzekrTer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.CoreTasks.DrPopPrzekrTer.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Services;
using CadTools.Infrastructure.Progress;
using CadTools.GstarCad.Geometry;
using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;
using CadTools.Core.Geometry;
using CadTools.Core.Models;
using System;
using System.Collections.Generic;
using Gssoft.Gscad.Geometry;
using CadTools.Core.Geometry;
using CadTools.Core.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Services;
using CadTools.Infrastructure.Progress;
using Gssoft.Gscad.DatabaseServices;
using System.Collections.Generic;
using System.Linq;

namespace CadTools.GstarCad.Tasks.DrPopPrzekrTer.Services
{
    /// <summary>
    /// GstarCAD section calculation service
    /// Handles TIN face reading and point intersection calculation
    /// </summary>
    public class GscadSectionService
    {
        /// <summary>
        /// Compute cross sections from TINs for all kilometers
        /// </summary>
        /// <param name="trasa">Route curve</param>
        /// <param name="kmStart">Start kilometer</param>
        /// <param name="kms">Kilometer list</param>
        /// <param name="xs">X distances</param>
        /// <param name="districts">Districts with TIN references</param>
        /// <param name="progress">Progress reporter</param>
        /// <param name="db">Database</param>
        /// <param name="tr">Transaction</param>
        /// <returns>List of compute results</returns>
        public static List<(double km, List<(double x, double z)> Points)> Compute(
            Curve trasa,
            double kmStart,
            List<double> kms,
            List<double> xs,
            List<District> districts,
            CadProgressReporter progress,
            Database db,
            Transaction tr)
        {
            var results = new List<(double km, List<(double x, double z)> Points)>();

            int i = 0;
            int total = kms.Count;

            foreach (var km in kms)
            {
                // A km on a boundary shared by two districts is served by whichever of them comes
                // first in the list.
                var district = districts.FirstOrDefault(d => km >= d.Km0 && km <= d.Km1);

                if (district == null || district.TinIds.Count == 0)
                {
                    // An empty entry still gets added so that results stay aligned one-to-one with
                    // kms.
                    results.Add((km, new List<(double, double)>()));
                    continue;
                }

                // 1. Load TIN faces for this district (GstarCAD specific)
                var tinFaces = ReadTinFaces(district, db, tr);

                // 2. Build probing points in XY
                var p = trasa.GetPointAtDist(km - kmStart);
                // EPS is the side length of the small box around each probe point; BOX pads the
                // box that encloses all probe points.
                const double EPS = 0.1;
                const double BOX = 5.0;

                // Only the direction of the derivative is used, so its length, which depends on
                // the curve's parametrisation, does not affect the result.
                var paramY = trasa.GetParameterAtDistance(km - kmStart);
                var d1 = trasa.GetFirstDerivative(paramY);

                // beta turns the tangent 90 degrees clockwise, so positive offsets lie to the
                // right of the direction of travel; with the tangent along +X, xShift 3 puts the
                // point at (p.X, p.Y - 3).
                double alpha = Math.Atan2(d1.Y, d1.X);
                double beta = alpha - Math.PI / 2.0;

                var probePoints = new List<(double x, BoundingBox2D Box)>();
                var pts = new List<Point2d>();

                foreach (var xShift in xs)
                {
                    var pt = new Point2d(
                        p.X + xShift * Math.Cos(beta),
                        p.Y + xShift * Math.Sin(beta)
                    );
                    pts.Add(pt);

                    // Each probe box is centred on its point, e.g. a point at (100,50) gets the
                    // box (99.95,49.95) to (100.05,50.05).
                    var box = new BoundingBox2D(
                        pt.X - EPS / 2, pt.Y - EPS / 2,
                        pt.X + EPS / 2, pt.Y + EPS / 2
                    );

                    // The offset itself is kept as the x of the section, so the calculator can
                    // report each height against its offset from the axis.
                    probePoints.Add((xShift, box));
                }

                // Extend probe box slightly
                var probe = new BoundingBox2D(
                    pts.Min(q => q.X) - BOX, pts.Min(q => q.Y) - BOX,
                    pts.Max(q => q.X) + BOX, pts.Max(q => q.Y) + BOX
                );

                // 3. Build structures for COM-free calculation
                var probePointsByKm = new Dictionary<double, BoundingBox2D>
                {
                    [km] = probe
                };

                var probePointsList = new Dictionary<double, List<(double x, BoundingBox2D Box)>>
                {
                    [km] = probePoints
                };

                // 4. Compute section using COM-free calculator
                var section = SectionCalculator.ComputeSectionAtKm(
                    km,
                    probe,
                    probePoints,   // Use probePoints directly
                    tinFaces
                );

                // The counter advances only for kilometres that reach the calculator, so when some
                // are skipped it ends below total.
                i++;
                progress.Report(1.0, $"Wyznaczenie przekroju dla poprzeczki {i} / {total}");

                results.Add((km, section));
            }

            return results;
        }

        /// <summary>
        /// Read TIN faces for district (GstarCAD specific)
        /// </summary>
        private static List<TinFaceData> ReadTinFaces(
            District district,
            Database db,
            Transaction tr)
        {
            var faces = new List<TinFaceData>();

            // Handle values come from the district's TinIds, the same long form used when the
            // faces were first collected.
            foreach (long handleValue in district.TinIds)
            {
                var handle = new Handle(handleValue);

                var id = db.GetObjectId(false, handle, 0);

                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                // Objects that are not entities are skipped, so fewer faces than handles can be
                // returned.
                if (ent == null) continue;

                var ext = ent.GeometricExtents;

                // Only vertices 0 to 2 are read, so a face is treated as a triangle and a fourth
                // corner, if present, is ignored.
                var face = ent as Face;
                faces.Add(new TinFaceData
                {
                    Id = handleValue,
                    Box = new BoundingBox2D(
                        ext.MinPoint.X, ext.MinPoint.Y,
                        ext.MaxPoint.X, ext.MaxPoint.Y
                    ),

                    P1 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(0).X, face.GetVertexAt(0).Y, face.GetVertexAt(0).Z),
                   P2 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(1).X, face.GetVertexAt(1).Y, face.GetVertexAt(1).Z),
                   P3 = new CadTools.Core.Geometry.Point3(face.GetVertexAt(2).X, face.GetVertexAt(2).Y, face.GetVertexAt(2).Z)

               });
            }

            return faces;
        }
    }
}
