// Stand-in for a Word document and its parts (paragraphs, page setup, sections, headers and footers, page
// numbers, styles, tables of contents, bookmarks): held in memory; Save and SaveAs2 write it out as plain text,
// page by page, with each page's header, body, footer and page number.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        internal readonly Application App;
        internal readonly Story Main;
        internal string FullName;
        internal string Untitled;
        internal bool ReadOnly;
        internal readonly Dictionary<string, int> CaptionNumbers = new Dictionary<string, int>();
        internal readonly List<TableOfContents> Tocs = new List<TableOfContents>();
        readonly Dictionary<WdBuiltinStyle, Style> styles = new Dictionary<WdBuiltinStyle, Style>();
        readonly Dictionary<WdHeaderFooterIndex, HeaderFooter> headers = new Dictionary<WdHeaderFooterIndex, HeaderFooter>();
        readonly Dictionary<WdHeaderFooterIndex, HeaderFooter> footers = new Dictionary<WdHeaderFooterIndex, HeaderFooter>();

        internal Document(Application app)
        {
            App = app;
            Main = new Story(this);
        }

        /// <summary>The file name, or "DokumentN" while the document has none, as Word names it.</summary>
        internal string Name => FullName == null ? Untitled : Path.GetFileName(FullName);

        public PageSetup PageSetup { get; } = new PageSetup();
        public Paragraphs Paragraphs => new Paragraphs(Main);
        public Section[] Sections => new[] { new Section(this) };
        public TablesOfContents TablesOfContents => new TablesOfContents(this);
        public Range Content => Range();
        public Words Words => new Words(Main);
        public Styles Styles => new Styles(this);
        public Bookmarks Bookmarks { get; } = new BookmarkList();

        public Range Range() => new Range(Main, 0, Main.Length);
        public Range Range(int Start, int End) => new Range(Main, Start, End);
        public Range Range(ref object Start, ref object End) =>
            Range(Start == null || Start is System.Reflection.Missing ? 0 : Convert.ToInt32(Start),
                  End == null || End is System.Reflection.Missing ? Main.Length : Convert.ToInt32(End));

        public void Activate() => App.Documents.Active = this;

        public void Close(object SaveChanges = null)
        {
            // Only a boolean true saves here. Word also takes WdSaveOptions values for this
            // argument, and when it is left out Word asks the user whether to save a changed
            // document.
            if (SaveChanges is true) Save();
            App.Documents.List.Remove(this);
            if (App.Documents.Active == this) App.Documents.Active = App.Documents.List.LastOrDefault();
        }

        public void Save()
        {
            // Word shows its Save As dialog for a document that has never been saved; this stub
            // throws instead.
            if (FullName == null) throw new InvalidOperationException("Dokument nie ma jeszcze nazwy pliku");
            if (ReadOnly) throw new IOException("Dokument otwarto tylko do odczytu: " + FullName);
            File.WriteAllText(FullName, Write(), Encoding.UTF8);
        }

        /// <summary>Writes the document under the given name; every format is written as plain text.</summary>
        public void SaveAs2(object FileName, object FileFormat = null)
        {
            FullName = Path.GetFullPath((string)FileName);
            ReadOnly = false;
            Save();
        }

        internal string Write()
        {
            var text = new StringBuilder();
            List<string> pages = Main.Render(1);
            for (int i = 0; i < pages.Count; i++)
            {
                if (i > 0) text.Append('\f');
                bool first = i == 0 && PageSetup.DifferentFirstPageHeaderFooter != 0;
                var index = first ? WdHeaderFooterIndex.wdHeaderFooterFirstPage : WdHeaderFooterIndex.wdHeaderFooterPrimary;
                PageNumbers numbers = GetHeaderFooter(false, WdHeaderFooterIndex.wdHeaderFooterPrimary).PageNumbers;
                int number = numbers.StartingNumber + i;
                AppendStory(text, GetHeaderFooter(true, index).Story, number);
                text.Append(pages[i]);
                AppendStory(text, GetHeaderFooter(false, index).Story, number);
                if (numbers.Alignment is WdPageNumberAlignment align && (i > 0 || numbers.OnFirstPage))
                    text.Append(Story.Layout(number.ToString(), new[] { new Fmt { Alignment = (WdParagraphAlignment)align } })).Append(Environment.NewLine);
            }
            return text.ToString();
        }

        static void AppendStory(StringBuilder text, Story story, int page)
        {
            string s = story.Render(page)[0];
            if (s.Trim().Length > 0) text.Append(s);
        }

        internal HeaderFooter GetHeaderFooter(bool header, WdHeaderFooterIndex index)
        {
            var all = header ? headers : footers;
            if (!all.TryGetValue(index, out HeaderFooter hf)) all[index] = hf = new HeaderFooter(new Story(this));
            return hf;
        }

        internal Style GetStyle(WdBuiltinStyle id)
        {
            if (styles.TryGetValue(id, out Style style)) return style;
            if (id == WdBuiltinStyle.wdStyleNormal)
                style = new Style(null, 0)
                {
                    F =
                    {
                        Name = "Calibri", Size = 11, Color = WdColor.wdColorAutomatic, Shading = WdColor.wdColorAutomatic,
                        Bold = 0, Italic = 0, Superscript = 0, Subscript = 0, Underline = WdUnderline.wdUnderlineNone,
                        Alignment = WdParagraphAlignment.wdAlignParagraphLeft, SpaceBefore = 0, SpaceAfter = 0, LineSpacing = 12,
                    }
                };
            else
                style = new Style(GetStyle(WdBuiltinStyle.wdStyleNormal), id - WdBuiltinStyle.wdStyleHeading1 + 1);
            return styles[id] = style;
        }
    }

    public class Paragraphs
    {
        readonly Story story;

        internal Paragraphs(Story story) { this.story = story; }

        /// <summary>Adds an empty paragraph at the end of the document and returns it.</summary>
        public Paragraph Add()
        {
            story.Replace(story.Length - 1, story.Length - 1, Story.Make("\r"));
            return new Paragraph(story, story.Chars[story.Length - 1]);
        }
    }

    public class Paragraph
    {
        readonly Story story;
        readonly Ch mark;

        internal Paragraph(Story story, Ch mark)
        {
            this.story = story;
            this.mark = mark;
        }

        public Range Range
        {
            get
            {
                int end = story.Chars.IndexOf(mark);
                return new Range(story, story.ParagraphStart(end), end + 1);
            }
        }

        public ParagraphFormat Format => new ParagraphFormat(() => new[] { story.Chain(mark, mark) });
        public float SpaceAfter { get => Format.SpaceAfter; set => Format.SpaceAfter = value; }
        public float SpaceBefore { get => Format.SpaceBefore; set => Format.SpaceBefore = value; }
    }

    public class PageSetup
    {
        public int DifferentFirstPageHeaderFooter { get; set; }
        public float HeaderDistance { get; set; }
        public float FooterDistance { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
    }

    /// <summary>The document has one section, which shares the document's page setup.</summary>
    public class Section
    {
        readonly Document doc;

        internal Section(Document doc) { this.doc = doc; }

        public PageSetup PageSetup => doc.PageSetup;
        public HeadersFooters Headers => new HeadersFooters(doc, true);
        public HeadersFooters Footers => new HeadersFooters(doc, false);
    }

    public class HeadersFooters
    {
        readonly Document doc;
        readonly bool header;

        internal HeadersFooters(Document doc, bool header)
        {
            this.doc = doc;
            this.header = header;
        }

        public HeaderFooter this[WdHeaderFooterIndex Index] => doc.GetHeaderFooter(header, Index);
    }

    public class HeaderFooter
    {
        internal readonly Story Story;

        internal HeaderFooter(Story story) { Story = story; }

        public Range Range => new Range(Story, 0, Story.Length);
        public PageNumbers PageNumbers { get; } = new PageNumbers();
    }

    /// <summary>Page numbers shown under the footer of each page, counted from StartingNumber.</summary>
    public class PageNumbers
    {
        internal WdPageNumberAlignment? Alignment;
        internal bool OnFirstPage;

        public int StartingNumber { get; set; } = 1;

        public void Add(WdPageNumberAlignment PageNumberAlignment, object FirstPage = null)
        {
            Alignment = PageNumberAlignment;
            OnFirstPage = !(FirstPage is false);
        }
    }

    public class Styles
    {
        readonly Document doc;

        internal Styles(Document doc) { this.doc = doc; }

        /// <summary>
        /// The index is cast to WdBuiltinStyle, so a style name given as a string throws
        /// InvalidCastException here, whereas Word also finds a style by its name.
        /// </summary>
        public Style this[object Index] => doc.GetStyle((WdBuiltinStyle)Index);
    }

    /// <summary>A style; what it leaves unset comes from the style it is based on (Normal).</summary>
    public class Style
    {
        internal Fmt F = new Fmt();
        internal readonly Style BaseStyle;
        internal readonly int Level;

        internal Style(Style baseStyle, int level)
        {
            BaseStyle = baseStyle;
            Level = level;
        }

        internal Fmt[] Chain => BaseStyle == null ? new[] { F } : new[] { F }.Concat(BaseStyle.Chain).ToArray();
        public Font Font => new Font(() => new[] { Chain });
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(() => new[] { Chain });
    }

    public class TablesOfContents : IEnumerable
    {
        readonly Document doc;

        internal TablesOfContents(Document doc) { this.doc = doc; }

        /// <summary>Puts a table of contents in place of the range, listing the headings of the given levels.</summary>
        public TableOfContents Add(Range Range, object UseHeadingStyles = null, object UpperHeadingLevel = null, object LowerHeadingLevel = null,
            object UseFields = null, object TableID = null, object RightAlignPageNumbers = null, object IncludePageNumbers = null,
            object AddedStyles = null, object UseHyperlinks = null, object HidePageNumbersInWeb = null, object UseOutlineLevels = null)
        {
            // Only the two heading levels are read and every other option is ignored, so the
            // entries carry no page numbers, whereas Word by default ends each entry with its page
            // number.
            var toc = new TableOfContents(doc, UpperHeadingLevel as int? ?? 1, LowerHeadingLevel as int? ?? 9);
            toc.Fill(Range);
            doc.Tocs.Add(toc);
            return toc;
        }

        public IEnumerator GetEnumerator() => doc.Tocs.GetEnumerator();
    }

    public class TableOfContents
    {
        readonly Document doc;
        readonly int upper, lower;

        internal TableOfContents(Document doc, int upper, int lower)
        {
            this.doc = doc;
            this.upper = upper;
            this.lower = lower;
        }

        internal void Fill(Range range)
        {
            Story s = doc.Main;
            var lines = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                Ch mark = s.Chars[i];
                int level = mark.EndsParagraph && mark.Toc == null ? mark.F.Style?.Level ?? 0 : 0;
                if (level >= upper && level <= lower && level > 0)
                    lines.Append(new string(' ', 2 * (level - upper))).Append(s.Text(s.ParagraphStart(i), i).Replace("\f", "")).Append('\r');
            }
            if (lines.Length == 0) lines.Append("Nie znaleziono elementów spisu treści.\r");
            range.Put(Story.Make(lines.ToString()), true);   // entries take no format from the text around them
            for (int i = range.start; i < range.end; i++) s.Chars[i].Toc = this;
        }

        /// <summary>Writes the list of headings again where the table of contents stands.</summary>
        public void Update()
        {
            Story s = doc.Main;
            int at = s.Chars.FindIndex(c => c.Toc == this);
            int end = s.Chars.FindLastIndex(c => c.Toc == this) + 1;
            Fill(new Range(s, at, end));
        }
    }

    /// <summary>The document's bookmarks; a document made here or read from plain text holds none.</summary>
    internal sealed class BookmarkList : Bookmarks
    {
        readonly List<Bookmark> list = new List<Bookmark>();

        public Bookmark this[object Index] =>
            Index is string name ? list.First(b => b.Name == name) : list[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator() => list.GetEnumerator();
        void Bookmarks._VtblGap1_9() { }
    }
}
