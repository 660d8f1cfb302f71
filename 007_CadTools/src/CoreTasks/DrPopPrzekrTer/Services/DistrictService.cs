/*
 * Splits an alignment between two chainages into consecutive districts, gives each an axis-aligned
 * box around the road strip, and lists the TIN faces overlapping each box. SectionCalculator then
 * samples terrain heights in small boxes to build cross-section profiles. CreateDistricts steps
 * along the chainage and calls ComputeDistrictBox, which builds four corner points with
 * GetDistrictBorderPoints and takes their extent. Face ids are filled either by
 * AssignTinFacesToDistricts, which replaces each district's list, or by BuildDistricts, which
 * creates the districts and appends to their lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;
using CadTools.Core.Models;
using CadTools.CoreTasks.DrPopPrzekrTer.Geometry;
using CadTools.CoreTasks.DrPopPrzekrTer.Models;

namespace CadTools.CoreTasks.DrPopPrzekrTer.Services
{
    /// <summary>
    /// Odpowiada za dzielenie terenu na dystrykty (osie km) oraz przypisywanie do nich przekrojów TIN.
    /// </summary>
    public class DistrictService
    {
        /// <summary>
        /// Dzieli oś na dystrykty o zadanych parametrach.
        /// </summary>
        public static List<District> CreateDistricts(IAlignmentGeometry axis, double kmStart, double kmEnd, double maxLen, double width)
        {
            var districts = new List<District>();

            // Each step covers maxLen and the last is cut at kmEnd. Example: kmStart 0, kmEnd 250,
            // maxLen 100 gives districts 0–100, 100–200, 200–250. With kmStart >= kmEnd the list
            // is empty.
            for (double km0 = kmStart; km0 < kmEnd; km0 += maxLen)
            {
                double km1 = Math.Min(km0 + maxLen, kmEnd);
                // kmStart is passed so that km0 and km1 can be turned into distances from the
                // alignment start.
                var box = ComputeDistrictBox(axis, kmStart, km0, km1, width);

                districts.Add(new District
                {
                    Km0 = km0,
                    Km1 = km1,
                    Box = box
                });
            }

            return districts;
        }

        /// <summary>
        /// Przypisuje identyfikatory przekrojów TIN do odpowiadających im dystryktów.
        /// </summary>
        public static void AssignTinFacesToDistricts(List<District> districts, List<TinFaceData> tinFaces, IProgressReporter progress = null)
        {
            // Progress is optional; it advances one unit per district, with the district's
            // position in the message.
            int count = districts.Count;
            int index = 0;

            foreach (var district in districts)
            {
                // Any ids already on the district are replaced. Because each box reaches past its
                // chainage range, neighbouring boxes overlap, so one face can be listed in two
                // districts.
                district.TinIds = tinFaces
                    .Where(t => district.Box.Intersects(t.Box))
                    .Select(t => t.Id)
                    .ToList();

                progress?.Report(1, $"Podział modelu terenu na obszary {++index} / {count}");
            }
        }

        /// <summary>
        /// Oblicza bounding box na podstawie odległości km i szerokości pasa.
        /// </summary>
        private static BoundingBox2D ComputeDistrictBox(IAlignmentGeometry axis, double kmStart, double km0, double km1, double width)
        {
            // Each end is pushed 10 units outward along the axis, so the box extends beyond the
            // district's own chainage range.
            const double deltaFromKm = 10; // Ofset od płatu TIN
            double start = km0 - kmStart;
            double end = km1 - kmStart;

            var allPoints = new List<Point2>();

            // The start border moves backward and the end border forward, giving four corners. The
            // box spans only these four points, so the axis shape between the ends does not
            // enlarge it.
            allPoints.AddRange(GetDistrictBorderPoints(axis, start, true, deltaFromKm, width));
            allPoints.AddRange(GetDistrictBorderPoints(axis, end, false, deltaFromKm, width));

            return new BoundingBox2D(
                allPoints.Min(p => p.X),
                allPoints.Min(p => p.Y),
                allPoints.Max(p => p.X),
                allPoints.Max(p => p.Y)
            );
        }

        /// <summary>
        /// Zwraca punkty graniczne dystryktu (po prawej i lewej u wybranego km).
        /// </summary>
        public static IEnumerable<Point2> GetDistrictBorderPoints(IAlignmentGeometry axis, double distance, bool isStart, double delta, double width)
        {
            var pt = axis.GetPointAtDistance(distance);
            double ang = axis.GetTangentAngleAtDistance(distance);
            // Adding PI reverses the tangent, so the start border moves against the direction of
            // increasing distance.
            double shifted = isStart ? ang + Math.PI : ang;

            var tempPt = new Point2(pt.X + Math.Cos(shifted) * delta, pt.Y + Math.Sin(shifted) * delta);

            double radAngle = ang + Math.PI / 2.0;
            double half = width / 2.0;

            // Example: point (100, 50), tangent 0, delta 10, width 20, isStart true gives tempPt
            // (90, 50), then pt1 (90, 60) and pt2 (90, 40).
            var pt1 = new Point2(tempPt.X + Math.Cos(radAngle) * half, tempPt.Y + Math.Sin(radAngle) * half);
            var pt2 = new Point2(tempPt.X - Math.Cos(radAngle) * half, tempPt.Y - Math.Sin(radAngle) * half);

            return new[] { pt1, pt2 };
        }                  

        /// <summary>
        /// Creates the districts, then adds each face id to every district whose box overlaps the
        /// face's box. Ids go into the empty list each new District starts with, in tinFaces order;
        /// a face id that occurs twice is added twice.
        /// </summary>
        public List<District> BuildDistricts(
            IAlignmentGeometry axis,
            IEnumerable<TinFaceData> tinFaces,
            double kmStart, double kmEnd,
            double maxDistrictLength, double width)
        {
            var districts = CreateDistricts(axis, kmStart, kmEnd, maxDistrictLength, width);
            foreach (var t in tinFaces)
            {
                foreach (var d in districts)
                {
                    if (d.Box.Intersects(t.Box))
                    {
                        d.TinIds.Add(t.Id);
                    }
                }
            }

            return districts;
        }
    }

    public static class SectionCalculator
    {
        /// <summary>
        /// The keys of bigBoxes are chainages, and boxesPerKm must hold a list for each of them or
        /// the lookup throws. Each list pairs an offset across the section with a small box.
        /// </summary>
        public static List<(double km, List<(double d, double z)> section)> Compute(
            Dictionary<double, BoundingBox2D> bigBoxes,
            Dictionary<double, List<(double km, BoundingBox2D box)>> boxesPerKm,
            List<TinFaceData> tins)
        {
            var allResults = new List<(double, List<(double, double)>)>();

            foreach (var km in bigBoxes.Keys)
            {
                var section = new List<(double d, double z)>();

                foreach (var tin in tins)
                {
                    // The large box serves as a quick filter before each small box is tested.
                    if (!bigBoxes[km].Intersects(tin.Box)) continue;

                    foreach (var (d, b) in boxesPerKm[km])
                    {
                        var center = new Point2((b.MinX + b.MaxX) / 2, (b.MinY + b.MaxY) / 2);
                        // Every face overlapping a small box adds its height at the box centre, so
                        // one offset can appear once per overlapping face.
                        if (b.Intersects(tin.Box))
                            section.Add((d, tin.GetZAt(center)));
                    }
                }

                // OrderBy is stable, so entries with equal offsets keep the order of the faces.
                allResults.Add((km, section.OrderBy(h => h.d).ToList()));
            }

            return allResults;
        }

        /// <summary>
        /// Uses the same sampling as Compute for one cross-section, but averages all heights found
        /// at one offset into a single entry. Example: two faces at offset 2.5 give 10.0 and 10.4,
        /// so the result holds (2.5, 10.2).
        /// </summary>
        public static List<(double d, double z)> ComputeSectionAtKm(
       double km,
       BoundingBox2D bigBox,
       List<(double d, BoundingBox2D box)> boxes,
       List<TinFaceData> tins)
        {
            var dict = new Dictionary<double, List<double>>(); // bucket centers with collected Z

            foreach (var tin in tins)
            {
                if (!bigBox.Intersects(tin.Box)) continue;

                foreach (var (d, b) in boxes)
                {
                    if (!b.Intersects(tin.Box)) continue;

                    var center = new Point2((b.MinX + b.MaxX) * 0.5, (b.MinY + b.MaxY) * 0.5);
                    var z = tin.GetZAt(center);

                    if (!dict.TryGetValue(d, out var zs))
                    {
                        zs = new List<double>();
                        dict[d] = zs;
                    }
                    zs.Add(z);
                }
            }

            // Offsets that no face overlapped do not appear in the result.
            var res = dict
                .Select(kv => (bucket: kv.Key, z: kv.Value.Average()))
                .OrderBy(p => p.bucket)
                .ToList();

            return res;
        }
    }

}
