/*
 * Formats tables already registered by id in the shared WordDocument, changing row height, column
 * width, autofit, borders, cell shading and cell merging. Every method first returns without
 * effect when d.WordApp is null. The width, height and autofit methods look the table up in
 * d.Tables and change the Table object directly. The border, shading and merge methods get a cell
 * block from d.Commands.FindTableAndCellsRange, select it and change Word's application Selection,
 * so they replace whatever the user had selected.
 */
using Microsoft.Office.Interop.Word;

namespace SelvoFen;

public class FormatujTabele
{
    /// <summary>
    /// Shared document wrapper that supplies WordApp, the Tables registry and the Commands helpers
    /// used by every method.
    /// </summary>
    private WordDocument d;

    public FormatujTabele(WordDocument document)
    {
        d = document;
    }

    // Wysokość danego wiersza tabeli
    public void _UstawWysokoscWierszy(int tableID, int rowNumber, int height)
    {
        if (d.WordApp == null) return;

        // tableID must already be registered in d.Tables; for an unknown id, Find returns null and
        // reading Tbl on the next line throws.
        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);
        Table table = tabela.Tbl;
        // Word's Rows collection is 1-based, so rowNumber 1 is the first row; height is in points.
        table.Rows[rowNumber].Height = height;
    }

    // Szerokość danej kolumny tabeli
    public void _UstawSzerokoscKolumny(int tableID, int columnNumber, int width)
    {
        if (d.WordApp == null) return;

        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);
        Table table = tabela.Tbl;
        table.Columns[columnNumber].Width = width;
    }

    // Dopasowanie szerokości tabeli do zawartości
    public void _DopasujSzerokoscKolumn(int tableID)
    {
        if (d.WordApp == null) return;

        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);
        Table table = tabela.Tbl;
        // AutoFit resizes all columns to fit their current contents, so it should follow filling
        // the cells.
        table.Columns.AutoFit();
    }

    // Ustawienie parametrów Zewnetrznego obramowania tabeli
    public void _ObramowanieZewnetrzneKomorek(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber,
                               Color lineColor = Color.Black, LineStyle lineStyle = LineStyle.single, LineWidth lineWidth = LineWidth.width_050pkt)
    {
        if (d.WordApp == null) return;

        // The block runs from the cell at (cell1_RowNumber, cell1_ColumnNumber) to the cell at
        // (cell2_RowNumber, cell2_ColumnNumber).
        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select(); // Zaznaczenie danych komórek
        // The style is written unconditionally, so LineStyle.none also reaches Word; the guard
        // below only decides whether width and colour are written.
        d.WordApp.Selection.Cells.Borders.OutsideLineStyle = d.Commands.GetLineStyle(lineStyle);
        // With no line style, width and colour are skipped since there is no line to apply them
        // to.
        if (lineStyle != LineStyle.none)
        {
            d.WordApp.Selection.Cells.Borders.OutsideLineWidth = d.Commands.GetLineWidth(lineWidth);
            d.WordApp.Selection.Cells.Borders.OutsideColor = d.Commands.GetColor(lineColor);
        }
    }

    // Ustawienie parametrów Wewnetrznego obramowania tabeli
    public void _ObramowanieWewnetrzneKomorek(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber,
                               Color lineColor = Color.Black, LineStyle lineStyle = LineStyle.single, LineWidth lineWidth = LineWidth.width_050pkt)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select(); // Zaznaczenie danych komórek
        // Unlike the outside-border method, colour and width here are written even when lineStyle
        // is none.
        d.WordApp.Selection.Cells.Borders.InsideLineStyle = d.Commands.GetLineStyle(lineStyle);
        d.WordApp.Selection.Cells.Borders.InsideColor = d.Commands.GetColor(lineColor);
        d.WordApp.Selection.Cells.Borders.InsideLineWidth = d.Commands.GetLineWidth(lineWidth);
    }

    // Ustawienie parametrów Koloru Komórek
    public void _KolorKomorek(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber,
                               Color cellBackgroundColor)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select(); // Zaznaczenie danych komórek
        // Shading.BackgroundPatternColor fills the background of every selected cell with the
        // converted colour.
        d.WordApp.Selection.Cells.Shading.BackgroundPatternColor = d.Commands.GetColor(cellBackgroundColor);
    }

    // Scalanie komórek tabeli
    public void _ScalKomorki(int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber)
    {
        if (d.WordApp == null) return;

        Range rng = d.Commands.FindTableAndCellsRange(d, tableID, cell1_RowNumber, cell1_ColumnNumber, cell2_RowNumber, cell2_ColumnNumber);
        rng.Select(); // Zaznaczenie danych komórek
        // After the merge the block is a single cell, so later calls that use row or column
        // numbers inside it no longer address the same cells.
        d.WordApp.Selection.Cells.Merge();
    }
}
