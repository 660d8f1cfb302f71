using System.Globalization;
using System.Text;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;
using LC_CDM;
using Xunit;

namespace Program.Tests.Core;

// Core (015) helpers whose methods name no WPF type. Guard's failing checks cannot run here: they
// always notify through NotificationService, whose DispatcherTimer needs WindowsBase.
public class CoreHelpersTests
{
    [Fact]
    public void ConvertToDouble_TakesCommaOrDot_AndGivesZeroForBlankOrText()
    {
        // CurrentCulture belongs to the running thread, so it is put back in the finally block.
        // Otherwise later tests on that thread would parse with pl-PL or en-US.
        var saved = CultureInfo.CurrentCulture;
        try
        {
            // pl-PL uses a comma as its decimal separator and en-US a dot. Each spelling must
            // parse to the same value under both cultures.
            foreach (var culture in new[] { "pl-PL", "en-US" })
            {
                CultureInfo.CurrentCulture = new CultureInfo(culture);
                Assert.Equal(2.5, HelpMet.ConvertToDouble("2.5"));
                Assert.Equal(2.5, HelpMet.ConvertToDouble("2,5"));
                Assert.Equal(-0.03, HelpMet.ConvertToDouble("-0,03"));
            }
            // Blank and non-numeric text give 0 instead of throwing, so callers cannot tell them
            // apart from a real zero.
            Assert.Equal(0, HelpMet.ConvertToDouble(" "));
            Assert.Equal(0, HelpMet.ConvertToDouble("abc"));
        }
        finally { CultureInfo.CurrentCulture = saved; }
    }

    [Fact]
    public void TryConvertToEnum_IgnoresCase()
    {
        Assert.True(HelpMet.TryConvertToEnum("DEEP", out FoundationType f));
        Assert.Equal(FoundationType.deep, f);
        // A name that matches no member of the enum gives false, whatever its case.
        Assert.False(HelpMet.TryConvertToEnum("pale", out FoundationType _));
    }

    [Fact]
    public void FindNearestByX_GivesLastPointBelowOrFirstPointAtOrAbove()
    {
        // The null entry checks that the search copes with gaps in the list.
        var pts = new List<CDMPunkt>
        {
            new(0, 5) { ID = "a" }, null, new(10, 6) { ID = "b" }, new(20, 7) { ID = "c" },
        };
        // With true, the result is the last point strictly below x. Point "b" sits exactly at 10,
        // so "a" at 0 is returned.
        Assert.Equal("a", HelpMet.FindNearestCDMPunktByX(pts, 10, true).ID);
        Assert.Equal("b", HelpMet.FindNearestCDMPunktByX(pts, 10, false).ID);
        // The search edits the list it is given. Callers that keep the list will see it shrink.
        Assert.Equal(3, pts.Count); // the null entry is removed from the caller's list
        // Nothing lies below 0 and nothing lies at or above 25, so both searches give null instead
        // of throwing.
        Assert.Null(HelpMet.FindNearestCDMPunktByX(pts, 0, true));
        Assert.Null(HelpMet.FindNearestCDMPunktByX(pts, 25, false));
        // At 15 the fast search gives "c" (20) one way and "b" (10) the other, matching the two
        // modes above.
        Assert.Equal("c", HelpMet.FindNearestIdFast(pts, 15, false));
        Assert.Equal("b", HelpMet.FindNearestIdFast(pts, 15, true));
    }

    [Fact]
    public void BorderDx_SkewAddsHalfWidthOverTan_And90DegreesIsPlainDistance()
    {
        // Worked numbers: 10 / 2 = 5, plus 2 / sin 45° ≈ 2.828, gives about 7.828. Swapping the
        // two flags flips the sign.
        Assert.Equal(5 + 2 / Math.Sin(Math.PI / 4), HelpMet.Give_dx_forObstacleBorderLineSinglePoint(10, 2, 45, true, false), 9);
        Assert.Equal(-5 - 2 / Math.Sin(Math.PI / 4), HelpMet.Give_dx_forObstacleBorderLineSinglePoint(10, 2, 45, false, true), 9);
        // Past 90° the half width drops out and only the signed distance 2 is left.
        Assert.Equal(-2, HelpMet.Give_dx_forObstacleBorderLineSinglePoint(10, 2, 90.001, true, true));
        // 2 / sin 30° = 4; the flag makes it negative.
        Assert.Equal(-4, HelpMet.Give_dx_forObstacleBorderLineAlongRouteAxis(2, 30, true), 9);
        Assert.Equal(2, HelpMet.Give_dx_forObstacleBorderLineAlongRouteAxis(2, 90, false));
    }

    [Fact]
    public void Interpoluj_IsLinearBetweenTheTwoPoints()
    {
        // 5 is halfway from 0 to 10, so the result is halfway from 100 to 200.
        Assert.Equal(150, HelpMet.Interpoluj(5, 0, 10, 100, 200));
        // With no start X given, 7.5 of 10 is three quarters of the way from 100 to 200, which is
        // 175.
        Assert.Equal(175, HelpMet.Interpoluj(7.5, 10, 100, 200));
    }

    [Fact]
    public void RemoveLoops_ReplacesASelfCrossingByTheCrossingPoint()
    {
        // (0,0)-(10,0)-(5,5)-(5,-5): the last segment crosses the first one at (5,0)
        var input = new List<CDMPunkt> { new(0, 0), new(10, 0), new(5, 5), new(5, -5) };
        // The loop between the two crossing segments collapses to the crossing point. That leaves
        // start, crossing and end. Y is rounded because the crossing is computed in floating
        // point.
        var output = HelpMet.RemoveLoops(input);
        Assert.Equal(3, output.Count);
        Assert.Equal((5.0, 0.0), (output[1].X, Math.Round(output[1].Y, 9)));
        Assert.Equal((5.0, -5.0), (output[2].X, output[2].Y));
    }

    [Fact]
    public void SplitByMaxLength_BreaksBetweenWords()
    {
        // Together the words are 33 characters, more than 18. The break goes between words, giving
        // pieces of 15 and 17 characters.
        Assert.Equal(new[] { "Beton asfaltowy", "warstwa ścieralna" },
            HelpMet.SplitByMaxLength("Beton asfaltowy warstwa ścieralna", 18));
        Assert.Empty(HelpMet.SplitByMaxLength("", 10));
    }

    [Fact]
    public void LastDirectory_IsRememberedInItsFile_AndFallsBackToPictures()
    {
        string dir = Directory.CreateTempSubdirectory("bvg-core").FullName;
        string file = Path.Combine(dir, "lastMapPath.txt");
        try
        {
            // No file has been saved yet, so the user's Pictures folder is returned.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), FilesOper.GetLastDirectory(file));
            FilesOper.SaveLastDirectory(file, dir);
            Assert.Equal(dir, FilesOper.GetLastDirectory(file));
            // A saved directory that no longer exists also falls back to Pictures.
            FilesOper.SaveLastDirectory(file, Path.Combine(dir, "gone"));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), FilesOper.GetLastDirectory(file));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void ClearDataFromEmptyStrings_DropsRowsWithEmptyFirstCell_AndExtraColumns()
    {
        var data = new List<List<string>>
        {
            new() { "km", "H", "" }, new() { "", "", "" }, new() { "10,5", "201,3", "x" },
        };
        // The row whose first cell is empty is dropped, and every row is cut to its first 2 cells.
        FilesOper.ClearDataFromEmptyStrings(data, 2);
        Assert.Equal(new[] { new[] { "km", "H" }, new[] { "10,5", "201,3" } }, data.Select(r => r.ToArray()));
    }

    [Fact]
    public void SaveToCSVfile_WritesSemicolonRows_QuotingSpecialCells_AndReportsFailure()
    {
        string dir = Directory.CreateTempSubdirectory("bvg-core").FullName;
        // The "sub" folder does not exist yet, so the save must create it.
        string file = Path.Combine(dir, "sub", "settings.csv");
        try
        {
            var rows = new List<List<string>> { new() { "dxUN", "0,5" }, new() { "a;b", "say \"x\"" } };
            Assert.True(FilesOper.SaveToCSVfile(file, rows, out string error));
            Assert.Null(error);
            // Cells holding a semicolon or a quote are wrapped in quotes, and inner quotes are
            // doubled.
            Assert.Equal(new[] { "dxUN;0,5", "\"a;b\";\"say \"\"x\"\"\"" }, File.ReadAllLines(file, Encoding.UTF8));

            // The path runs through an existing file, so the save fails and returns false with an
            // error message instead of throwing.
            Assert.False(FilesOper.SaveToCSVfile(Path.Combine(file, "x.csv"), rows, out error));
            Assert.NotNull(error);
        }
        finally { Directory.Delete(dir, true); }
    }
}
