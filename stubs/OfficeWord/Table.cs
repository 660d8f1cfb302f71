// Stand-in for Word's tables (Tables, Table, Rows, Columns, Cell, Cells and their borders): a table is a run
// of cells in the story, each ending with its mark, and each row ending with a row mark; row heights, column
// widths, borders, shading and alignment set on them are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public class Tables
    {
        /// <summary>Puts a new empty table in place of the range's text.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            Range.Put(new List<Ch>());
            return Range.S.InsertTable(Range.start, NumRows, NumColumns);
        }
    }

    public class Table
    {
        internal readonly Story Story;
        internal readonly Cell Outer;
        internal readonly List<Row> RowList = new List<Row>();
        internal readonly List<Column> ColumnList = new List<Column>();

        internal Table(Story story, Cell outer)
        {
            Story = story;
            Outer = outer;
            Rows = new Rows(RowList);
            Columns = new Columns(this);
        }

        public Rows Rows { get; }
        public Columns Columns { get; }
        public Borders Borders { get; } = new BorderSet();

        public Range Range => new Range(Story, RowList[0].Cells[0].Range.Start, Story.Chars.FindLastIndex(c => c.RowOf?.Table == this) + 1);

        /// <summary>The cell in the given row and column, both counted from 1.</summary>
        public Cell Cell(int Row, int Column) => RowList[Row - 1].Cells[Column - 1];

        public void Select() => Range.Select();
    }

    public class Rows
    {
        readonly List<Row> rows;

        internal Rows(List<Row> rows) { this.rows = rows; }

        public WdRowAlignment Alignment { get; set; }
        public Row this[int Index] => rows[Index - 1];
    }

    public class Row
    {
        internal readonly Table Table;
        internal readonly List<Cell> Cells = new List<Cell>();

        internal Row(Table table) { Table = table; }

        public float Height { get; set; }
    }

    public class Columns
    {
        readonly Table table;

        internal Columns(Table table) { this.table = table; }

        public Column this[int Index] => table.ColumnList[Index - 1];

        /// <summary>Sizes each column to its longest cell text at that text's font size, plus the cell margins.</summary>
        public void AutoFit()
        {
            for (int c = 0; c < table.ColumnList.Count; c++)
            {
                float width = 0;
                foreach (Row row in table.RowList.Where(r => c < r.Cells.Count))
                {
                    Range range = row.Cells[c].Range;
                    float size = range.Font.Size == Story.Undefined ? 11 : range.Font.Size;
                    width = Math.Max(width, (range.Text.Length - 1) * size * 0.5f);
                }
                table.ColumnList[c].Width = width + 10.8f;
            }
        }
    }

    public class Column
    {
        public float Width { get; set; }
    }

    public class Cell
    {
        internal readonly Row Row;
        internal readonly BorderSet BorderSet = new BorderSet();
        internal WdColor Shading = WdColor.wdColorAutomatic;
        internal WdCellVerticalAlignment VerticalAlignment;

        internal Cell(Row row) { Row = row; }

        internal Table Table => Row.Table;

        internal bool Owns(Cell cell)
        {
            for (Cell c = cell; c != null; c = c.Table.Outer) if (c == this) return true;
            return false;
        }

        /// <summary>The cell's text with its end mark.</summary>
        public Range Range
        {
            get
            {
                List<Ch> chars = Table.Story.Chars;
                int mark = chars.FindIndex(c => c.EndOf == this);
                int start = mark;
                while (start > 0 && Owns(chars[start - 1].In)) start--;
                return new Range(Table.Story, start, mark + 1);
            }
        }
    }

    public class Cells
    {
        readonly List<Cell> cells;

        internal Cells(List<Cell> cells) { this.cells = cells; }

        public WdCellVerticalAlignment VerticalAlignment
        {
            get => cells.Select(c => c.VerticalAlignment).Distinct().Count() == 1 ? cells[0].VerticalAlignment : (WdCellVerticalAlignment)Story.Undefined;
            set => cells.ForEach(c => c.VerticalAlignment = value);
        }

        public Borders Borders => new BorderSet(cells.Select(c => c.BorderSet).ToList());

        public Shading Shading => new Shading(
            () => cells.Select(c => c.Shading).Distinct().Count() == 1 ? cells[0].Shading : (WdColor)Story.Undefined,
            v => cells.ForEach(c => c.Shading = v));

        /// <summary>
        /// Merges the cells into the first one: their texts join it as paragraphs (empty cells add none), they
        /// leave their rows, and a row left without cells goes too.
        /// </summary>
        public void Merge()
        {
            if (cells.Count < 2) return;
            Story story = cells[0].Table.Story;
            List<Cell> ordered = cells.OrderBy(c => story.Chars.FindIndex(x => x.EndOf == c)).ToList();
            Cell keep = ordered[0];
            foreach (Cell cell in ordered.Skip(1))
            {
                Range range = cell.Range;
                List<Ch> text = story.Chars.GetRange(range.start, range.end - range.start - 1);
                story.Chars.RemoveRange(range.start, range.end - range.start);
                cell.Row.Cells.Remove(cell);
                if (cell.Row.Cells.Count == 0)
                {
                    story.Chars.RemoveAll(c => c.RowOf == cell.Row);
                    cell.Table.RowList.Remove(cell.Row);
                }
                if (text.Count == 0) continue;
                foreach (Ch ch in text.Where(c => c.In == cell)) ch.In = keep;
                Range kept = keep.Range;
                int at = kept.end - 1;
                if (kept.end - kept.start > 1) text.Insert(0, new Ch('\r') { In = keep, F = story.Chars[at].F.Clone() });
                story.Chars.InsertRange(at, text);
            }
        }
    }

    /// <summary>Borders of a table or a cell, or of several cells at once (setting reaches all of them).</summary>
    internal sealed class BorderSet : Borders
    {
        readonly List<BorderSet> parts;
        WdLineStyle insideStyle, outsideStyle;
        WdLineWidth insideWidth, outsideWidth;
        WdColor insideColor, outsideColor;

        public BorderSet(List<BorderSet> parts = null) { this.parts = parts; }

        IEnumerable<BorderSet> All => parts ?? new List<BorderSet> { this };
        T Get<T>(Func<BorderSet, T> get) => All.Select(get).Distinct().Count() == 1 ? get(All.First()) : (T)(object)Story.Undefined;
        void Set(Action<BorderSet> set) { foreach (BorderSet b in All) set(b); }

        public WdLineStyle InsideLineStyle { get => Get(b => b.insideStyle); set => Set(b => b.insideStyle = value); }
        public WdLineStyle OutsideLineStyle { get => Get(b => b.outsideStyle); set => Set(b => b.outsideStyle = value); }
        public WdLineWidth InsideLineWidth { get => Get(b => b.insideWidth); set => Set(b => b.insideWidth = value); }
        public WdLineWidth OutsideLineWidth { get => Get(b => b.outsideWidth); set => Set(b => b.outsideWidth = value); }
        public WdColor InsideColor { get => Get(b => b.insideColor); set => Set(b => b.insideColor = value); }
        public WdColor OutsideColor { get => Get(b => b.outsideColor); set => Set(b => b.outsideColor = value); }

        public IEnumerator GetEnumerator() => All.GetEnumerator();
        void Borders._VtblGap1_11() { }
        void Borders._VtblGap2_28() { }
    }
}
