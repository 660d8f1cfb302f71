// Stand-in for Word's document text (a "story"): the characters of the body or of one header or footer,
// each with its own formatting. Paragraph marks ('\r') close paragraphs and carry their paragraph format;
// table cells and rows end with a mark ('\a'). Offsets into this list are Word's range positions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Formatting of one character (font) and, on a paragraph mark, of its paragraph.</summary>
    internal sealed class Fmt
    {
        public string Name;
        public float? Size, SpaceBefore, SpaceAfter, LineSpacing;
        public WdColor? Color, Shading;
        public int? Bold, Italic, Superscript, Subscript;
        public WdUnderline? Underline;
        public WdParagraphAlignment? Alignment;
        public Style Style;
        public ListTemplate List;

        public Fmt Clone() => (Fmt)MemberwiseClone();

        public void CopyParagraph(Fmt from)
        {
            SpaceBefore = from.SpaceBefore; SpaceAfter = from.SpaceAfter; LineSpacing = from.LineSpacing;
            Alignment = from.Alignment; Style = from.Style; List = from.List;
        }
    }

    internal sealed class Ch
    {
        public char C;
        public Fmt F = new Fmt();
        public Cell In;          // innermost table cell that holds the character
        public Cell EndOf;       // set on the end mark of a cell
        public Row RowOf;        // set on the end mark of a table row
        public InlineShape Shape;
        public TableOfContents Toc;
        public bool PageField;

        public Ch(char c) { C = c; }
        public bool EndsParagraph => C == '\r' || C == '\a';
        public Ch Copy() => new Ch(C) { F = F.Clone(), Shape = Shape, PageField = PageField };
    }

    internal sealed class Story
    {
        public const int Undefined = 9999999;
        public readonly Document Doc;
        public readonly List<Ch> Chars = new List<Ch> { new Ch('\r') };

        public Story(Document doc) { Doc = doc; }

        public int Length => Chars.Count;

        public static List<Ch> Make(string text) => (text ?? "").Select(c => new Ch(c)).ToList();

        public string Text(int start, int end) =>
            new string(Chars.Skip(start).Take(Math.Min(end, Length) - start).Select(c => c.C).ToArray());

        public int MarkOf(int i)
        {
            i = Math.Min(Math.Max(i, 0), Length - 1);
            while (!Chars[i].EndsParagraph) i++;
            return i;
        }

        public int ParagraphStart(int i)
        {
            while (i > 0 && !Chars[i - 1].EndsParagraph) i--;
            return i;
        }

        /// <summary>Marks of the paragraphs that the range touches.</summary>
        public IEnumerable<Ch> Marks(int start, int end)
        {
            int last = MarkOf(Math.Max(start, end - 1));
            for (int i = MarkOf(start); i <= last; i++)
                if (Chars[i].EndsParagraph) yield return Chars[i];
        }

        /// <summary>Where a character's formatting comes from: itself, its paragraph's style, then Normal.</summary>
        public Fmt[] Chain(Ch ch, Ch mark)
        {
            Style style = mark.F.Style ?? Doc.GetStyle(WdBuiltinStyle.wdStyleNormal);
            return new[] { ch.F }.Concat(style.Chain).ToArray();
        }

        public IEnumerable<Fmt[]> CharChains(int start, int end)
        {
            for (int i = start; i < Math.Min(end, Length); i++) yield return Chain(Chars[i], Chars[MarkOf(i)]);
        }

        /// <summary>
        /// Puts items in place of [start, end). Table marks and the story's last paragraph mark stay, as
        /// in Word; new characters take the formatting of the text before them unless they bring their own.
        /// </summary>
        public int Replace(int start, int end, List<Ch> items, bool ownFormat = false)
        {
            int last = Length - 1;
            start = Math.Min(start, last);
            end = Math.Max(start, Math.Min(end, last));
            for (int i = end - 1; i >= start; i--)
                if (Chars[i].EndOf == null && Chars[i].RowOf == null) Chars.RemoveAt(i);
            Ch next = Chars[start];
            Ch model = start > 0 && !Chars[start - 1].EndsParagraph ? Chars[start - 1] : next;
            Fmt mark = Chars[MarkOf(start)].F;
            foreach (Ch ch in items)
            {
                ch.In = next.In;
                if (ownFormat) continue;
                ch.F = model.F.Clone();
                if (ch.C == '\r') ch.F.CopyParagraph(mark);
            }
            Chars.InsertRange(start, items);
            return start;
        }

        public Table InsertTable(int at, int rows, int columns)
        {
            Cell outer = Chars[at].In;
            var table = new Table(this, outer);
            var items = new List<Ch>();
            for (int r = 0; r < rows; r++)
            {
                var row = new Row(table);
                table.RowList.Add(row);
                for (int c = 0; c < columns; c++)
                {
                    var cell = new Cell(row);
                    row.Cells.Add(cell);
                    items.Add(new Ch('\a') { In = cell, EndOf = cell, F = Chars[at].F.Clone() });
                }
                items.Add(new Ch('\a') { In = outer, RowOf = row, F = Chars[at].F.Clone() });
            }
            for (int c = 0; c < columns; c++) table.ColumnList.Add(new Column());
            Chars.InsertRange(at, items);
            return table;
        }

        /// <summary>
        /// The story as plain text, one list entry per page (a page break starts a new page). Table rows are
        /// written as their cells separated by " | ", pictures by file name and size, the page field as the number.
        /// </summary>
        public List<string> Render(int firstPage)
        {
            var pages = new List<string>();
            var page = new StringBuilder();
            var line = new StringBuilder();
            for (int i = 0; i < Length; i++)
            {
                Ch ch = Chars[i];
                if (ch.EndOf != null) line.Append(" | ");
                else if (ch.RowOf != null && ch.In != null) line.Append("; ");
                else if (ch.RowOf != null || ch.C == '\r' && ch.In == null)
                {
                    string text = line.ToString().TrimEnd(' ', '|');
                    if (ch.RowOf == null) text = Layout(text, Chain(ch, ch));
                    page.Append(text).Append(Environment.NewLine);
                    line.Clear();
                }
                else if (ch.C == '\r') line.Append(' ');
                else if (ch.C == '\f')
                {
                    pages.Add(page.ToString());
                    page.Clear();
                }
                else if (ch.Shape != null) line.Append($"[obraz {System.IO.Path.GetFileName(ch.Shape.FileName)} {ch.Shape.Width:0.#}x{ch.Shape.Height:0.#} pt]");
                else if (ch.PageField) line.Append(firstPage + pages.Count);
                else line.Append(ch.C);
            }
            pages.Add(page.ToString());
            return pages;
        }

        /// <summary>A paragraph line laid out on an 80-column page: list bullet and alignment.</summary>
        public static string Layout(string text, Fmt[] chain)
        {
            if (chain.Select(f => f.List).FirstOrDefault(l => l != null) != null) text = "• " + text;
            var align = chain.Select(f => f.Alignment).FirstOrDefault(a => a != null);
            int room = Math.Max(0, 80 - text.Length);
            if (align == WdParagraphAlignment.wdAlignParagraphCenter) return new string(' ', room / 2) + text;
            if (align == WdParagraphAlignment.wdAlignParagraphRight) return new string(' ', room) + text;
            return text;
        }

        public void Load(string text)
        {
            Chars.Clear();
            foreach (char c in text.Replace("\r\n", "\n"))
                Chars.Add(new Ch(c == '\n' ? '\r' : c));
            if (Length == 0 || Chars[Length - 1].C != '\r') Chars.Add(new Ch('\r'));
        }
    }
}
