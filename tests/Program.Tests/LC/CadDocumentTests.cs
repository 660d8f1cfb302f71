/*
 * Saves a CadDocument built from CDM points to a temporary JSON file, loads it back and checks
 * that geometry, layer, line width and text width factor survive the trip. Each file has a unique
 * name and is deleted in a finally block.
 */
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Geometry;
using Xunit;

namespace Program.Tests.LC;

public class CadDocumentTests
{
    [Fact]
    public void DocumentFromCdmPoints_SavesAndReadsBack()
    {
        var doc = new CadDocument();
        var pc = new CDMKolekcjaPunktow();
        pc.Add(new CDMPunkt(0, 1)); pc.Add(new CDMPunkt(5, 2)); pc.Add(new CDMPunkt(5, 6));
        // Three points give a polyline of two segments.
        doc.AddPolyline_fromCDM(pc, false, true, "DRPrzTyp-L", eWidth.G035);
        doc.AddLine_fromCDM(new CDMPunkt(1, 2), new CDMPunkt(3, 4), false, "L1", eWidth.G025);

        string file = Path.Combine(Path.GetTempPath(), $"cad-{Guid.NewGuid():N}.json");
        try
        {
            doc.SaveToJson(file);
            var back = CadDocument.LoadFromJson(file);

            Assert.Equal(2, back.Entities.Count);
            var poly = Assert.IsType<LwPolylineGeometry>(back.Entities[0].geometry);
            Assert.Equal(2, poly.lSegments.Count);
            // The first segment ends at the second point with its Y negated, so (5,2) reads back
            // as (5,-2), while the line below keeps (3,4).
            Assert.Equal(new[] { 5.0, -2.0 }, poly.lSegments[0].pEnd);
            Assert.Equal(eWidth.G035, back.Entities[0].sGrubosc);
            var line = Assert.IsType<LineGeometry>(back.Entities[1].geometry);
            Assert.Equal(new[] { 3.0, 4.0 }, line.pEnd);
            Assert.Equal("L1", back.Entities[1].sLayer);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void LegendAndLeaderKeepTheirTextWidthFactor()
    {
        var doc = new CadDocument();
        doc.AddLegend_fromCDM(new CDMPunkt(0, 0), new List<string> { "a" }, "Legenda:", false, eWidth.G025, eWidth.G035, "L", eWidth.G025, 0.7);
        doc.AddLader_fromCDM(new CDMPunkt(0, 0), new CDMPunkt(1, 1), new List<string> { "b" }, false, eWidth.G025, "L", eWidth.G025, 0.6);

        string file = Path.Combine(Path.GetTempPath(), $"cad-{Guid.NewGuid():N}.json");
        try
        {
            doc.SaveToJson(file);
            var back = CadDocument.LoadFromJson(file);

            // 0.7 and 0.6 are the last arguments of the two Add calls above.
            Assert.Equal(0.7, Assert.IsType<LegendGeometry>(back.Entities[0].geometry).rWidthFactor);
            Assert.Equal(0.6, Assert.IsType<LaderGeometry>(back.Entities[1].geometry).rWidthFactor);
        }
        finally { File.Delete(file); }
    }
}
