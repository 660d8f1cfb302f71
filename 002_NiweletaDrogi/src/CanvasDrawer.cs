/*
 * Turns profile data, given as (chainage, elevation) or (chainage, elevation, radius) tuples, into
 * WPF shapes and text blocks. Each method adds its elements straight to canvas.Children. All
 * coordinates pass through ToPixels, so every call must get the same origin, scales, margins and
 * pixel height for the layers to line up. Grips, radius labels, slope labels and curve arcs are
 * also returned or appended to caller lists, so the caller can find or remove them later. Vertical
 * curves and radius labels are built only at interior vertices; the first and last points never
 * get them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace NiweletaDrogi
{
    /// <summary>
    /// Draws the profile's terrain, grade line, grips and labels on the canvas. Every point is
    /// given in metres (chainage, elevation) and converted with Przeliczanie.CoordinatesMeterToPixels.
    /// </summary>
    public static class CanvasDrawer
    {
        /// <summary>
        /// Wraps the tuple from CoordinatesMeterToPixels in a Point. Its parameter order differs
        /// from the helper's (pixHeight, left, bottom come before the scales), so keep both in step
        /// when editing either.
        /// </summary>
        private static Point ToPixels(double x, double y, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY)
        {
            var (px, py) = Przeliczanie.CoordinatesMeterToPixels(x, y, xStart, yStart, scaleX, scaleY, left, bottom, pixHeight);
            return new Point(px, py);
        }

        /// <summary>
        /// Adds the points as one 2-pixel polyline in list order. An empty list still adds an empty
        /// Polyline to the canvas.
        /// </summary>
        public static Polyline DrawPolylineOnCanvas(Canvas canvas, List<(double, double)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY, Brush brush)
        {
            var polyline = new Polyline { Stroke = brush, StrokeThickness = 2 };
            foreach (var (x, y) in points)
                polyline.Points.Add(ToPixels(x, y, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY));
            canvas.Children.Add(polyline);
            return polyline;
        }

        /// <summary>
        /// The radius is dropped here, so this draws the grade line straight through the vertices;
        /// DrawFilletArcs draws the rounding separately.
        /// </summary>
        public static Polyline DrawPolylineOnCanvas(Canvas canvas, List<(double x, double y, double r)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY, Brush brush)
        {
            return DrawPolylineOnCanvas(canvas, points.Select(p => (p.x, p.y)).ToList(), xStart, yStart, pixHeight, left, bottom, scaleX, scaleY, brush);
        }

        /// <summary>
        /// A vertical line from yStart to yEnd at each extra chainage, with its name at the top.
        /// </summary>
        public static void DrawAdditionalVerticalLines(Canvas canvas, List<(double distance, string name)> lines, double xStart, double yStart, double yEnd, int pixHeight, double left, double bottom, double scaleX, double scaleY, Brush lineBrush, Brush textBrush, int textHeight, int lineThickness)
        {
            foreach (var (distance, name) in lines)
            {
                // Both ends share the chainage, so the line is vertical. yStart is passed both as
                // the bottom elevation and as the elevation origin of the conversion.
                Point p1 = ToPixels(distance, yStart, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY);
                Point p2 = ToPixels(distance, yEnd, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY);
                // A zero or negative thickness is raised to 1 pixel so the line stays visible.
                canvas.Children.Add(new Line { X1 = p1.X, Y1 = p1.Y, X2 = p2.X, Y2 = p2.Y, Stroke = lineBrush, StrokeThickness = Math.Max(1, lineThickness) });

                var label = new TextBlock { Text = name, Foreground = textBrush, FontSize = textHeight };
                Canvas.SetLeft(label, p2.X + 2);
                // The label's top edge is placed textHeight + 4 pixels above the p2 end. With yEnd
                // higher than yStart, the name therefore stands just over the line and 2 pixels to
                // its right.
                Canvas.SetTop(label, p2.Y - textHeight - 4);
                canvas.Children.Add(label);
            }
        }

        /// <summary>
        /// One square grip per vertex, centred on it, added to grips in vertex order.
        /// </summary>
        public static void DrawRectangleOnCanvas(Canvas canvas, List<(double x, double y, double r)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double right, double scaleX, double scaleY, Brush brush, int size, List<Rectangle> grips)
        {
            // One grip is added per point, even when points coincide, so grips[k] matches
            // points[k] for grips added by this call.
            foreach (var p in points)
            {
                Point px = ToPixels(p.x, p.y, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY);
                var grip = new Rectangle { Width = size, Height = size, Fill = brush };
                // size / 2 is integer division. For example, size 7 puts the left edge 3 pixels
                // before the vertex, so the square's centre lies half a pixel right of and below
                // it.
                Canvas.SetLeft(grip, px.X - size / 2);
                Canvas.SetTop(grip, px.Y - size / 2);
                canvas.Children.Add(grip);
                grips.Add(grip);
            }
        }

        /// <summary>
        /// "R=..." above every interior vertex that has a vertical-curve radius.
        /// </summary>
        public static List<TextBlock> DrawFilletRadiusLabels(Canvas canvas, List<(double x, double y, double r)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY, int textHeight, int offset)
        {
            var labels = new List<TextBlock>();
            // Starting at 1 and stopping before the last index skips both end points. Fewer than
            // three points gives an empty list.
            for (int i = 1; i < points.Count - 1; i++)
            {
                // A zero or negative radius marks a vertex without a vertical curve.
                if (points[i].r <= 0) continue;
                Point px = ToPixels(points[i].x, points[i].y, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY);
                // F0 rounds the radius to whole units, e.g. 2500.4 shows as R=2500.
                var label = new TextBlock { Text = $"R={points[i].r:F0}", FontSize = textHeight, Foreground = Brushes.Black };
                Canvas.SetLeft(label, px.X + 2);
                Canvas.SetTop(label, px.Y - textHeight - offset);
                canvas.Children.Add(label);
                labels.Add(label);
            }
            return labels;
        }

        /// <summary>
        /// The slope of each grade segment in percent, written at the segment's middle and added to labels.
        /// </summary>
        public static void DrawLongitudinalDrops(Canvas canvas, List<(double x, double y, double r)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY, Brush brush, List<TextBlock> labels, int textHeight, int offset)
        {
            // n points give at most n − 1 labels, one per segment.
            for (int i = 0; i < points.Count - 1; i++)
            {
                double dx = points[i + 1].x - points[i].x;
                // A segment with no change in chainage has no finite slope and gets no label, so
                // labels can hold fewer entries than there are segments.
                if (dx == 0) continue;
                // Rise over run times 100: from (0, 100) to (200, 103) this gives 3 / 200 · 100 =
                // 1.50%.
                double slope = (points[i + 1].y - points[i].y) / dx * 100;
                Point px = ToPixels((points[i].x + points[i + 1].x) / 2, (points[i].y + points[i + 1].y) / 2, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY);
                var label = new TextBlock { Text = $"{slope:F2}%", FontSize = textHeight, Foreground = brush };
                Canvas.SetLeft(label, px.X);
                Canvas.SetTop(label, px.Y - textHeight - offset);
                canvas.Children.Add(label);
                labels.Add(label);
            }
        }

        /// <summary>
        /// The vertical curve (a parabola with tangent length T = R·|i2 − i1| / 2) at every
        /// interior vertex that has a radius.
        /// </summary>
        public static List<Shape> DrawFilletArcs(Canvas canvas, List<(double x, double y, double r)> points, double xStart, double yStart, int pixHeight, double left, double bottom, double scaleX, double scaleY, Brush brush, int textHeight)
        {
            var arcs = new List<Shape>();
            for (int i = 1; i < points.Count - 1; i++)
            {
                var (prev, v, next) = (points[i - 1], points[i], points[i + 1]);
                // A zero-length neighbouring segment is skipped because it would divide by zero in
                // the grades below.
                if (v.r <= 0 || v.x == prev.x || next.x == v.x) continue;
                // i1 and i2 are the incoming and outgoing grades as ratios, not percent.
                double i1 = (v.y - prev.y) / (v.x - prev.x), i2 = (next.y - v.y) / (next.x - v.x);
                // For R = 5000, i1 = 0.02 and i2 = −0.01, T = 5000 · 0.03 / 2 = 75, so the curve
                // runs from chainage v.x − 75 to v.x + 75.
                double t = v.r * Math.Abs(i2 - i1) / 2;
                // Equal grades give T = 0: there is no break in grade to round.
                if (t <= 0) continue;
                // The curve starts on the incoming tangent, T before the vertex.
                double xs = v.x - t, ys = v.y - i1 * t;
                var arc = new Polyline { Stroke = brush, StrokeThickness = 2 };
                // 40 steps give 41 points along the curve.
                const int steps = 40;
                for (int k = 0; k <= steps; k++)
                {
                    // s runs from 0 to 2T, the curve's full horizontal length.
                    double s = 2 * t * k / steps;
                    // The slope of this parabola is i1 + (i2 − i1)·s / (2T), which equals i1 at s
                    // = 0 and i2 at s = 2T. At s = 2T, y = v.y + i2·T, the point T past the vertex
                    // on the outgoing tangent, so the curve meets both tangents smoothly.
                    double y = ys + i1 * s + (i2 - i1) / (4 * t) * s * s;
                    arc.Points.Add(ToPixels(xs + s, y, xStart, yStart, pixHeight, left, bottom, scaleX, scaleY));
                }
                canvas.Children.Add(arc);
                arcs.Add(arc);
            }
            return arcs;
        }
    }
}
