/*
 * Runs the plug-in's LISP functions through Host on fresh drawings: terrain height at a point,
 * levelling inside a polyline outline, and three program launchers. The terrain tests add 3D faces
 * both on the terrain layer and on another layer, to show that only the named layer is read. The
 * launcher tests point each EXEPath registry value at a shell script that records its arguments.
 * They save the user's values in the constructor and restore them in Dispose around each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using Gssoft.Gscad.Colors;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.Geometry;
using Gssoft.Gscad.Runtime;
using Microsoft.Win32;
using Xunit;

namespace CadTools.Tests
{
    /// <summary>The plug-in's LISP functions on a drawing of the GstarCAD stand-in.</summary>
    public class TerrainLispTests
    {
        /// <summary>
        /// Layer the tests place terrain faces on; it is also passed to MT_NiwelujFFF as its last
        /// argument.
        /// </summary>
        private const string Terrain = "TNTerPow-L";

        private static Point3d P(double x, double y, double z) => new Point3d(x, y, z);

        private static TypedValue Pt2(double x, double y) => new TypedValue((int)LispDataType.Point2d, new Point2d(x, y));

        private static TypedValue Pt3(double x, double y, double z) => new TypedValue((int)LispDataType.Point3d, P(x, y, z));

        [Fact]
        public void Height_at_a_point_comes_from_the_terrain_face_there_not_from_other_layers()
        {
            var db = Host.OpenDrawing();
            // A higher face on another layer covers the same spot and must not be used.
            Host.AddTriangle(db, "Inna", P(0, 0, 500), P(10, 0, 500), P(0, 10, 500));
            Host.AddTriangle(db, Terrain, P(0, 0, 100), P(10, 0, 101), P(0, 10, 102));

            var result = Host.Call("MT_DajWysokoscTerenuWPktFFF", Pt2(2, 3));

            Assert.Equal((int)LispDataType.Double, result[0].TypeCode);
            // The terrain plane is Z = 100 + 0.1X + 0.2Y, so (2,3) gives 100 + 0.2 + 0.6 = 100.8.
            Assert.Equal(100.8, (double)result[0].Value, 9);
        }

        [Fact]
        public void Height_comes_from_the_face_that_holds_the_point_where_the_faces_boxes_overlap()
        {
            var db = Host.OpenDrawing();
            Host.AddTriangle(db, Terrain, P(0, 0, 100), P(10, 0, 100), P(0, 10, 100));
            // Both faces have the box 0..10 x 0..10. Since (8,8) has x + y = 16 > 10, it lies only
            // in this second triangle.
            Host.AddTriangle(db, Terrain, P(10, 0, 200), P(10, 10, 200), P(0, 10, 200));

            var result = Host.Call("MT_DajWysokoscTerenuWPktFFF", Pt2(8, 8));

            Assert.Equal(200, (double)result[0].Value, 9);
        }

        [Fact]
        public void Height_where_no_terrain_face_lies_is_an_error()
        {
            var db = Host.OpenDrawing();
            Host.AddTriangle(db, Terrain, P(0, 0, 100), P(10, 0, 101), P(0, 10, 102));

            // A point outside every face raises a plain Exception with this exact message, not a
            // nil result.
            var ex = Assert.Throws<Exception>(() => Host.Call("MT_DajWysokoscTerenuWPktFFF", Pt2(200, 200)));
            Assert.Equal("Brak triangla w tym miejscu", ex.Message);
        }

        [Fact]
        public void Levelling_moves_the_vertices_inside_the_outline_onto_the_plane_and_returns_count_fill_and_cut()
        {
            var db = Host.OpenDrawing();
            var low = Host.AddTriangle(db, Terrain, P(0, 0, 100), P(20, 0, 100), P(10, 5, 100));
            var high = Host.AddTriangle(db, Terrain, P(30, 0, 100), P(50, 0, 100), P(40, 5, 110));
            var away = Host.AddTriangle(db, Terrain, P(0, 20, 100), P(20, 20, 100), P(10, 25, 100));
            var otherLayer = Host.AddTriangle(db, "Inna", P(0, 0, 100), P(20, 0, 100), P(10, 5, 100));
            // The rectangle x 5..45, y 2..8 holds only the apex (vertex 2) of the low and high
            // faces. The away face lies outside it, and the copy on the other layer is skipped.
            var outline = Host.AddPolyline(db, new Point2d(5, 2), new Point2d(45, 2), new Point2d(45, 8), new Point2d(5, 8));

            // Plane Z = 104: the low face's inner vertex rises 4 (fill), the high face's falls 6 (cut).
            var result = Host.Call("MT_NiwelujFFF",
                new TypedValue((int)LispDataType.ObjectId, outline),
                Pt3(0, 0, 104), Pt3(1, 0, 104), Pt3(0, 1, 104),
                new TypedValue((int)LispDataType.Text, Terrain));

            // Each face has area 20 x 5 / 2 = 50, and moving one vertex by d sweeps 50 * d / 3.
            // Rising 4 gives the fill and falling 6 gives the cut.
            Assert.Equal((int)LispDataType.ListBegin, result[0].TypeCode);
            Assert.Equal(2, result[1].Value);
            Assert.Equal(50 * 4 / 3.0, (double)result[2].Value, 9);
            Assert.Equal(50 * 6 / 3.0, (double)result[3].Value, 9);
            Assert.Equal((int)LispDataType.ListEnd, result[4].TypeCode);

            var lowFace = Face(db, low);
            Assert.Equal(104, lowFace.GetVertexAt(2).Z, 9);
            Assert.Equal(100, lowFace.GetVertexAt(0).Z, 9);
            // Colour 90 marks the filled face and 140 the cut face.
            Assert.Equal(90, lowFace.ColorIndex);
            Assert.Equal(104, Face(db, high).GetVertexAt(2).Z, 9);
            Assert.Equal(140, Face(db, high).ColorIndex);
            Assert.Equal(100, Face(db, away).GetVertexAt(2).Z, 9);
            Assert.Equal(100, Face(db, otherLayer).GetVertexAt(2).Z, 9);
        }

        [Fact]
        public void Levelling_an_outline_that_meets_no_terrain_face_returns_nil()
        {
            var db = Host.OpenDrawing();
            Host.AddTriangle(db, Terrain, P(0, 0, 100), P(20, 0, 100), P(10, 5, 100));
            var outline = Host.AddPolyline(db, new Point2d(100, 100), new Point2d(110, 100), new Point2d(110, 110));

            var result = Host.Call("MT_NiwelujFFF",
                new TypedValue((int)LispDataType.ObjectId, outline),
                Pt3(0, 0, 104), Pt3(1, 0, 104), Pt3(0, 1, 104),
                new TypedValue((int)LispDataType.Text, Terrain));

            // When no terrain face meets the outline the function returns nil, which arrives here
            // as null rather than an empty list.
            Assert.Null(result);
        }

        private static Face Face(Database db, ObjectId id)
        {
            using (var tr = db.TransactionManager.StartTransaction())
                return (Face)tr.GetObject(id, OpenMode.ForRead);
        }
    }

    /// <summary>
    /// The three launchers read the program path from the EXEPath value under ExternalExeRunner's exchange key.
    /// The program here is a small script that writes its arguments to a file; values that were in the
    /// registry before are put back.
    /// </summary>
    public class LauncherLispTests : IDisposable
    {
        /// <summary>
        /// Path under HKEY_CURRENT_USER; each app name is appended to it to form that launcher's
        /// key.
        /// </summary>
        private const string Key = @"SOFTWARE\DRADEREX\WymianaZBeStCAD\";
        private static readonly string[] Apps = { "Niweleta", "DrPrzTyp", "BridgeVarGen" };
        /// <summary>
        /// EXEPath values found before the test, one per app in Apps order, null where none
        /// existed.
        /// </summary>
        private readonly object[] _saved = new object[Apps.Length];
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cadtools-tests-" + Guid.NewGuid().ToString("N"));

        public LauncherLispTests()
        {
            for (int i = 0; i < Apps.Length; i++)
                using (var key = Registry.CurrentUser.OpenSubKey(Key + Apps[i]))
                    _saved[i] = key?.GetValue("EXEPath");
            Directory.CreateDirectory(_dir);
            Host.OpenDrawing();
        }

        /// <summary>
        /// Restores each saved value, deleting EXEPath where there was none, then removes the
        /// temporary folder and its script.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < Apps.Length; i++)
                SetExePath(Apps[i], (string)_saved[i]);
            Directory.Delete(_dir, true);
        }

        private static void SetExePath(string app, string path)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key + app))
            {
                // A null path deletes the value; the false flag means a missing value is not an
                // error.
                if (path == null) key.DeleteValue("EXEPath", false);
                else key.SetValue("EXEPath", path);
            }
        }

        [Theory]
        [InlineData("NiweletaEXEFFF", "Niweleta", "")]
        [InlineData("DrPrzTypEXEFFF", "DrPrzTyp", "")]
        [InlineData("BridgeVarGenEXEFFF", "BridgeVarGen", "1")]
        public void Launcher_runs_the_registry_program_and_says_OK(string lispName, string app, string expectedArgs)
        {
            string argsFile = Path.Combine(_dir, "args.txt");
            string script = Path.Combine(_dir, "program.sh");
            // The script writes all its arguments on one line to args.txt so the test can see what
            // the launcher passed. It needs /bin/sh and chmod, so this test runs on a Unix-like
            // system.
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > '" + argsFile + "'\n");
            Process.Start("chmod", "+x '" + script + "'").WaitForExit();

            SetExePath(app, script);
            var result = Host.Call(lispName);

            Assert.Equal((int)LispDataType.Text, result[0].TypeCode);
            Assert.Equal("OK", result[0].Value);
            // Only the BridgeVarGen launcher passes an argument, 1; the other two pass none.
            Assert.Equal(expectedArgs, File.ReadAllText(argsFile).Trim());
        }

        [Fact]
        public void Launcher_without_EXEPath_or_whose_program_cannot_start_says_ERROR()
        {
            // With no EXEPath, and then with a path to a file that does not exist, the launcher
            // returns the text ERROR instead of throwing.
            SetExePath("Niweleta", null);
            Assert.Equal("ERROR", Host.Call("NiweletaEXEFFF")[0].Value);

            SetExePath("Niweleta", Path.Combine(_dir, "missing-program"));

            Assert.Equal("ERROR", Host.Call("NiweletaEXEFFF")[0].Value);
        }
    }
}
