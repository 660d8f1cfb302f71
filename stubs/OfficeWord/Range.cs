// Stand-in for Word's Range, Selection, Font, ParagraphFormat, Shading, Fields, InlineShapes and ListFormat:
// a span of a story's characters that reads and writes their text and keeps the formatting set on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        internal readonly Story S;
        internal int start, end;

        internal Range(Story story, int start, int end)
        {
            S = story;
            this.start = start;
            this.end = Math.Min(end, story.Length);
        }

        public int Start => start;
        public int End => end;
        public int StoryLength => S.Length;

        /// <summary>Setting it replaces the text, after which the range covers the new text.</summary>
        public string Text
        {
            get => S.Text(start, end);
            set => Put(Story.Make(value));
        }

        internal void Put(List<Ch> items, bool ownFormat = false)
        {
            start = S.Replace(start, end, items, ownFormat);
            end = start + items.Count;
        }

        public Font Font => new Font(() => S.CharChains(start, end));
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(() => S.Marks(start, end).Select(m => S.Chain(m, m)));
        public int Bold { get => Font.Bold; set => Font.Bold = value; }
        public int Italic { get => Font.Italic; set => Font.Italic = value; }
        public WdUnderline Underline { get => Font.Underline; set => Font.Underline = value; }

        /// <summary>The paragraph style: a Style, or a built-in style's id.</summary>
        public object Style
        {
            get => S.Marks(start, end).First().F.Style ?? S.Doc.GetStyle(WdBuiltinStyle.wdStyleNormal);
            set
            {
                Style style = value as Style ?? S.Doc.GetStyle((WdBuiltinStyle)value);
                foreach (Ch mark in S.Marks(start, end)) mark.F.Style = style;
            }
        }

        public ListFormat ListFormat => new ListFormat(this);
        /// <summary>
        /// Fields here is a fresh object whose Add ignores its Type and always puts a page-number
        /// field, whereas Word's Range.Fields holds the fields in the range and its Add inserts a
        /// field of the type given.
        /// </summary>
        public Fields Fields => new Fields();
        /// <summary>
        /// Tables here only offers Add, whereas Word's Range.Tables also gives the tables that lie
        /// within the range.
        /// </summary>
        public Tables Tables => new Tables();
        public InlineShapes InlineShapes => new InlineShapes(this);

        /// <summary>The cells the range covers, or the cell it lies in.</summary>
        public Cells Cells
        {
            get
            {
                var cells = new List<Cell>();
                for (int i = start; i < end; i++) if (S.Chars[i].EndOf != null) cells.Add(S.Chars[i].EndOf);
                if (cells.Count == 0 && S.Chars[Math.Min(start, S.Length - 1)].In is Cell inner) cells.Add(inner);
                return new Cells(cells.Where(c => !cells.Any(o => o != c && o.Owns(c))).ToList());
            }
        }

        public void Select() => S.Doc.App.Selection = new Selection(S, start, end);

        /// <summary>Adds a paragraph mark after the range, which then takes it in.</summary>
        public void InsertParagraphAfter()
        {
            int at = S.Replace(end, end, Story.Make("\r"));
            end = at + 1;
        }

        /// <summary>
        /// Type is ignored and a page break always replaces the range, whereas Word inserts the
        /// kind of break that Type names.
        /// </summary>
        public void InsertBreak(ref object Type) => Put(Story.Make("\f"));

        public void Collapse(object Direction = null)
        {
            if (Direction is WdCollapseDirection.wdCollapseEnd) start = end;
            else end = start;
        }

        /// <summary>
        /// Adds a numbered caption paragraph above the range when Position is wdCaptionPositionAbove or false (which
        /// Word takes as 0), else below; the range then covers the caption text.
        /// </summary>
        public void InsertCaption(object Label, object Title = null, object TitleAutoText = null, object Position = null, object ExcludeLabel = null)
        {
            string label = Label is WdCaptionLabelID id ? (id == WdCaptionLabelID.wdCaptionTable ? "Tabela" : "Rysunek") : (string)Label;
            if (!S.Doc.App.CaptionLabels.Names.Contains(label)) throw new ArgumentException("Nieznana etykieta podpisu: " + label);
            S.Doc.CaptionNumbers.TryGetValue(label, out int number);
            S.Doc.CaptionNumbers[label] = ++number;
            string caption = (ExcludeLabel is true ? "" : label + " ") + number + (Title is string t && t != "" ? " " + t : "");

            int last = Math.Max(start, end - 1);
            Cell inTable = S.Chars[Math.Min(start, S.Length - 1)].In;
            int at;
            if (Position is WdCaptionPosition.wdCaptionPositionAbove || Position is false)
            {
                at = S.Replace(S.ParagraphStart(start), S.ParagraphStart(start), Story.Make(caption + "\r"));
                // Above a whole selected table the caption stands before the table, not in its first cell.
                if (inTable != null && S.Chars[last + caption.Length + 1].RowOf?.Table == inTable.Table)
                    for (int i = at; i <= at + caption.Length; i++) S.Chars[i].In = inTable.Table.Outer;
            }
            else if (end > start && S.Chars[end - 1].RowOf != null)
                at = S.Replace(end, end, Story.Make(caption + "\r"));
            else
                at = S.Replace(S.MarkOf(last), S.MarkOf(last), Story.Make("\r" + caption)) + 1;
            start = at;
            end = at + caption.Length;
            S.Chars[S.MarkOf(at)].F.Style = S.Doc.GetStyle(WdBuiltinStyle.wdStyleCaption);
        }

        public void Cut()
        {
            // The cut characters go to a list on the stub's application object, not to the system
            // clipboard as in Word, and Paste reads only that list.
            S.Doc.App.Clipboard = S.Chars.Skip(start).Take(end - start).Where(c => c.EndOf == null && c.RowOf == null).Select(c => c.Copy()).ToList();
            Put(new List<Ch>());
        }

        public void Paste() => Put(S.Doc.App.Clipboard.Select(c => c.Copy()).ToList(), true);
    }

    /// <summary>The application's selection: a range that the formatting calls act on.</summary>
    public class Selection : Range
    {
        internal Selection(Story story, int start, int end) : base(story, start, end) { }
    }

    /// <summary>Font of characters or of a style; reading gives 9999999 (or null) where the characters differ.</summary>
    public class Font
    {
        readonly Func<IEnumerable<Fmt[]>> chains;

        internal Font(Func<IEnumerable<Fmt[]>> chains) { this.chains = chains; }

        internal static object Get(IEnumerable<Fmt[]> chains, Func<Fmt, object> field)
        {
            object value = null;
            bool first = true;
            foreach (Fmt[] chain in chains)
            {
                object v = chain.Select(field).FirstOrDefault(o => o != null);
                if (first) { value = v; first = false; }
                else if (!Equals(value, v)) return null;
            }
            return value;
        }

        object Get(Func<Fmt, object> field) => Get(chains(), field);
        void Set(Action<Fmt> set) { foreach (Fmt[] chain in chains().ToList()) set(chain[0]); }

        public string Name { get => (string)Get(f => f.Name); set => Set(f => f.Name = value); }
        public float Size { get => (float?)Get(f => f.Size) ?? Story.Undefined; set => Set(f => f.Size = value); }
        public WdColor Color { get => (WdColor?)Get(f => f.Color) ?? (WdColor)Story.Undefined; set => Set(f => f.Color = value); }
        public int Bold { get => (int?)Get(f => f.Bold) ?? Story.Undefined; set => Set(f => f.Bold = value); }
        public int Italic { get => (int?)Get(f => f.Italic) ?? Story.Undefined; set => Set(f => f.Italic = value); }
        public int Superscript { get => (int?)Get(f => f.Superscript) ?? Story.Undefined; set => Set(f => f.Superscript = value); }
        public int Subscript { get => (int?)Get(f => f.Subscript) ?? Story.Undefined; set => Set(f => f.Subscript = value); }
        public WdUnderline Underline { get => (WdUnderline?)Get(f => f.Underline) ?? (WdUnderline)Story.Undefined; set => Set(f => f.Underline = value); }
        public Shading Shading => new Shading(() => (WdColor?)Get(f => f.Shading) ?? (WdColor)Story.Undefined, v => Set(f => f.Shading = v));
    }

    public class Shading
    {
        readonly Func<WdColor> get;
        readonly Action<WdColor> set;

        internal Shading(Func<WdColor> get, Action<WdColor> set) { this.get = get; this.set = set; }

        public WdColor BackgroundPatternColor { get => get(); set => set(value); }
    }

    /// <summary>Paragraph format of the paragraphs of a range, of one paragraph or of a style.</summary>
    public class ParagraphFormat
    {
        readonly Func<IEnumerable<Fmt[]>> chains;

        internal ParagraphFormat(Func<IEnumerable<Fmt[]>> chains) { this.chains = chains; }

        object Get(Func<Fmt, object> field) => Font.Get(chains(), field);
        void Set(Action<Fmt> set) { foreach (Fmt[] chain in chains().ToList()) set(chain[0]); }

        public WdParagraphAlignment Alignment { get => (WdParagraphAlignment?)Get(f => f.Alignment) ?? (WdParagraphAlignment)Story.Undefined; set => Set(f => f.Alignment = value); }
        public float SpaceBefore { get => (float?)Get(f => f.SpaceBefore) ?? Story.Undefined; set => Set(f => f.SpaceBefore = value); }
        public float SpaceAfter { get => (float?)Get(f => f.SpaceAfter) ?? Story.Undefined; set => Set(f => f.SpaceAfter = value); }
        public float LineSpacing { get => (float?)Get(f => f.LineSpacing) ?? Story.Undefined; set => Set(f => f.LineSpacing = value); }
    }

    public class Fields
    {
        /// <summary>Puts a page number field in place of the range; the range then covers the field.</summary>
        public void Add(Range Range, WdFieldType Type) => Range.Put(new List<Ch> { new Ch('#') { PageField = true } });
    }

    public class ListFormat
    {
        readonly Range range;

        internal ListFormat(Range range) { this.range = range; }

        public void ApplyListTemplate(ListTemplate ListTemplate)
        {
            foreach (Ch mark in range.S.Marks(range.start, range.end)) mark.F.List = ListTemplate;
        }
    }

    public class InlineShapes
    {
        readonly Range range;

        internal InlineShapes(Range range) { this.range = range; }

        /// <summary>Places the picture in place of the given range, at its own size (96 dpi pixels as points).</summary>
        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            // Only PNG, BMP and JPEG files are measured, any other file throws
            // NotSupportedException, and LinkToFile and SaveWithDocument are ignored, whereas Word
            // accepts more picture formats and honors both arguments.
            byte[] b = File.ReadAllBytes(FileName);
            float w, h;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            else if (b.Length > 26 && b[0] == 'B' && b[1] == 'M')
            {
                w = BitConverter.ToInt32(b, 18);
                h = Math.Abs(BitConverter.ToInt32(b, 22));
            }
            else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8) (w, h) = JpegSize(b);
            else throw new NotSupportedException("Nieobsługiwany format obrazu: " + FileName);

            var shape = new InlineShape(FileName, w * 0.75f, h * 0.75f);
            Range target = Range as Range ?? range;
            target.Put(new List<Ch> { new Ch('/') { Shape = shape } });
            shape.Story = target.S;
            return shape;
        }

        static (float, float) JpegSize(byte[] b)
        {
            for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                byte m = b[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
            }
            throw new NotSupportedException("Brak rozmiaru w pliku JPEG");
        }
    }

    public class InlineShape
    {
        internal Story Story;
        internal readonly string FileName;

        internal InlineShape(string fileName, float width, float height)
        {
            FileName = fileName;
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

        public void Select()
        {
            int i = Story.Chars.FindIndex(c => c.Shape == this);
            new Range(Story, i, i + 1).Select();
        }
    }

    public class Words
    {
        readonly Story story;

        internal Words(Story story) { this.story = story; }

        /// <summary>The last word of the document, which is its last paragraph mark.</summary>
        public Range Last => new Range(story, story.Length - 1, story.Length);
    }
}
