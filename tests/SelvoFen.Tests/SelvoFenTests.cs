/*
 * Tests drive a WordDocument through its Paragraf, Tabela, Obraz, Przypis and Ustawienia members,
 * then check the Word interop objects directly: document text, range styles and fonts, table
 * cells, borders, shapes and saved files. Each test builds its own document and asserts on
 * doc.document, where every paragraph ends in '\r' and the content ends in the document's last
 * paragraph mark. Temp and CellText are shared helpers for file paths and cell reads. The last two
 * tests check that Commands maps the library's Color, LineStyle and LineWidth enums onto Word's
 * own enums.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Word;
using SelvoFen;
using Xunit;
using Color = SelvoFen.Color;

public class SelvoFenTests
{
    /// <summary>
    /// The GUID in "N" form has no hyphens and differs per call, so tests never share a file. The
    /// given name stays at the end, so its extension is kept.
    /// </summary>
    static string Temp(string name) => Path.Combine(Path.GetTempPath(), "selvofen-" + Guid.NewGuid().ToString("N") + "-" + name);

    /// <summary>
    /// The table is found by the Id passed to _WstawTabele, not by its position in Tables. Cell
    /// takes row first, then column, both 1-based. Trailing '\a' cell markers are trimmed.
    /// </summary>
    static string CellText(WordDocument doc, int table, int row, int col) =>
        doc.Tables.Find(t => t.Id == table).Tbl.Cell(row, col).Range.Text.TrimEnd('\a');

    [Fact]
    public void NewParagraphTakesItsStyleAndFormattingAndAppendedTextJoinsIt()
    {
        var doc = new WordDocument();
        doc.Paragraf._WstawNowyParagraf("Podpory", HeadingType.II, aligment: HorizontalAligment.center, bold: true, spaceAfter: 6);
        // Appended text joins the current paragraph with no mark of its own, so both calls give
        // one paragraph, "Podpory skrajne".
        doc.Paragraf._DopiszTekstDoParagrafu(" skrajne", italics: true);
        doc.Paragraf._WstawNowyParagraf("Opis", fontSize: 10, fontColor: Color.Red);

        // Offsets follow from this text: "Podpory" is 0–7, the space is at 7 and "skrajne" is 8–15
        // with its mark at 15, so "Opis" starts at 16.
        Assert.Equal("Podpory skrajne\rOpis\r\r", doc.document.Content.Text);
        Range heading = doc.document.Range(0, 7);
        Assert.Same(doc.Heading2, heading.Style);
        Assert.Equal(12, heading.Font.Size);                    // Heading 2 size from the default styles
        Assert.Equal(1, heading.Font.Bold);
        Assert.Equal(WdParagraphAlignment.wdAlignParagraphCenter, heading.ParagraphFormat.Alignment);
        Assert.Equal(6, heading.ParagraphFormat.SpaceAfter);
        Assert.Equal(1, doc.document.Range(8, 15).Font.Italic);
        Range body = doc.document.Range(16, 20);
        Assert.Same(doc.Normal, body.Style);
        Assert.Equal(10, body.Font.Size);
        // Bold set on the heading does not carry into the next new paragraph.
        Assert.Equal(0, body.Font.Bold);
        Assert.Equal(WdColor.wdColorRed, body.Font.Color);
    }

    [Fact]
    public void TextAppendedToAnEmptyDocumentStartsIt()
    {
        var doc = new WordDocument();
        doc.Paragraf._DopiszTekstDoParagrafu("Opis");

        // Compare the first test: here the content has one '\r', not the "\r\r" that follows a new
        // paragraph.
        Assert.Equal("Opis\r", doc.document.Content.Text);
    }

    [Fact]
    public void NewParagraphInADocumentMadeFromATemplateTakesWordsBuiltInStyles()
    {
        string path = Temp("szablon.dotx");
        File.WriteAllText(path, "Szablon\r\n\r\n");
        var doc = new WordDocument(path);
        doc.Paragraf._WstawNowyParagraf("Wstęp", HeadingType.I);
        doc.Paragraf._WstawNowyParagraf("Opis");

        Assert.Equal("Szablon\rWstęp\rOpis\r\r", doc.document.Content.Text);
        // "Szablon" with its mark fills 0–7, so "Wstęp" is 8–13. Styles are compared with the
        // document's built-in ones, not with doc.Heading1 or doc.Normal.
        Assert.Same(doc.document.Styles[WdBuiltinStyle.wdStyleHeading1], doc.document.Range(8, 13).Style);
        Assert.Same(doc.document.Styles[WdBuiltinStyle.wdStyleNormal], doc.document.Range(14, 18).Style);
    }

    [Fact]
    public void TableCellsAreWrittenByColumnAndRowAndFormattedOnlyInTheGivenSpan()
    {
        var doc = new WordDocument();
        doc.Tabela._WstawTabele(7, 2, 3);
        doc.Tabela._WpiszWartoscDoKomorki(7, 2, 1, "B");          // column 2, row 1
        doc.Tabela._DopiszTekstDoKomorki(7, 1, 2, "+", bold: true); // row 1, column 2
        // Column-then-row order: (1, 2) is column 1, row 2, which CellText reads as row 2, column
        // 1. Text already written to a cell stays, so the earlier "B" and "+" read back as "B+".
        doc.Tabela._WpiszWartoscDoKomorki(7, 1, 2, "C");
        // The blue span reaches cell (1,2) but not (1,3), as the asserts below check.
        doc.Tabela.FormatujTekst._KorolCzcionki(7, 1, 1, 1, 2, Color.Blue);
        doc.Tabela.FormatujTabele._KolorKomorek(7, 2, 1, 2, 3, Color.Yellow);

        Assert.Equal("B+", CellText(doc, 7, 1, 2));
        Assert.Equal("C", CellText(doc, 7, 2, 1));
        Table table = doc.Tables[0].Tbl;
        // Offset 1 from the cell start is the "+". The whole cell mixes bold and plain text, so
        // its Font.Bold reads as something other than 1.
        Assert.Equal(1, doc.document.Range(table.Cell(1, 2).Range.Start + 1, table.Cell(1, 2).Range.Start + 2).Font.Bold);
        Assert.NotEqual(1, table.Cell(1, 2).Range.Font.Bold);
        Assert.Equal(WdColor.wdColorBlue, table.Cell(1, 2).Range.Font.Color);
        Assert.Equal(WdColor.wdColorBlack, table.Cell(1, 3).Range.Font.Color);
        Assert.Equal(WdColor.wdColorYellow, table.Cell(2, 1).Range.Cells.Shading.BackgroundPatternColor);
        Assert.NotEqual(WdColor.wdColorYellow, table.Cell(1, 3).Range.Cells.Shading.BackgroundPatternColor);

        doc.Tabela.FormatujTabele._ScalKomorki(7, 1, 1, 1, 2);
        Assert.Equal("B+", CellText(doc, 7, 1, 1));                 // merged cell takes the texts; row 1 now has 2 cells
        // After the merge, (1,2) is the former third cell, which was never written.
        Assert.Equal("", CellText(doc, 7, 1, 2));
    }

    [Fact]
    public void OutsideBordersWithoutLineKeepWidthAndColourButInsideBordersTakeThem()
    {
        var doc = new WordDocument();
        doc.Tabela._WstawTabele(1, 2, 2);
        // With LineStyle.none, width and colour are not applied to the outside borders. So the
        // asserts only check that they differ from the requested values.
        doc.Tabela.FormatujTabele._ObramowanieZewnetrzneKomorek(1, 1, 1, 2, 2, Color.Red, LineStyle.none, LineWidth.width_300pkt);
        doc.Tabela.FormatujTabele._ObramowanieWewnetrzneKomorek(1, 1, 1, 2, 2, Color.Green, LineStyle.dashDot, LineWidth.width_150pkt);

        Borders borders = doc.Tables[0].Tbl.Cell(1, 1).Range.Cells.Borders;
        Assert.Equal(WdLineStyle.wdLineStyleNone, borders.OutsideLineStyle);
        Assert.NotEqual(WdLineWidth.wdLineWidth300pt, borders.OutsideLineWidth);
        Assert.NotEqual(WdColor.wdColorRed, borders.OutsideColor);
        Assert.Equal(WdLineStyle.wdLineStyleDashDot, borders.InsideLineStyle);
        Assert.Equal(WdLineWidth.wdLineWidth150pt, borders.InsideLineWidth);
        Assert.Equal(WdColor.wdColorGreen, borders.InsideColor);
    }

    [Fact]
    public void CaptionsAreNumberedPerLabelAndPlacedAtPictureTableAndCell()
    {
        string png = Temp("obraz.png");
        var bytes = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 144, 0, 0, 0, 200 }.CopyTo(bytes, 0);
        File.WriteAllBytes(png, bytes);                               // 400 x 200 px
        var doc = new WordDocument();
        doc.Paragraf._WstawNowyParagraf("Widoki");
        doc.Tabela._WstawTabele(1, 1, 2);
        // The picture goes into cell (1,1) of table 1 under shape id 5, which the caption call
        // below uses.
        doc.Obraz._WstawObrazDoTabeli(png, 5, 1, 1, 1, maxWidth: 150, maxHeight: 200);
        doc.Przypis._WstawPrzypisDoObrazka("Widok z boku", 5);
        // The arguments are column 2, row 1, the same order as _WpiszWartoscDoKomorki. This is why
        // CellText reads it at row 1, column 2.
        doc.Przypis._WstawPrzypisWKomorceTabeli("Przekrój", 1, 2, 1);
        doc.Przypis._WstawPrzypisDoTabeli("Zestawienie", 1, captionLabel: "Schemat");

        // The width limit gives a scale of 150 / 300 = 0.5, so the height is 150 × 0.5 = 75, below
        // the 200 height limit.
        InlineShape shape = doc.Shapes.Single().shape;
        Assert.Equal(150, shape.Width);                              // 300 x 150 pt cut to the width limit, aspect kept
        Assert.Equal(75, shape.Height);
        string[] pictureCell = CellText(doc, 1, 1, 1).Split('\r');       // picture, then its caption below it
        Assert.Equal(2, pictureCell.Length);
        Assert.EndsWith(" 1 Widok z boku", pictureCell[1]);
        Assert.EndsWith(" 2 Przekrój", CellText(doc, 1, 1, 2));         // same figure label, numbered on
        string text = doc.document.Content.Text;
        Assert.StartsWith("Widoki\r\rSchemat 1 Zestawienie\r", text);  // custom label, above the table
        Assert.Single(text.Split('\r'), p => p.Contains("Przekrój"));  // moved into the cell, not left at the end
    }

    [Fact]
    public void HeadersFootersAndPageNumbersAreWrittenPerPage()
    {
        string path = Temp("strony.docx");
        var doc = new WordDocument();
        doc.Ustawienia._NaglowekGlowny("Most M-1");
        doc.Ustawienia._StopkaNaPierwszejStronie("Strona tytułowa");
        // The count starts at 5 but the first page shows no "5", so the number printed on page two
        // is 6.
        doc.Ustawienia._NumeracjaStron(false, HorizontalAligment.right, 5);
        doc.Paragraf._WstawNowyParagraf("Tytuł");
        doc.Paragraf._PodzialStrony();
        doc.Paragraf._WstawNowyParagraf("Opis");
        doc._ZapiszJako(path, Format.default_doc);

        // The saved file is read back as text and split into pages at form-feed characters.
        string[] pages = File.ReadAllText(path).Split('\f');
        Assert.Equal(2, pages.Length);
        Assert.Contains("Strona tytułowa", pages[0]);
        Assert.DoesNotContain("Most M-1", pages[0]);
        Assert.DoesNotContain("5", pages[0]);
        Assert.Contains("Most M-1", pages[1]);
        Assert.EndsWith("6", pages[1].TrimEnd());
    }

    [Fact]
    public void TableOfContentsListsHeadingsOfItsLevelsAfterUpdate()
    {
        var doc = new WordDocument();
        doc.Paragraf._WstawNowyParagraf("Wstęp", HeadingType.I);
        // The contents are inserted after "Wstęp", so its entries sit between that heading and the
        // later ones.
        doc.Ustawienia._WstawSpisTresci(1, 1, 1);
        doc.Paragraf._WstawNowyParagraf("Szczegóły", HeadingType.II);
        doc.Paragraf._WstawNowyParagraf("Wnioski", HeadingType.I);
        doc.Ustawienia._AktualizujSpisTresci(1);

        // The contents lists "Wstęp" and "Wnioski" only. The level-two "Szczegóły" appears just
        // once, as a heading in the body.
        Assert.Equal("Wstęp\r\rWstęp\rWnioski\rSzczegóły\rWnioski\r\r", doc.document.Content.Text);
    }

    [Fact]
    public void SavedDocumentIsWrittenAgainBySaveAndOpensWithItsText()
    {
        string path = Temp("raport.pdf");
        var doc = new WordDocument();
        doc.Paragraf._WstawNowyParagraf("Raport");
        doc._ZapiszJako(path, Format.pdf);
        doc.Paragraf._WstawNowyParagraf("Dopisek");
        // _Zapisz takes no path. It writes again to the file and format of the last _ZapiszJako,
        // so "Dopisek" reaches the same PDF.
        doc._Zapisz();

        Assert.Equal(new[] { "Raport", "Dopisek" }, File.ReadAllLines(path).Where(l => l != "").ToArray());
        var opened = new WordDocument(path, readOnly: true);
        Assert.StartsWith("Raport\rDopisek\r", opened.document.Content.Text);
    }

    [Fact]
    public void EveryColourMapsToTheSameNamedWordColourInAllSetters()
    {
        var doc = new WordDocument();
        doc.Paragraf._WstawNowyParagraf("x");
        Range rng = doc.document.Range(0, 1);
        rng.Select();
        var commands = new Commands();
        foreach (Color color in Enum.GetValues(typeof(Color)).Cast<Color>().Where(c => c != Color.None))
        {
            // Expected names are "wdColor" plus the enum name, e.g. Red → wdColorRed. LigthBlue is
            // spelled that way in the enum, so it is mapped by hand.
            WdColor expected = (WdColor)Enum.Parse(typeof(WdColor), "wdColor" + (color == Color.LigthBlue ? "LightBlue" : color.ToString()));
            Assert.Equal(expected, commands.GetColor(color));
            commands.SetRngTextColor(color, rng);
            commands.SetRngBackgroundColor(color, rng);
            Assert.Equal(expected, rng.Font.Color);
            Assert.Equal(expected, rng.Font.Shading.BackgroundPatternColor);
            // Resetting to None (black, as asserted below) first means a colour left from the
            // previous loop cannot make the next assert pass.
            commands.SetSelectionTextColor(Color.None, doc.WordApp);
            commands.SetSelectionTextColor(color, doc.WordApp);
            commands.SetSelectionBackgroundColor(color, doc.WordApp);
            Assert.Equal(expected, doc.WordApp.Selection.Font.Color);
            Assert.Equal(expected, doc.WordApp.Selection.Font.Shading.BackgroundPatternColor);
        }
        Assert.Equal(WdColor.wdColorBlack, commands.GetColor(Color.None));
    }

    [Fact]
    public void LineStylesAndWidthsMapToWordsOwn()
    {
        var commands = new Commands();
        // The five styles are compared in order, so each one must map to the Word style in the
        // same position.
        Assert.Equal(new[] { WdLineStyle.wdLineStyleNone, WdLineStyle.wdLineStyleSingle, WdLineStyle.wdLineStyleDot, WdLineStyle.wdLineStyleDashDot, WdLineStyle.wdLineStyleDashDotDot },
            new[] { LineStyle.none, LineStyle.single, LineStyle.dot, LineStyle.dashDot, LineStyle.dashDotDot }.Select(commands.GetLineStyle).ToArray());
        foreach (LineWidth width in Enum.GetValues(typeof(LineWidth)))
            Assert.Equal("wdLineWidth" + width.ToString().Substring(6, 3) + "pt", commands.GetLineWidth(width).ToString());
    }
}
