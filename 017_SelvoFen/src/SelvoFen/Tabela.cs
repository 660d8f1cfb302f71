using Microsoft.Office.Interop.Word;

namespace SelvoFen;

/// <summary>
/// Creates and fills tables, registering each under a caller chosen id that the formatting classes
/// look up.
/// </summary>
public class Tabela
{

    private WordDocument d;
    public FormatujTabele FormatujTabele;
    public FormatujTekst FormatujTekst;

    public Tabela(WordDocument document)
    {
        d = document;
        FormatujTabele = new FormatujTabele(d);
        FormatujTekst = new FormatujTekst(d);
    }

    /// Tworzenie tabeli w kolejnym paragrafie
    /// rowNumbers = ilość wierszy tabeli
    /// columnNumbers = ilość kolum tabeli
    /// fontName = rodzaj czcionki w komórkach tabeli
    /// fontSize = rozmiar czcionki w komórkach tabeli
    /// fontColor = kolor czcionki w komórkach tabeli
    /// spaceAfter = odstępy za tabelą (punkty), zmienia parametr każdego paragrafu (0 domyślnie)
    /// spaceBefore = odstępy przed tabelą (punkty), zmienia parametr każdego paragrafu (0 domyślnie)
    public void _WstawTabele(int tableID, int rowNumbers, int columnNumbers, string fontName = "Calibri", float fontSize = 11, 
        Color fontColor = Color.Black, float spaceAfter = -1, float spaceBefore = -1)
    {
        if (d.WordApp == null) return;
        // Dodanie nowego paragrafu
        d.para = d.document.Paragraphs.Add();

        // Utworzenie tabeli w paragrafie
        Range rng = d.para.Range;
        // -1 means the spacing of the paragraph is left unchanged; 0 is a real value.
        if (spaceAfter != -1) d.para.SpaceAfter = spaceAfter;
        if (spaceBefore != -1) d.para.SpaceBefore = spaceBefore;
        // The table replaces the new paragraph's range.
        Table tabela = rng.Tables.Add(d.para.Range, rowNumbers, columnNumbers, ref d.misValue, ref d.misValue);
        
        tabela.Range.Font.Size = fontSize;
        tabela.Range.Font.Name = fontName;
        tabela.Range.Font.Color = d.Commands.GetColor(fontColor);
        tabela.Range.Bold = 0;
        tabela.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
        tabela.Rows.Alignment = WdRowAlignment.wdAlignRowCenter;
        tabela.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;
        tabela.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
        // Cell paragraphs get zero spacing regardless of spaceAfter and spaceBefore, which only
        // affect the host paragraph.
        tabela.Range.ParagraphFormat.SpaceAfter = 0;
        tabela.Range.ParagraphFormat.SpaceBefore = 0; 
        tabela.Range.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;
        
        // Ids are not checked for uniqueness; the first registration with an id wins in lookups.
        d.Tables.Add(new TableInfo { Id = tableID, Tbl = tabela });
    }


    /// Wstawia nową tabelę w podaną komórkę tabeli ogólnej, nowa tabela zostanie wybudowana pod podaną komórką
    /// outerTabID = numer id tabeli, w której ma zostać wstawiona nowa tabela
    /// outerColNr = numer kolumny tabeli, w której ma zostać wstawiona nowa tabela
    /// outerRowNr = numer wiersza tabeli, w której ma zostać wstawiona nowa tabela
    /// newTableID = numer id nowej tabeli
    /// rowNumbers = ilość wierszy nowej tabeli
    /// columnNumbers = ilość kolumn nowej tabeli
    /// fontName = rodzaj czcionki
    /// fontSize = rozmiar czcionki
    /// fontColor = kolor czcionki
    public void _WstawTabeleDoTabeli(int outerTabID, int outerColNr, int outerRowNr, int newTableID, int rowNumbers,
                                    int columnNumbers, string fontName = "Calibri", float fontSize = 11, Color fontColor = Color.Black,
                                    float spaceAfter = -1, float spaceBefore = -1)
    {
        if (d.WordApp == null) return;

        TableInfo tabela = d.Tables.Find(x => x.Id == outerTabID);
        Table table = tabela.Tbl;
        if (table != null)
        {
            // Zaznaczenie komórki tabeli
            Range rng = table.Cell(outerRowNr, outerColNr).Range;

            // These change d.para, the paragraph of the last table added at top level, not the
            // cell holding the new table.
            if (spaceAfter != -1) d.para.SpaceAfter = spaceAfter;
            if (spaceBefore != -1) d.para.SpaceBefore = spaceBefore;
            // Utworzenie nowej tabeli w danej komórce istniejącej tabeli
            Table newtabela = rng.Tables.Add(rng, rowNumbers, columnNumbers, ref d.misValue, ref d.misValue);

            newtabela.Range.Font.Size = fontSize;
            newtabela.Range.Font.Name = fontName;
            newtabela.Range.Font.Color = d.Commands.GetColor(fontColor);
            newtabela.Range.Bold = 0;
            newtabela.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            newtabela.Rows.Alignment = WdRowAlignment.wdAlignRowCenter;
            newtabela.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;
            newtabela.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
            newtabela.Range.ParagraphFormat.SpaceAfter = 0;
            newtabela.Range.ParagraphFormat.SpaceBefore = 0;
            newtabela.Range.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;

            // Nested tables share the id space with top level tables.
            d.Tables.Add(new TableInfo { Id = newTableID, Tbl = newtabela });
        }
    }

    /// Wpisuje podany text do podanej komórki tabeli
    /// tableID = numer id tabeli
    /// columnNumber = numer kolumny
    /// rowNumber = numer rzędu
    /// text = tekst do wpisania
    public void _WpiszWartoscDoKomorki(int tableID, int columnNumber, int rowNumber, string text)
    {
        if (d.WordApp == null) return;

        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);
        Table table = tabela.Tbl;
        // Replaces the whole cell content; an unknown tableID throws.
        table.Cell(rowNumber, columnNumber).Range.Text = text; // Zapisanie tekstu do tabeli
    }

    /// Dopisuje podany tekst do podanej komórki tabeli
    /// tableID = numer id tabeli
    /// rowNumber = numer wiersza
    /// columnNumber = numer kolumny
    /// tekst = tekst do dopisania
    public void _DopiszTekstDoKomorki(int tableID, int rowNumber, int columnNumber, string tekst, bool bold = false, bool underline = false,
        bool italics = false, Color fontColor = Color.None, Color backgroundColor = Color.None, float fontSize = 0, string fontName = "", bool superscript = false, bool subscript = false)
    {
        if (d.WordApp == null) return;
        object text;

        // zapisanie zawartości komórki w obiekcie range
        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);
        Table table = tabela.Tbl;
        Range rng = table.Cell(rowNumber, columnNumber).Range;

        // Wstawia tekst na końcu komórki
        text = rng.End - 1;
        // Collapsed range, so assigning Text inserts and the range then covers only the new text.
        rng = d.document.Range(ref text, ref text);

        rng.Text = tekst;
        rng.Select();

        d.Commands.SetSelectionBold(bold, d.WordApp);
        d.Commands.SetSelectionItalics(italics, d.WordApp);
        d.Commands.SetSelectionUnderline(underline, d.WordApp);
        if (superscript)
        {
            d.Commands.SetRngFontSuperscript(rng, true);
        }
        else
        {
            d.Commands.SetRngFontSuperscript(rng, false);
        }
        if (subscript)
        {
            d.Commands.SetRngFontSubscript(rng, true);
        }
        else
        {
            d.Commands.SetRngFontSubscript(rng, false);
        }
        if (fontColor != Color.None)
        {
            d.Commands.SetSelectionTextColor(fontColor, d.WordApp);
        }
        if (backgroundColor != Color.None)
        {
            d.Commands.SetSelectionBackgroundColor(backgroundColor, d.WordApp);
        }
        if (fontSize != 0)
        {
            d.Commands.SetSelectionFontSize(fontSize, d.WordApp);
        }
        if (fontName != "")
        {
            d.Commands.SetSelectionFontName(fontName, d.WordApp);
        }
    }
}
