using NiweletaDrogi;
using Xunit;

namespace Program.Tests.Niweleta;

/// <summary>
/// The CSV that the CAD side and the editor exchange. The metre-to-pixel conversion is not tested here:
/// Przeliczanie goes through DpiHelper, which names WPF types (PresentationSource) and cannot run on this machine.
/// </summary>
public class NiweletaCsvTests
{
    /// <summary>
    /// Header rows are key;value;unit. Then [TEREN] rows are x;y, [NIWELETA] rows are x;y plus a
    /// third number, and [DODATKOWE] rows are x;text.
    /// </summary>
    private const string Layout =
        "NazwaProjektu;Droga 1;-\nxStart;0;m\nxEnd;200;m\nyStart;100;m\nyEnd;120;m\nczyRow;True;-\n" +
        "[TEREN]\n0;101.5;-\n100;104;-\n200;102;-\n" +
        "[NIWELETA]\n0;102;0\n100;106.5;2500\n200;103;0\n" +
        "[DODATKOWE]\n50;Przepust\n";

    [Fact]
    public void ReadsTheDocumentedLayout()
    {
        // GetTempFileName creates an empty file, which is overwritten and deleted in the finally
        // block.
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, Layout);
            var dn = CsvHandler.OdczytajCsv(file);

            Assert.Equal("Droga 1", dn.NazwaProjektu);
            // "True" in the header must come back as a bool.
            Assert.Equal((0.0, 200.0, 100.0, 120.0, true), (dn.XStart, dn.XEnd, dn.YStart, dn.YEnd, dn.CzyRow));
            Assert.Equal(3, dn.TEREN.Count);
            Assert.Equal((100.0, 106.5, 2500.0), dn.NIWELETA[1]);
            Assert.Equal((50.0, "Przepust"), dn.DODATKOWE.Single());
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void WritesBackWhatItRead()
    {
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, Layout);
            var dn = CsvHandler.OdczytajCsv(file);
            // The vertex is changed before writing, so the round trip must carry edited values
            // rather than the text that was read.
            dn.NIWELETA[1] = (100, 107.25, 3000);
            CsvHandler.ZapiszCsv(file, dn);
            var back = CsvHandler.OdczytajCsv(file);

            Assert.Equal(dn.NazwaProjektu, back.NazwaProjektu);
            // Tuple lists compare element by element, so order and count must survive the write.
            Assert.Equal(dn.TEREN, back.TEREN);
            Assert.Equal(dn.NIWELETA, back.NIWELETA);
            Assert.Equal(dn.DODATKOWE, back.DODATKOWE);
            Assert.Equal(dn.CzyRow, back.CzyRow);
        }
        finally { File.Delete(file); }
    }
}
