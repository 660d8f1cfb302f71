/*
 * Changes the font name, size, bold, italic, underline and colour, and the horizontal and vertical
 * alignment, of a block of cells in a registered table. Each method returns when d.WordApp is
 * null. Otherwise it gets the block from d.Commands.FindTableAndCellsRange, selects it, and
 * applies the change to Word's Selection, mostly through d.Commands helpers that take WordApp.
 * Selecting must come before the helper call, and every call replaces the user's current
 * selection.
 */
using Microsoft.Office.Interop.Word;

namespace SelvoFen;

public class FormatujTekst
{
    /// <summary>
    /// Shared document wrapper that supplies WordApp and the Commands helpers used for the range
    /// lookup and for formatting.
    /// </summary>
    private WordDocument d;

    public FormatujTekst(WordDocument document)
    {
        d = document;
    }

    // zmiana rodzaju czcionki
    public void _NazwaCzcionki(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, string fontName)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        // This Select is required because SetSelectionFontName works on WordApp's selection, not
        // on rng.
        rng.Select();
        d.Commands.SetSelectionFontName(fontName, d.WordApp);
    }

    // zmiana rozmiaru czcionki
    public void _RozmiarCzcionki(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, float fontSize)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        // The size is applied to the selection, which is the whole cell block selected above.
        d.Commands.SetSelectionFontSize(fontSize, d.WordApp);
    }

    // Opcjonalne pogrubienie czcionki
    public void _Pogrubienie(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, bool bold)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        // bold false clears bold on the selected cells, so passing false is not a no-op.
        d.Commands.SetSelectionBold(bold, d.WordApp);
    }

    // Opcjonalna kursywa czcionki
    public void _Kursywa(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, bool italics)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        d.Commands.SetSelectionItalics(italics, d.WordApp);
    }

    // Opcjonalne podkreślenie czcionki
    public void _Podkreslenie(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, bool underline)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        d.Commands.SetSelectionUnderline(underline, d.WordApp);
    }

    // Zmiana koloru czcionki
    public void _KorolCzcionki(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber, Color fontColor)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        // Unlike the other methods, the colour is set directly on Selection.Font after GetColor
        // converts the enum value.
        d.WordApp.Selection.Font.Color = d.Commands.GetColor(fontColor);
    }

    // Wyrównanie tekstu w poziomie i/lub pionie
    public void _WyrownanieTekstu(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber,
                                        HorizontalAligment hAligment, CellVerticalAligment vAligment)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select();
        // Vertical alignment applies to the cells and horizontal alignment to the text in them,
        // and both calls use the selection made above.
        d.Commands.SetCellVerticalAligment(d.WordApp, vAligment);
        d.Commands.SetSelectionAligment(d.WordApp, hAligment);
    }
}
