/*
 * Applies document-wide settings to the WordDocument given to the constructor: built-in styles,
 * paragraph spacing, headers and footers, page numbering, tables of contents and margins. Every
 * method reads and writes through that shared WordDocument, using its WordApp, document and style
 * fields. _UstawStyle fills the style fields that _UstawOdstepyNaglowkow changes, so it has to run
 * first. The styling, header, footer and page-number methods return at once when WordApp is null,
 * and the header, footer and page-number methods repeat their work for every section. Tables of
 * contents are stored under a caller-chosen id in WordDocument.SpisTresci so that one can be
 * updated on its own later.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using System;

namespace SelvoFen
{
    public class Ustawienia
    {
        /// <summary>
        /// The document every method works on; its style fields are assigned by _UstawStyle and
        /// read by _UstawOdstepyNaglowkow.
        /// </summary>
        WordDocument d;
        public Ustawienia(WordDocument document)
        {
            d = document;
        }

        /// <summary>
        /// Requires Word to have started, because WordApp is used without a null check.
        /// </summary>
        public void _PokazDokument() { d.WordApp.Visible = true; }

        /// <summary>
        /// Sets the document styles the other members use: Normal (font, size, colour), Heading 1-4
        /// (sizes, one colour), Caption (size, colour, bold, underline, italics) and Page Number
        /// (font, size, colour).
        /// </summary>
        public void _UstawStyle(string fontName, float fontSize, Color fontColor,
            float heading1Size, float heading2Size, float heading3Size, float heading4Size, Color headingColor,
            float captionSize, Color captionColor, bool captionBold, bool captionUnderline, bool captionItalics,
            string pageNumbersFontName, float pageNumbersSize, Color pageNumbersColor)
        {
            // When Word failed to start, returns before any style is read, so the style fields on
            // d stay null.
            if (d.WordApp == null) return;

            // Keeps references to the built-in styles on the WordDocument, so later calls such as
            // _UstawOdstepyNaglowkow change these same Style objects instead of looking them up
            // again.
            d.Normal = d.document.Styles[WdBuiltinStyle.wdStyleNormal];
            d.Heading1 = d.document.Styles[WdBuiltinStyle.wdStyleHeading1];
            d.Heading2 = d.document.Styles[WdBuiltinStyle.wdStyleHeading2];
            d.Heading3 = d.document.Styles[WdBuiltinStyle.wdStyleHeading3];
            d.Heading4 = d.document.Styles[WdBuiltinStyle.wdStyleHeading4];
            d.Caption = d.document.Styles[WdBuiltinStyle.wdStyleCaption];
            d.PageNumbers = d.document.Styles[WdBuiltinStyle.wdStylePageNumber];

            d.Normal.Font.Name = fontName;
            d.Normal.Font.Size = fontSize;
            d.Normal.Font.Color = d.Commands.GetColor(fontColor);

            d.Heading1.Font.Size = heading1Size;
            d.Heading2.Font.Size = heading2Size;
            d.Heading3.Font.Size = heading3Size;
            d.Heading4.Font.Size = heading4Size;
            // All four heading styles get the same colour, and GetColor is called once for each of
            // them.
            foreach (Style heading in new[] { d.Heading1, d.Heading2, d.Heading3, d.Heading4 })
                heading.Font.Color = d.Commands.GetColor(headingColor);

            d.Caption.Font.Size = captionSize;
            d.Caption.Font.Color = d.Commands.GetColor(captionColor);
            // Word's Font.Bold and Font.Italic take integers, so each flag becomes 1 or 0, while
            // Underline takes a WdUnderline value.
            d.Caption.Font.Bold = captionBold ? 1 : 0;
            d.Caption.Font.Underline = captionUnderline ? WdUnderline.wdUnderlineSingle : WdUnderline.wdUnderlineNone;
            d.Caption.Font.Italic = captionItalics ? 1 : 0;

            d.PageNumbers.Font.Name = pageNumbersFontName;
            d.PageNumbers.Font.Size = pageNumbersSize;
            d.PageNumbers.Font.Color = d.Commands.GetColor(pageNumbersColor);
        }

        /// <summary>
        /// For each of the fifteen values, 0 means leave the current setting, so this method cannot
        /// set any spacing to 0. For example, passing only H1_after: 6 changes just Heading 1's
        /// space after. It reads d.Normal and d.Heading1 to d.Heading4, which _UstawStyle assigns.
        /// The no-argument WordDocument constructor calls _UstawStyle, but the file-path
        /// constructors do not, so there it must be called before this method.
        /// </summary>
        public void _UstawOdstepyNaglowkow(
            float N_before = 0,
            float N_lineSpacing = 0,
            float N_after = 0,
            float H1_before = 0,
            float H1_lineSpacing = 0,
            float H1_after = 0,
            float H2_before = 0,
            float H2_lineSpacing = 0,
            float H2_after = 0,
            float H3_before = 0,
            float H3_lineSpacing = 0,
            float H3_after = 0,
            float H4_before = 0,
            float H4_lineSpacing = 0,
            float H4_after = 0)
        {
            if (N_before != 0) d.Normal.ParagraphFormat.SpaceBefore = N_before;
            if (N_lineSpacing != 0) d.Normal.ParagraphFormat.LineSpacing = N_lineSpacing;
            if (N_after != 0) d.Normal.ParagraphFormat.SpaceAfter = N_after;

            if (H1_before != 0) d.Heading1.ParagraphFormat.SpaceBefore = H1_before;
            if (H1_lineSpacing != 0) d.Heading1.ParagraphFormat.LineSpacing = H1_lineSpacing;
            if (H1_after != 0) d.Heading1.ParagraphFormat.SpaceAfter = H1_after;

            if (H2_before != 0) d.Heading2.ParagraphFormat.SpaceBefore = H2_before;
            if (H2_lineSpacing != 0) d.Heading2.ParagraphFormat.LineSpacing = H2_lineSpacing;
            if (H2_after != 0) d.Heading2.ParagraphFormat.SpaceAfter = H2_after;

            if (H3_before != 0) d.Heading3.ParagraphFormat.SpaceBefore = H3_before;
            if (H3_lineSpacing != 0) d.Heading3.ParagraphFormat.LineSpacing = H3_lineSpacing;
            if (H3_after != 0) d.Heading3.ParagraphFormat.SpaceAfter = H3_after;

            if (H4_before != 0) d.Heading4.ParagraphFormat.SpaceBefore = H4_before;
            if (H4_lineSpacing != 0) d.Heading4.ParagraphFormat.LineSpacing = H4_lineSpacing;
            if (H4_after != 0) d.Heading4.ParagraphFormat.SpaceAfter = H4_after;
        }

        /// <summary>
        /// Writes to the primary header of every section, so a document with three sections gets
        /// three headers set the same way. A headerDistance of -1 leaves each section's header
        /// distance as it is; any other value is applied to every section.
        /// </summary>
        public void _NaglowekGlowny(string text, float fontSize = 9, string fontName = "Calibri", HorizontalAligment aligment = HorizontalAligment.left, Color fontColor = Color.Black, float headerDistance = -1)
        {
            if (d.WordApp == null) return;

            foreach (Section section in d.document.Sections)
            {
                if (headerDistance != -1) 
                    section.PageSetup.HeaderDistance = headerDistance;

                Microsoft.Office.Interop.Word.Range headerRange = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                headerRange.Fields.Add(headerRange, WdFieldType.wdFieldPage);

                d.Commands.SetRngAligment(headerRange, aligment);
                d.Commands.SetRngTextColor(fontColor, headerRange);
                headerRange.Font.Size = fontSize; headerRange.Font.Name = fontName; headerRange.Text = text;
            }
        }

        /// <summary>
        /// Same steps as _NaglowekGlowny, but on each section's first-page header. Word shows that
        /// header only when the first page has its own header and footer, which UtworzNowyDokument
        /// turns on for new blank documents.
        /// </summary>
        public void _NaglowekNaPierwszejStronie(string text, float fontSize = 9, string fontName = "Calibri", HorizontalAligment aligment = HorizontalAligment.left, Color fontColor = Color.Black, float headerDistance = -1)
        {
            if (d.WordApp == null) return;

            foreach (Section section in d.document.Sections)
            {
                if (headerDistance != -1)
                    section.PageSetup.HeaderDistance = headerDistance;

                Microsoft.Office.Interop.Word.Range headerRange = section.Headers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range;
                headerRange.Fields.Add(headerRange, WdFieldType.wdFieldPage);

                d.Commands.SetRngAligment(headerRange, aligment);
                d.Commands.SetRngTextColor(fontColor, headerRange);
                headerRange.Font.Size = fontSize; headerRange.Font.Name = fontName; headerRange.Text = text;
            }
        }

        /// <summary>
        /// Footer counterpart of _NaglowekGlowny, applied to every section's primary footer; a
        /// footerDistance of -1 keeps the current distance.
        /// </summary>
        public void _StopkaGlowna(string text, float fontSize = 9, string fontName = "Calibri", HorizontalAligment aligment = HorizontalAligment.left, Color fontColor = Color.Black, float footerDistance = -1 )
        {
            if (d.WordApp == null) return;

            foreach (Section section in d.document.Sections)
            {
                if(footerDistance != -1)
                    section.PageSetup.FooterDistance = footerDistance;

                Microsoft.Office.Interop.Word.Range footerRange = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                HeaderFooter ft = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                footerRange.Fields.Add(footerRange, WdFieldType.wdFieldPage);

                d.Commands.SetRngAligment(footerRange, aligment);
                d.Commands.SetRngTextColor(fontColor, footerRange);
                footerRange.Font.Size = fontSize; footerRange.Font.Name = fontName; footerRange.Text = text;
            }
        }

        /// <summary>
        /// Works on each section's first-page footer, which Word shows only when first-page headers
        /// and footers differ from the rest.
        /// </summary>
        public void _StopkaNaPierwszejStronie(string text, float fontSize = 9, string fontName = "Calibri", HorizontalAligment aligment = HorizontalAligment.left, Color fontColor = Color.Black, float footerDistance = -1)
        {
            if (d.WordApp == null) return;

            foreach (Section section in d.document.Sections)
            {
                if (footerDistance != -1)
                    section.PageSetup.FooterDistance = footerDistance;

                Microsoft.Office.Interop.Word.Range footerRange = section.Footers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range;
                HeaderFooter ft = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                footerRange.Fields.Add(footerRange, WdFieldType.wdFieldPage);

                d.Commands.SetRngAligment(footerRange, aligment);
                d.Commands.SetRngTextColor(fontColor, footerRange);
                footerRange.Font.Size = fontSize; footerRange.Font.Name = fontName; footerRange.Text = text;
            }
        }

        /// <summary>
        /// For each section, writes startingNumber to the primary footer's
        /// PageNumbers.StartingNumber and then adds a page number in the chosen position.
        /// firstPageNumber is passed as the first-page flag of PageNumbers.Add, which decides
        /// whether the first page shows a number.
        /// </summary>
        public void _NumeracjaStron(bool firstPageNumber, HorizontalAligment aligment, int startingNumber = 1)
        {
            if (d.WordApp == null) return;

            foreach (Section section in d.document.Sections)
            {
                HeaderFooter footer = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                footer.PageNumbers.StartingNumber = startingNumber;

                switch (aligment)
                {
                    case HorizontalAligment.center:
                        footer.PageNumbers.Add(WdPageNumberAlignment.wdAlignPageNumberCenter, firstPageNumber);
                    break;

                    case HorizontalAligment.left:
                        footer.PageNumbers.Add(WdPageNumberAlignment.wdAlignPageNumberLeft, firstPageNumber);
                    break;

                    case HorizontalAligment.right:
                        footer.PageNumbers.Add(WdPageNumberAlignment.wdAlignPageNumberRight, firstPageNumber);
                    break;

                    // justify has no page-number alignment of its own here, so it is placed
                    // centred, the same as center.
                    case HorizontalAligment.justify:
                        footer.PageNumbers.Add(WdPageNumberAlignment.wdAlignPageNumberCenter, firstPageNumber);
                    break;

                    // Reached only by values cast from outside the four enum members, and then no
                    // page number is added.
                    default:
                    break;
                }
               

            }
        }

        /// <summary>
        /// Adds a paragraph, stores it in d.para and places the table of contents on its range. The
        /// new table is stored under tableOfContentsID. Ids are not checked for duplicates, and
        /// _AktualizujSpisTresci updates the first match.
        /// </summary>
        public void _WstawSpisTresci(
            int tableOfContentsID,
            int upperHeadingLevel = 1,
            int lowerHeadingLevel = 3)
        {
            // Passing Missing.Value lets Word use its own defaults for the TableID and AddedStyles
            // arguments.
            object missing = System.Reflection.Missing.Value;

            d.para = d.document.Paragraphs.Add();
            Microsoft.Office.Interop.Word.Range rng = d.para.Range;

            // The arguments build the table from heading styles upperHeadingLevel to
            // lowerHeadingLevel (Heading 1 to 3 by default), without fields or outline levels,
            // with right-aligned page numbers and hyperlinks, and with page numbers kept in web
            // view.
            Microsoft.Office.Interop.Word.TableOfContents toc = d.document.TablesOfContents.Add(
                rng,
                true,
                upperHeadingLevel,
                lowerHeadingLevel,
                false,
                missing,
                true,
                true,
                missing,
                true,
                false,
                false);

            d.SpisTresci.Add(new SpisTresciInfo()
            {
                Id = tableOfContentsID,
                tblOfContents = toc
            });
        }

        public void _AktualizujSpisTresci(int tableOfContentsID)
        {
            // With an unknown id, Find returns a default SpisTresciInfo whose tblOfContents is
            // null, so the Update call below throws NullReferenceException.
            var spisTresci = d.SpisTresci.Find(x => x.Id == tableOfContentsID);
            var tblOfContents = spisTresci.tblOfContents;
            tblOfContents.Update();
        }

        /// <summary>
        /// Updates every table of contents in the document, including any not added through
        /// _WstawSpisTresci, without reading d.SpisTresci.
        /// </summary>
        public void _AktualizujWszystkieSpisyTresci()
        {
            foreach(Microsoft.Office.Interop.Word.TableOfContents toc in d.document.TablesOfContents) {
                toc.Update();
            }
        }

        /// <summary>
        /// Margins are in points, as Word's PageSetup measures them. A value of 0 leaves that
        /// margin unchanged, so no margin can be set to 0 here. The method writes to
        /// WordApp.ActiveDocument rather than d.document, so it changes whichever document Word has
        /// active.
        /// </summary>
        public void _UstawMarginesyDokumentu(float bottomMargin = 0, float topMargin = 0, float leftMargin = 0, float rightMargin = 0)
        {
            if(bottomMargin != 0) d.WordApp.ActiveDocument.PageSetup.BottomMargin = bottomMargin;
            if(topMargin != 0) d.WordApp.ActiveDocument.PageSetup.TopMargin = topMargin;
            if(leftMargin != 0) d.WordApp.ActiveDocument.PageSetup.LeftMargin = leftMargin;
            if(rightMargin != 0) d.WordApp.ActiveDocument.PageSetup.RightMargin = rightMargin;
        }
    }
}
