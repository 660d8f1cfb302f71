using System;
using System.Collections.Generic;
using System.Linq;
using CadTools.Core.Abstractions;
using CadTools.Core.Geometry;

namespace CadTools.CoreTasks.DrPopPrzekrTer.Geometry
{
    /// <summary>
    /// Odpowiada za generowanie geometrii związanej z dystryktami (obszarami na pasie drogi).
    /// </summary>
    public static class DistrictGeometry
    {
        /// <summary>
        /// Oblicza bounding box dla danego dystryktu (od km0 do km1).
        /// </summary>
        public static BoundingBox2D ComputeDistrictBox(
            IAlignmentGeometry axis,
            double kmStart,
            double km0,
            double km1,
            double width)
        {
            // Each end is pushed 10 units along the axis beyond the district limits.
            const double deltaProlong = 10; // przesunięcie od TIN, żeby nie „ciąć” geometrii

            // Chainages are converted to distances measured from kmStart along the axis.
            double start = km0 - kmStart;
            double end = km1 - kmStart;

            var allPoints = new List<Point2>();
            allPoints.AddRange(GetDistrictBorderPoints(axis, start, isStart: true, delta: deltaProlong, width: width));
            allPoints.AddRange(GetDistrictBorderPoints(axis, end, isStart: false, delta: deltaProlong, width: width));

            return CreateBoundingBox(allPoints);
        }

        /// <summary>
        /// Zwraca dwa punkty leżące na linii prostopadłej do osi:
        /// jeden po lewej, drugi po prawej stronie pasa.
        /// </summary>
        private static IEnumerable<Point2> GetDistrictBorderPoints(
            IAlignmentGeometry axis,
            double dist,
            bool isStart,
            double delta,
            double width)
        {
            var pt = axis.GetPointAtDistance(dist);
            double tan = axis.GetTangentAngleAtDistance(dist);

            // Start: odsuwamy się „wstecz”, End: „do przodu”
            double angTangent = tan;
            double angNormal = angTangent + Math.PI / 2.0;

            // A negative sign moves the start backward along the tangent; this gives the same
            // result as adding pi to the angle.
            double shiftDir = isStart ? -1.0 : 1.0;
            var shifted = new Point2(
                pt.X + Math.Cos(angTangent) * delta * shiftDir,
                pt.Y + Math.Sin(angTangent) * delta * shiftDir);

            double half = width / 2.0;

            // The first point is on the left of the travel direction, the second on the right.
            yield return new Point2(
                shifted.X + Math.Cos(angNormal) * half,
                shifted.Y + Math.Sin(angNormal) * half);

            yield return new Point2(
                shifted.X - Math.Cos(angNormal) * half,
                shifted.Y - Math.Sin(angNormal) * half);
        }

        /// <summary>
        /// Tworzy bounding box z listy punktów.
        /// </summary>
        private static BoundingBox2D CreateBoundingBox(IEnumerable<Point2> pts)
        {
            // The sequence is iterated four times, and an empty sequence makes Min throw.
            double minX = pts.Min(p => p.X);
            double maxX = pts.Max(p => p.X);
            double minY = pts.Min(p => p.Y);
            double maxY = pts.Max(p => p.Y);

            return new BoundingBox2D
            {
                MinX = minX,
                MinY = minY,
                MaxX = maxX,
                MaxY = maxY
            };
        }
    }
}
