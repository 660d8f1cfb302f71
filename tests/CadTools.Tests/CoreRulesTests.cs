/*
 * Checks the geometry rules under the terrain functions on small hand-made shapes: point in
 * polygon, face-against-polygon contact, Z on a three-point plane, contour levels, and fill volume
 * between before and after vertices.
 */
using System;
using System.Collections.Generic;
using CadTools.Core.Geometry;
using CadTools.Core.Helpers;
using CadTools.Core.Models;
using Xunit;

namespace CadTools.Tests
{
    /// <summary>The core rules that the terrain LISP functions rest on.</summary>
    public class CoreRulesTests
    {
        // An L shape: the square 0..10 with the corner 5..10 x 5..10 cut out.
        private static readonly List<Point2> LShape = new List<Point2>
        {
            new Point2(0, 0), new Point2(10, 0), new Point2(10, 5), new Point2(5, 5), new Point2(5, 10), new Point2(0, 10),
        };

        [Fact]
        public void Point_in_polygon_follows_a_concave_outline()
        {
            // (2,8) and (8,2) sit in the two arms of the L. (8,8) lies in the cut-out corner,
            // inside the bounding box but outside the outline.
            Assert.True(Polygon2D.Contains(LShape, new Point2(2, 8)));
            Assert.True(Polygon2D.Contains(LShape, new Point2(8, 2)));
            Assert.False(Polygon2D.Contains(LShape, new Point2(8, 8)));
        }

        [Fact]
        public void A_face_with_no_vertex_inside_still_touches_the_polygon_when_an_edge_crosses_it()
        {
            // No vertex of this face lies in the L, yet its edge along y = 2 crosses it, so
            // contact must come from an edge test.
            var face = new List<Point3> { new Point3(-5, 2, 0), new Point3(15, 2, 0), new Point3(15, -5, 0) };
            var outside = new List<Point3> { new Point3(20, 20, 0), new Point3(30, 20, 0), new Point3(20, 30, 0) };

            Assert.True(PolygonHelper.FaceTouchesPolygon(face, LShape));
            Assert.False(PolygonHelper.FaceTouchesPolygon(outside, LShape));
        }

        [Fact]
        public void Plane_Z_at_a_point_follows_the_plane_through_three_points()
        {
            // Z = 1 + 2X + 4Y
            var plane = new Plane3D(new Point3(0, 0, 1), new Point3(1, 0, 3), new Point3(0, 1, 5));
            var face = new TinFaceData { P1 = new Point3(0, 0, 1), P2 = new Point3(1, 0, 3), P3 = new Point3(0, 1, 5) };

            // At (2,3) the plane gives 1 + 2*2 + 4*3 = 17, and the face, built from the same
            // vertices, must agree.
            Assert.Equal(17, plane.GetZ(new Point2(2, 3)), 9);
            Assert.Equal(17, face.GetZAt(new Point2(2, 3)), 9);
        }

        [Fact]
        public void Contour_levels_reach_the_last_step_below_the_top_of_the_terrain()
        {
            var faces = new List<List<Point3>> { new List<Point3> { new Point3(0, 0, 101.3), new Point3(10, 0, 104.9), new Point3(0, 10, 102) } };

            // Heights span 101.3 to 104.9, so the list starts at 101, below the lowest vertex, and
            // ends at 104, leaving out 105.
            Assert.Equal(new List<double> { 101, 102, 103, 104 }, CadTools._Core.Contours.ContourCalculator.GetLevels(faces, 1));
        }

        [Fact]
        public void A_vertical_terrain_face_has_no_height()
        {
            // All vertices have Y = 0, so the face projects to a line and no single Z fits a point
            // on it.
            var face = new TinFaceData { P1 = new Point3(0, 0, 0), P2 = new Point3(10, 0, 0), P3 = new Point3(5, 0, 10) };

            Assert.Throws<InvalidOperationException>(() => face.GetZAt(new Point2(5, 0)));
        }

        [Fact]
        public void Volume_is_counted_for_triangles_only()
        {
            // A triangle repeats its third vertex as the fourth.
            var triangle = new List<Point3> { new Point3(0, 0, 0), new Point3(10, 0, 0), new Point3(0, 10, 0), new Point3(0, 10, 0) };
            var raised = new List<Point3> { new Point3(0, 0, 3), new Point3(10, 0, 3), new Point3(0, 10, 3), new Point3(0, 10, 3) };
            var quad = new List<Point3> { new Point3(0, 0, 0), new Point3(10, 0, 0), new Point3(10, 10, 0), new Point3(0, 10, 0) };
            var quadRaised = new List<Point3> { new Point3(0, 0, 3), new Point3(10, 0, 3), new Point3(10, 10, 3), new Point3(0, 10, 3) };

            var tri = new EditableTinFace { VerticesBefore = triangle, Vertices = raised };
            var four = new EditableTinFace { VerticesBefore = quad, Vertices = quadRaised };
            tri.CalculateVolume();
            four.CalculateVolume();

            // The 50-unit triangle (10 x 10 / 2) raised by 3 gives 150, and the quad is not
            // counted.
            Assert.Equal(150, tri.Volume, 9);
            Assert.Equal(0, four.Volume);
        }
    }
}
