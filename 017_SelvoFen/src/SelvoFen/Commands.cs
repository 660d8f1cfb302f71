/*
 * Turns the project's own formatting choices into Microsoft Word interop calls on a document being
 * built. Most helpers come in pairs. The Rng form works on a Range handed in and leaves the user's
 * selection alone. The Selection form writes through Application.Selection, so it acts on wherever
 * the caller last placed the selection. Color, HorizontalAligment, CellVerticalAligment, LineStyle
 * and LineWidth values are mapped by switch statements to Wd enumeration members, which are either
 * applied at once or returned by the Get methods for the caller to apply. The class has no fields,
 * so calls share no state and need no set order.
 */
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using Document = Microsoft.Office.Interop.Word.Document;
using Range = Microsoft.Office.Interop.Word.Range;
using Table = Microsoft.Office.Interop.Word.Table;
namespace SelvoFen
{
    /// <summary>
    /// Instances carry nothing between calls, because each method reads and writes only the Word
    /// objects passed to it. One instance can be shared, or a fresh one made for each use, with the
    /// same results. Methods that take an Application act on that application's current selection
    /// at the moment of the call, so the caller has to move the selection before calling them.
    /// </summary>
    internal class Commands
    {
        /// <summary>
        /// Adds a page break at the end of the given document. It asks Word for the range of the
        /// last entry in the document's Words collection and inserts the break there. The user's
        /// selection is not used or moved, so this can run while the cursor sits elsewhere in the
        /// document.
        /// </summary>
        public void podzialStrony(Document document)
        {
            // InsertBreak declares its break type as a ref object, the COM interop form of an
            // optional Variant argument. The enum value is therefore boxed into a local that can
            // be passed by reference.
            object d = WdBreakType.wdPageBreak;
            // Words.Last yields a Range over the final item of the document's word collection.
            // That item comes after all other words of the main text, which is why the break goes
            // to the document's end rather than to the cursor position.
            Range wordRange = document.Words.Last;
            // The method returns nothing and keeps no handle to the break. Content that should
            // start on the new page has to be added by the caller after this call, at the
            // document's end.
            wordRange.InsertBreak(ref d);
        }

        /// <summary>
        /// Appends lineNumbers empty paragraphs after rng, with one InsertParagraphAfter call per
        /// paragraph. Zero is stopped by the guard and a negative count by the loop condition, so
        /// neither adds anything. Word widens the range each time to take in the new paragraph
        /// mark. Each insertion therefore goes after the one before, and the caller's rng ends up
        /// covering its original text plus every added paragraph.
        /// </summary>
        public void Enter(int lineNumbers, Range rng)
        {
            if (lineNumbers != 0)
            {
                // x only counts the passes and is not read inside the body. What moves forward is
                // rng itself, which has grown after each insertion.
                for (int x = 0; x < lineNumbers; x++)
                {
                    // Example: rng covers one paragraph and lineNumbers is 3. The loop runs for x
                    // = 0, 1 and 2 and adds three paragraph marks. Because each call widens rng to
                    // include the new paragraph, rng spans four paragraphs after the loop. This
                    // matters when the caller formats rng afterwards, since the new empty
                    // paragraphs are formatted too.
                    rng.InsertParagraphAfter();
                }
            }
        }

        /// <summary>
        /// Turns bold on or off for whatever the Word application's current selection covers. The
        /// interop exposes Font.Bold as an int, so true is written as 1 and false as 0. The
        /// selection itself is neither moved nor collapsed.
        /// </summary>
        public void SetSelectionBold(bool bold, Application WordApp)
        {
            // A bool has only two values and each branch writes, so every call sets bold one way
            // or the other. A selection with mixed bold text comes out uniform. There is no way to
            // leave the existing state untouched through this method.
            if (bold)
            {
                WordApp.Selection.Font.Bold = 1;
            }
            else if (!bold)
            {
                WordApp.Selection.Font.Bold = 0;
            }
        }

        /// <summary>
        /// Same on/off rule as SetSelectionBold, but written straight to Range.Bold. That applies
        /// to every character in rng and leaves the application selection where it was, so text the
        /// user has not selected can be changed.
        /// </summary>
        public void SetRngBold(bool bold, Range rng)
        {
            if (bold)
            {
                rng.Bold = 1;
            }
            else if (!bold)
            {
                rng.Bold = 0;
            }
        }

        /// <summary>
        /// Sets italics on the current selection, writing 1 for true and 0 for false because
        /// Font.Italic is an int in the interop. The selection is read at the moment of the call,
        /// so it has to be positioned beforehand.
        /// </summary>
        public void SetSelectionItalics(bool italics, Application WordApp)
        {
            if (italics)
            {
                WordApp.Selection.Font.Italic = 1;
            }
            else if (!italics)
            {
                WordApp.Selection.Font.Italic = 0;
            }
        }

        /// <summary>
        /// Range counterpart of SetSelectionItalics. It writes 1 or 0 to Range.Italic for all of
        /// rng without reading or changing the selection. As with bold, text of mixed style ends up
        /// uniformly italic or uniformly upright.
        /// </summary>
        public void SetRngItalics(bool italics, Range rng)
        {
            if (italics)
            {
                rng.Italic = 1;
            }
            else if (!italics)
            {
                rng.Italic = 0;
            }
        }

        /// <summary>
        /// Underline is a WdUnderline style, not a flag. True always writes a single line, which
        /// replaces any other underline style the selection had. False writes wdUnderlineNone,
        /// which clears every underline style, not only single ones.
        /// </summary>
        public void SetSelectionUnderline(bool underline, Application WordApp)
        {
            if (underline)
            {
                WordApp.Selection.Font.Underline = WdUnderline.wdUnderlineSingle;
            }
            else if (!underline)
            {
                WordApp.Selection.Font.Underline = WdUnderline.wdUnderlineNone;
            }
        }

        /// <summary>
        /// Range form of the underline switch, and the same rule holds. Passing true over text with
        /// a double or dotted underline turns it into a single underline across all of rng.
        /// </summary>
        public void SetRngUnderline(bool underline, Range rng)
        {
            if (underline)
            {
                rng.Underline = WdUnderline.wdUnderlineSingle;
            }
            else if (!underline)
            {
                rng.Underline = WdUnderline.wdUnderlineNone;
            }
        }
        /// <summary>
        /// Sets the font color of every character in rng by mapping the project Color value to the
        /// WdColor member of the same name. The switch has no default branch. A value that matches
        /// none of the cases leaves the range's color as it was, unlike GetColor, which falls back
        /// to black.
        /// </summary>
        public void SetRngTextColor(Color textColor, Range rng)
        {
            switch (textColor)
            {
                // Each case pairs one Color value with its WdColor counterpart. The same list
                // appears in SetRngBackgroundColor, SetSelectionTextColor,
                // SetSelectionBackgroundColor and GetColor. A color added to the project's Color
                // values needs a case in all five switches. Otherwise the setters ignore it
                // without any error, and GetColor turns it into black.
                case Color.Aqua:
                    rng.Font.Color = WdColor.wdColorAqua;
                    break;
                case Color.Black:
                    rng.Font.Color = WdColor.wdColorBlack;
                    break;
                case Color.Blue:
                    rng.Font.Color = WdColor.wdColorBlue;
                    break;
                case Color.BlueGray:
                    rng.Font.Color = WdColor.wdColorBlueGray;
                    break;
                case Color.BrightGreen:
                    rng.Font.Color = WdColor.wdColorBrightGreen;
                    break;
                case Color.Brown:
                    rng.Font.Color = WdColor.wdColorBrown;
                    break;
                case Color.DarkBlue:
                    rng.Font.Color = WdColor.wdColorDarkBlue;
                    break;
                case Color.DarkGreen:
                    rng.Font.Color = WdColor.wdColorDarkGreen;
                    break;
                case Color.DarkRed:
                    rng.Font.Color = WdColor.wdColorDarkRed;
                    break;
                case Color.DarkTeal:
                    rng.Font.Color = WdColor.wdColorDarkTeal;
                    break;
                case Color.DarkYellow:
                    rng.Font.Color = WdColor.wdColorDarkYellow;
                    break;
                case Color.Gold:
                    rng.Font.Color = WdColor.wdColorGold;
                    break;
                // The gray shades are matched one name at a time. Case order carries no meaning in
                // a switch, so a shade can be added anywhere in this run without affecting the
                // others.
                case Color.Gray05:
                    rng.Font.Color = WdColor.wdColorGray05;
                    break;
                case Color.Gray10:
                    rng.Font.Color = WdColor.wdColorGray10;
                    break;
                case Color.Gray125:
                    rng.Font.Color = WdColor.wdColorGray125;
                    break;
                case Color.Gray15:
                    rng.Font.Color = WdColor.wdColorGray15;
                    break;
                case Color.Gray20:
                    rng.Font.Color = WdColor.wdColorGray20;
                    break;
                case Color.Gray25:
                    rng.Font.Color = WdColor.wdColorGray25;
                    break;
                case Color.Gray30:
                    rng.Font.Color = WdColor.wdColorGray30;
                    break;
                case Color.Gray35:
                    rng.Font.Color = WdColor.wdColorGray35;
                    break;
                case Color.Gray375:
                    rng.Font.Color = WdColor.wdColorGray375;
                    break;
                case Color.Gray40:
                    rng.Font.Color = WdColor.wdColorGray40;
                    break;
                case Color.Gray45:
                    rng.Font.Color = WdColor.wdColorGray45;
                    break;
                case Color.Gray50:
                    rng.Font.Color = WdColor.wdColorGray50;
                    break;
                case Color.Gray55:
                    rng.Font.Color = WdColor.wdColorGray55;
                    break;
                case Color.Gray60:
                    rng.Font.Color = WdColor.wdColorGray60;
                    break;
                case Color.Gray625:
                    rng.Font.Color = WdColor.wdColorGray625;
                    break;
                case Color.Gray65:
                    rng.Font.Color = WdColor.wdColorGray65;
                    break;
                case Color.Gray70:
                    rng.Font.Color = WdColor.wdColorGray70;
                    break;
                case Color.Gray75:
                    rng.Font.Color = WdColor.wdColorGray75;
                    break;
                case Color.Gray80:
                    rng.Font.Color = WdColor.wdColorGray80;
                    break;
                case Color.Gray85:
                    rng.Font.Color = WdColor.wdColorGray85;
                    break;
                case Color.Gray875:
                    rng.Font.Color = WdColor.wdColorGray875;
                    break;
                case Color.Gray90:
                    rng.Font.Color = WdColor.wdColorGray90;
                    break;
                case Color.Gray95:
                    rng.Font.Color = WdColor.wdColorGray95;
                    break;
                case Color.Green:
                    rng.Font.Color = WdColor.wdColorGreen;
                    break;
                case Color.Indigo:
                    rng.Font.Color = WdColor.wdColorIndigo;
                    break;
                case Color.Lavender:
                    rng.Font.Color = WdColor.wdColorLavender;
                    break;
                case Color.LigthBlue:
                    rng.Font.Color = WdColor.wdColorLightBlue;
                    break;
                case Color.LightGreen:
                    rng.Font.Color = WdColor.wdColorLightGreen;
                    break;
                case Color.LightOrange:
                    rng.Font.Color = WdColor.wdColorLightOrange;
                    break;
                case Color.LightTurquoise:
                    rng.Font.Color = WdColor.wdColorLightTurquoise;
                    break;
                case Color.LightYellow:
                    rng.Font.Color = WdColor.wdColorLightYellow;
                    break;
                case Color.Lime:
                    rng.Font.Color = WdColor.wdColorLime;
                    break;
                case Color.OliveGreen:
                    rng.Font.Color = WdColor.wdColorOliveGreen;
                    break;
                case Color.Orange:
                    rng.Font.Color = WdColor.wdColorOrange;
                    break;
                case Color.PaleBlue:
                    rng.Font.Color = WdColor.wdColorPaleBlue;
                    break;
                case Color.Pink:
                    rng.Font.Color = WdColor.wdColorPink;
                    break;
                case Color.Plum:
                    rng.Font.Color = WdColor.wdColorPlum;
                    break;
                case Color.Red:
                    rng.Font.Color = WdColor.wdColorRed;
                    break;
                case Color.Rose:
                    rng.Font.Color = WdColor.wdColorRose;
                    break;
                case Color.SeaGreen:
                    rng.Font.Color = WdColor.wdColorSeaGreen;
                    break;
                case Color.SkyBlue:
                    rng.Font.Color = WdColor.wdColorSkyBlue;
                    break;
                case Color.Tan:
                    rng.Font.Color = WdColor.wdColorTan;
                    break;
                case Color.Teal:
                    rng.Font.Color = WdColor.wdColorTeal;
                    break;
                case Color.Turquoise:
                    rng.Font.Color = WdColor.wdColorTurquoise;
                    break;
                case Color.Violet:
                    rng.Font.Color = WdColor.wdColorViolet;
                    break;
                case Color.White:
                    rng.Font.Color = WdColor.wdColorWhite;
                    break;
                case Color.Yellow:
                    rng.Font.Color = WdColor.wdColorYellow;
                    break;
            }
        }

        /// <summary>
        /// Gives the text of rng a background by setting Font.Shading.BackgroundPatternColor. This
        /// is shading on the characters themselves, not on the paragraph or a table cell, so it
        /// covers only the span the text occupies. As with the text color helpers, a Color value
        /// that matches no case leaves the existing shading unchanged.
        /// </summary>
        public void SetRngBackgroundColor(Color backgroundColor, Range rng)
        {
            switch (backgroundColor)
            {
                // Uses the same mapping as the font color helpers: every case writes the WdColor
                // member named after the Color value. Only the target property differs.
                case Color.Aqua:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorAqua;
                    break;
                case Color.Black:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlack;
                    break;
                case Color.Blue:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlue;
                    break;
                case Color.BlueGray:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlueGray;
                    break;
                case Color.BrightGreen:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorBrightGreen;
                    break;
                case Color.Brown:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorBrown;
                    break;
                case Color.DarkBlue:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkBlue;
                    break;
                case Color.DarkGreen:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkGreen;
                    break;
                case Color.DarkRed:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkRed;
                    break;
                case Color.DarkTeal:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkTeal;
                    break;
                case Color.DarkYellow:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkYellow;
                    break;
                case Color.Gold:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGold;
                    break;
                case Color.Gray05:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray05;
                    break;
                case Color.Gray10:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray10;
                    break;
                case Color.Gray125:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray125;
                    break;
                case Color.Gray15:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray15;
                    break;
                case Color.Gray20:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray20;
                    break;
                case Color.Gray25:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray25;
                    break;
                case Color.Gray30:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray30;
                    break;
                case Color.Gray35:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray35;
                    break;
                case Color.Gray375:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray375;
                    break;
                case Color.Gray40:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray40;
                    break;
                case Color.Gray45:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray45;
                    break;
                case Color.Gray50:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray50;
                    break;
                case Color.Gray55:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray55;
                    break;
                case Color.Gray60:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray60;
                    break;
                case Color.Gray625:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray625;
                    break;
                case Color.Gray65:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray65;
                    break;
                case Color.Gray70:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray70;
                    break;
                case Color.Gray75:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray75;
                    break;
                case Color.Gray80:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray80;
                    break;
                case Color.Gray85:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray85;
                    break;
                case Color.Gray875:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray875;
                    break;
                case Color.Gray90:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray90;
                    break;
                case Color.Gray95:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray95;
                    break;
                case Color.Green:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorGreen;
                    break;
                case Color.Indigo:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorIndigo;
                    break;
                case Color.Lavender:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLavender;
                    break;
                case Color.LigthBlue:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightBlue;
                    break;
                case Color.LightGreen:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightGreen;
                    break;
                case Color.LightOrange:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightOrange;
                    break;
                case Color.LightTurquoise:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightTurquoise;
                    break;
                case Color.LightYellow:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightYellow;
                    break;
                case Color.Lime:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorLime;
                    break;
                case Color.OliveGreen:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorOliveGreen;
                    break;
                case Color.Orange:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorOrange;
                    break;
                case Color.PaleBlue:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorPaleBlue;
                    break;
                case Color.Pink:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorPink;
                    break;
                case Color.Plum:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorPlum;
                    break;
                case Color.Red:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorRed;
                    break;
                case Color.Rose:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorRose;
                    break;
                case Color.SeaGreen:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorSeaGreen;
                    break;
                case Color.SkyBlue:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorSkyBlue;
                    break;
                case Color.Tan:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorTan;
                    break;
                case Color.Teal:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorTeal;
                    break;
                case Color.Turquoise:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorTurquoise;
                    break;
                case Color.Violet:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorViolet;
                    break;
                case Color.White:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
                    break;
                case Color.Yellow:
                    rng.Font.Shading.BackgroundPatternColor = WdColor.wdColorYellow;
                    break;
            }
        }

        /// <summary>
        /// Selection form of SetRngTextColor. It uses the same mapping but writes to
        /// Selection.Font.Color, so the result depends on where the caller put the selection
        /// beforehand. A Color value outside the listed cases changes nothing.
        /// </summary>
        public void SetSelectionTextColor(Color textColor, Application WordApp)
        {
            switch (textColor)
            {
                case Color.Aqua:
                    WordApp.Selection.Font.Color = WdColor.wdColorAqua;
                    break;
                case Color.Black:
                    WordApp.Selection.Font.Color = WdColor.wdColorBlack;
                    break;
                case Color.Blue:
                    WordApp.Selection.Font.Color = WdColor.wdColorBlue;
                    break;
                case Color.BlueGray:
                    WordApp.Selection.Font.Color = WdColor.wdColorBlueGray;
                    break;
                case Color.BrightGreen:
                    WordApp.Selection.Font.Color = WdColor.wdColorBrightGreen;
                    break;
                case Color.Brown:
                    WordApp.Selection.Font.Color = WdColor.wdColorBrown;
                    break;
                case Color.DarkBlue:
                    WordApp.Selection.Font.Color = WdColor.wdColorDarkBlue;
                    break;
                case Color.DarkGreen:
                    WordApp.Selection.Font.Color = WdColor.wdColorDarkGreen;
                    break;
                case Color.DarkRed:
                    WordApp.Selection.Font.Color = WdColor.wdColorDarkRed;
                    break;
                case Color.DarkTeal:
                    WordApp.Selection.Font.Color = WdColor.wdColorDarkTeal;
                    break;
                case Color.DarkYellow:
                    WordApp.Selection.Font.Color = WdColor.wdColorDarkYellow;
                    break;
                case Color.Gold:
                    WordApp.Selection.Font.Color = WdColor.wdColorGold;
                    break;
                case Color.Gray05:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray05;
                    break;
                case Color.Gray10:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray10;
                    break;
                case Color.Gray125:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray125;
                    break;
                case Color.Gray15:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray15;
                    break;
                case Color.Gray20:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray20;
                    break;
                case Color.Gray25:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray25;
                    break;
                case Color.Gray30:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray30;
                    break;
                case Color.Gray35:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray35;
                    break;
                case Color.Gray375:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray375;
                    break;
                case Color.Gray40:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray40;
                    break;
                case Color.Gray45:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray45;
                    break;
                case Color.Gray50:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray50;
                    break;
                case Color.Gray55:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray55;
                    break;
                case Color.Gray60:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray60;
                    break;
                case Color.Gray625:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray625;
                    break;
                case Color.Gray65:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray65;
                    break;
                case Color.Gray70:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray70;
                    break;
                case Color.Gray75:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray75;
                    break;
                case Color.Gray80:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray80;
                    break;
                case Color.Gray85:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray85;
                    break;
                case Color.Gray875:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray875;
                    break;
                case Color.Gray90:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray90;
                    break;
                case Color.Gray95:
                    WordApp.Selection.Font.Color = WdColor.wdColorGray95;
                    break;
                case Color.Green:
                    WordApp.Selection.Font.Color = WdColor.wdColorGreen;
                    break;
                case Color.Indigo:
                    WordApp.Selection.Font.Color = WdColor.wdColorIndigo;
                    break;
                case Color.Lavender:
                    WordApp.Selection.Font.Color = WdColor.wdColorLavender;
                    break;
                case Color.LigthBlue:
                    WordApp.Selection.Font.Color = WdColor.wdColorLightBlue;
                    break;
                case Color.LightGreen:
                    WordApp.Selection.Font.Color = WdColor.wdColorLightGreen;
                    break;
                case Color.LightOrange:
                    WordApp.Selection.Font.Color = WdColor.wdColorLightOrange;
                    break;
                case Color.LightTurquoise:
                    WordApp.Selection.Font.Color = WdColor.wdColorLightTurquoise;
                    break;
                case Color.LightYellow:
                    WordApp.Selection.Font.Color = WdColor.wdColorLightYellow;
                    break;
                case Color.Lime:
                    WordApp.Selection.Font.Color = WdColor.wdColorLime;
                    break;
                case Color.OliveGreen:
                    WordApp.Selection.Font.Color = WdColor.wdColorOliveGreen;
                    break;
                case Color.Orange:
                    WordApp.Selection.Font.Color = WdColor.wdColorOrange;
                    break;
                case Color.PaleBlue:
                    WordApp.Selection.Font.Color = WdColor.wdColorPaleBlue;
                    break;
                case Color.Pink:
                    WordApp.Selection.Font.Color = WdColor.wdColorPink;
                    break;
                case Color.Plum:
                    WordApp.Selection.Font.Color = WdColor.wdColorPlum;
                    break;
                case Color.Red:
                    WordApp.Selection.Font.Color = WdColor.wdColorRed;
                    break;
                case Color.Rose:
                    WordApp.Selection.Font.Color = WdColor.wdColorRose;
                    break;
                case Color.SeaGreen:
                    WordApp.Selection.Font.Color = WdColor.wdColorSeaGreen;
                    break;
                case Color.SkyBlue:
                    WordApp.Selection.Font.Color = WdColor.wdColorSkyBlue;
                    break;
                case Color.Tan:
                    WordApp.Selection.Font.Color = WdColor.wdColorTan;
                    break;
                case Color.Teal:
                    WordApp.Selection.Font.Color = WdColor.wdColorTeal;
                    break;
                case Color.Turquoise:
                    WordApp.Selection.Font.Color = WdColor.wdColorTurquoise;
                    break;
                case Color.Violet:
                    WordApp.Selection.Font.Color = WdColor.wdColorViolet;
                    break;
                case Color.White:
                    WordApp.Selection.Font.Color = WdColor.wdColorWhite;
                    break;
                case Color.Yellow:
                    WordApp.Selection.Font.Color = WdColor.wdColorYellow;
                    break;
            }
        }

        /// <summary>
        /// Applies character shading to the current selection with the same Color mapping as
        /// SetRngBackgroundColor. Nothing is written when the value matches no case, so any earlier
        /// shading on the selected text stays.
        /// </summary>
        public void SetSelectionBackgroundColor(Color backgroundColor, Application WordApp)
        {
            switch (backgroundColor)
            {
                case Color.Aqua:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorAqua;
                    break;
                case Color.Black:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlack;
                    break;
                case Color.Blue:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlue;
                    break;
                case Color.BlueGray:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorBlueGray;
                    break;
                case Color.BrightGreen:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorBrightGreen;
                    break;
                case Color.Brown:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorBrown;
                    break;
                case Color.DarkBlue:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkBlue;
                    break;
                case Color.DarkGreen:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkGreen;
                    break;
                case Color.DarkRed:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkRed;
                    break;
                case Color.DarkTeal:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkTeal;
                    break;
                case Color.DarkYellow:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorDarkYellow;
                    break;
                case Color.Gold:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGold;
                    break;
                case Color.Gray05:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray05;
                    break;
                case Color.Gray10:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray10;
                    break;
                case Color.Gray125:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray125;
                    break;
                case Color.Gray15:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray15;
                    break;
                case Color.Gray20:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray20;
                    break;
                case Color.Gray25:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray25;
                    break;
                case Color.Gray30:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray30;
                    break;
                case Color.Gray35:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray35;
                    break;
                case Color.Gray375:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray375;
                    break;
                case Color.Gray40:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray40;
                    break;
                case Color.Gray45:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray45;
                    break;
                case Color.Gray50:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray50;
                    break;
                case Color.Gray55:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray55;
                    break;
                case Color.Gray60:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray60;
                    break;
                case Color.Gray625:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray625;
                    break;
                case Color.Gray65:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray65;
                    break;
                case Color.Gray70:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray70;
                    break;
                case Color.Gray75:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray75;
                    break;
                case Color.Gray80:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray80;
                    break;
                case Color.Gray85:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray85;
                    break;
                case Color.Gray875:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray875;
                    break;
                case Color.Gray90:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray90;
                    break;
                case Color.Gray95:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGray95;
                    break;
                case Color.Green:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorGreen;
                    break;
                case Color.Indigo:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorIndigo;
                    break;
                case Color.Lavender:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLavender;
                    break;
                case Color.LigthBlue:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightBlue;
                    break;
                case Color.LightGreen:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightGreen;
                    break;
                case Color.LightOrange:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightOrange;
                    break;
                case Color.LightTurquoise:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightTurquoise;
                    break;
                case Color.LightYellow:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLightYellow;
                    break;
                case Color.Lime:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorLime;
                    break;
                case Color.OliveGreen:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorOliveGreen;
                    break;
                case Color.Orange:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorOrange;
                    break;
                case Color.PaleBlue:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorPaleBlue;
                    break;
                case Color.Pink:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorPink;
                    break;
                case Color.Plum:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorPlum;
                    break;
                case Color.Red:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorRed;
                    break;
                case Color.Rose:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorRose;
                    break;
                case Color.SeaGreen:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorSeaGreen;
                    break;
                case Color.SkyBlue:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorSkyBlue;
                    break;
                case Color.Tan:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorTan;
                    break;
                case Color.Teal:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorTeal;
                    break;
                case Color.Turquoise:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorTurquoise;
                    break;
                case Color.Violet:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorViolet;
                    break;
                case Color.White:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorWhite;
                    break;
                case Color.Yellow:
                    WordApp.Selection.Font.Shading.BackgroundPatternColor = WdColor.wdColorYellow;
                    break;
            }
        }

        /// <summary>
        /// Returns the WdColor for a Color value instead of applying it, for callers that assign a
        /// color to a property none of the setters here write. Unlike the four setters, it always
        /// yields a value, because the default branch sends anything unlisted to black.
        /// </summary>
        public WdColor GetColor(Color textColor)
        {
            switch (textColor)
            {
                // These are the same pairs as in the setters, but each case returns at once, so no
                // break statements are needed and only one branch runs.
                case Color.Aqua:
                    return WdColor.wdColorAqua;
                case Color.Black:
                    return WdColor.wdColorBlack;
                case Color.Blue:
                    return WdColor.wdColorBlue;
                case Color.BlueGray:
                    return WdColor.wdColorBlueGray;
                case Color.BrightGreen:
                    return WdColor.wdColorBrightGreen;
                case Color.Brown:
                    return WdColor.wdColorBrown;
                case Color.DarkBlue:
                    return WdColor.wdColorDarkBlue;
                case Color.DarkGreen:
                    return WdColor.wdColorDarkGreen;
                case Color.DarkRed:
                    return WdColor.wdColorDarkRed;
                case Color.DarkTeal:
                    return WdColor.wdColorDarkTeal;
                case Color.DarkYellow:
                    return WdColor.wdColorDarkYellow;
                case Color.Gold:
                    return WdColor.wdColorGold;
                case Color.Gray05:
                    return WdColor.wdColorGray05;
                case Color.Gray10:
                    return WdColor.wdColorGray10;
                case Color.Gray125:
                    return WdColor.wdColorGray125;
                case Color.Gray15:
                    return WdColor.wdColorGray15;
                case Color.Gray20:
                    return WdColor.wdColorGray20;
                case Color.Gray25:
                    return WdColor.wdColorGray25;
                case Color.Gray30:
                    return WdColor.wdColorGray30;
                case Color.Gray35:
                    return WdColor.wdColorGray35;
                case Color.Gray375:
                    return WdColor.wdColorGray375;
                case Color.Gray40:
                    return WdColor.wdColorGray40;
                case Color.Gray45:
                    return WdColor.wdColorGray45;
                case Color.Gray50:
                    return WdColor.wdColorGray50;
                case Color.Gray55:
                    return WdColor.wdColorGray55;
                case Color.Gray60:
                    return WdColor.wdColorGray60;
                case Color.Gray625:
                    return WdColor.wdColorGray625;
                case Color.Gray65:
                    return WdColor.wdColorGray65;
                case Color.Gray70:
                    return WdColor.wdColorGray70;
                case Color.Gray75:
                    return WdColor.wdColorGray75;
                case Color.Gray80:
                    return WdColor.wdColorGray80;
                case Color.Gray85:
                    return WdColor.wdColorGray85;
                case Color.Gray875:
                    return WdColor.wdColorGray875;
                case Color.Gray90:
                    return WdColor.wdColorGray90;
                case Color.Gray95:
                    return WdColor.wdColorGray95;
                case Color.Green:
                    return WdColor.wdColorGreen;
                case Color.Indigo:
                    return WdColor.wdColorIndigo;
                case Color.Lavender:
                    return WdColor.wdColorLavender;
                case Color.LigthBlue:
                    return WdColor.wdColorLightBlue;
                case Color.LightGreen:
                    return WdColor.wdColorLightGreen;
                case Color.LightOrange:
                    return WdColor.wdColorLightOrange;
                case Color.LightTurquoise:
                    return WdColor.wdColorLightTurquoise;
                case Color.LightYellow:
                    return WdColor.wdColorLightYellow;
                case Color.Lime:
                    return WdColor.wdColorLime;
                case Color.OliveGreen:
                    return WdColor.wdColorOliveGreen;
                case Color.Orange:
                    return WdColor.wdColorOrange;
                case Color.PaleBlue:
                    return WdColor.wdColorPaleBlue;
                case Color.Pink:
                    return WdColor.wdColorPink;
                case Color.Plum:
                    return WdColor.wdColorPlum;
                case Color.Red:
                    return WdColor.wdColorRed;
                case Color.Rose:
                    return WdColor.wdColorRose;
                case Color.SeaGreen:
                    return WdColor.wdColorSeaGreen;
                case Color.SkyBlue:
                    return WdColor.wdColorSkyBlue;
                case Color.Tan:
                    return WdColor.wdColorTan;
                case Color.Teal:
                    return WdColor.wdColorTeal;
                case Color.Turquoise:
                    return WdColor.wdColorTurquoise;
                case Color.Violet:
                    return WdColor.wdColorViolet;
                case Color.White:
                    return WdColor.wdColorWhite;
                case Color.Yellow:
                    return WdColor.wdColorYellow;
                // Fallback for values the cases do not name. For example, a Color value added
                // later without a matching case here comes back as wdColorBlack instead of raising
                // an error. A caller cannot tell this apart from a request for Black.
                default:
                    return WdColor.wdColorBlack;
            }
        }

        /// <summary>
        /// Sets the alignment of one Paragraph through its Format property. Only the four listed
        /// alignments are handled. Any other HorizontalAligment value leaves the paragraph's
        /// alignment untouched.
        /// </summary>
        public void SetParagraphAligment(Paragraph paragraph, HorizontalAligment aligment)
        {
            switch (aligment)
            {
                // Each HorizontalAligment value maps to the wdAlignParagraph member of the same
                // meaning. The same four cases recur in SetRngAligment and SetSelectionAligment,
                // so a new alignment needs adding in all three switches.
                case HorizontalAligment.center:
                    paragraph.Format.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    break;
                case HorizontalAligment.justify:
                    paragraph.Format.Alignment = WdParagraphAlignment.wdAlignParagraphJustify;
                    break;
                case HorizontalAligment.left:
                    paragraph.Format.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                    break;
                case HorizontalAligment.right:
                    paragraph.Format.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
                    break;
            }
        }

        /// <summary>
        /// Sets alignment through rng.ParagraphFormat. Paragraph formatting belongs to whole
        /// paragraphs, so every paragraph that rng touches, even by one character, takes the new
        /// alignment. An unlisted value writes nothing.
        /// </summary>
        public void SetRngAligment(Range rng, HorizontalAligment aligment)
        {
            switch (aligment)
            {
                case HorizontalAligment.center:
                    rng.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    break;
                case HorizontalAligment.justify:
                    rng.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphJustify;
                    break;
                case HorizontalAligment.left:
                    rng.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                    break;
                case HorizontalAligment.right:
                    rng.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
                    break;
            }
        }

        /// <summary>
        /// Selection form of SetRngAligment: every paragraph the current selection reaches is
        /// aligned. The caller positions the selection first. With a collapsed selection, only the
        /// paragraph holding the insertion point changes.
        /// </summary>
        public void SetSelectionAligment(Application WordApp, HorizontalAligment aligment)
        {
            switch (aligment)
            {
                case HorizontalAligment.center:
                    WordApp.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    break;
                case HorizontalAligment.justify:
                    WordApp.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphJustify;
                    break;
                case HorizontalAligment.left:
                    WordApp.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                    break;
                case HorizontalAligment.right:
                    WordApp.Selection.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphRight;
                    break;
            }
        }

        /// <summary>
        /// Sets where text sits vertically inside table cells. It works on Selection.Cells, so the
        /// selection must lie in a table when this is called, and all cells the selection covers
        /// are changed. Values other than top, center and bottom leave the cells as they were.
        /// </summary>
        public void SetCellVerticalAligment(Application WordApp, CellVerticalAligment aligment)
        {
            switch (aligment)
            {
                // Each CellVerticalAligment value maps to the WdCellVerticalAlignment member with
                // the matching position.
                case CellVerticalAligment.top:
                    WordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                    break;
                case CellVerticalAligment.center:
                    WordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                    break;
                case CellVerticalAligment.bottom:
                    WordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalBottom;
                    break;
            }
        }

        /// <summary>
        /// Writes the font name onto all of rng. The string is passed to Word unchanged, and
        /// nothing here checks that it is non-empty or names an installed font.
        /// </summary>
        public void SetRngFontName(string fontName, Range rng)
        {
            rng.Font.Name = fontName;
        }

        /// <summary>
        /// Same as SetRngFontName, but applied to whatever the application's current selection
        /// covers.
        /// </summary>
        public void SetSelectionFontName(string fontName, Application WordApp)
        {
            WordApp.Selection.Font.Name = fontName;
        }

        /// <summary>
        /// Sets the font size in points for all of rng. The parameter is a float, so fractional
        /// sizes reach Word as given.
        /// </summary>
        public void SetRngFontSize(float fontSize, Range rng)
        {
            rng.Font.Size = fontSize;
        }

        /// <summary>
        /// Selection form of SetRngFontSize, with the same float point size written to
        /// Selection.Font.Size.
        /// </summary>
        public void SetSelectionFontSize(float fontSize, Application WordApp)
        {
            WordApp.Selection.Font.Size = fontSize;
        }

        /// <summary>
        /// Turns superscript on or off for rng, writing 1 or 0 since Font.Superscript is an int in
        /// the interop. Word keeps superscript and subscript exclusive, so turning superscript on
        /// removes any subscript from the same text.
        /// </summary>
        public void SetRngFontSuperscript(Range rng, bool czyUstawic)
        {
            if (czyUstawic)
                rng.Font.Superscript = 1;
            else
                rng.Font.Superscript = 0;
        }

        /// <summary>
        /// Subscript counterpart of SetRngFontSuperscript. Turning it on clears superscript on the
        /// same text. As with the other on/off helpers, both branches write, so the whole range
        /// ends up uniform.
        /// </summary>
        public void SetRngFontSubscript(Range rng, bool czyUstawic)
        {
            if (czyUstawic)
                rng.Font.Subscript = 1;
            else
                rng.Font.Subscript = 0;
        }

        /// <summary>
        /// Translates a LineStyle value into the WdLineStyle member the caller then assigns. The
        /// values none, single, dot, dashDot and dashDotDot map by name. This method returns a
        /// value and does not apply it.
        /// </summary>
        public WdLineStyle GetLineStyle(LineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case LineStyle.none:
                    return WdLineStyle.wdLineStyleNone;
                case LineStyle.single:
                    return WdLineStyle.wdLineStyleSingle;
                case LineStyle.dot:
                    return WdLineStyle.wdLineStyleDot;
                case LineStyle.dashDot:
                    return WdLineStyle.wdLineStyleDashDot;
                case LineStyle.dashDotDot:
                    return WdLineStyle.wdLineStyleDashDotDot;
            }
            // Reached only when no case matched. Any LineStyle value outside the five handled ones
            // comes back as a single line rather than no line.
            return WdLineStyle.wdLineStyleSingle;
        }

        /// <summary>
        /// Translates a LineWidth value into WdLineWidth by matching the digits in the two names.
        /// For example, width_150pkt becomes wdLineWidth150pt and width_025pkt becomes
        /// wdLineWidth025pt.
        /// </summary>
        public WdLineWidth GetLineWidth(LineWidth lineWidth)
        {
            switch (lineWidth)
            {
                case LineWidth.width_025pkt:
                    return WdLineWidth.wdLineWidth025pt;
                case LineWidth.width_050pkt:
                    return WdLineWidth.wdLineWidth050pt;
                case LineWidth.width_075pkt:
                    return WdLineWidth.wdLineWidth075pt;
                case LineWidth.width_100pkt:
                    return WdLineWidth.wdLineWidth100pt;
                case LineWidth.width_150pkt:
                    return WdLineWidth.wdLineWidth150pt;
                case LineWidth.width_225pkt:
                    return WdLineWidth.wdLineWidth225pt;
                case LineWidth.width_300pkt:
                    return WdLineWidth.wdLineWidth300pt;
                case LineWidth.width_450pkt:
                    return WdLineWidth.wdLineWidth450pt;
                case LineWidth.width_600pkt:
                    return WdLineWidth.wdLineWidth600pt;
            }
            // Fallback when no width case matched. The result is wdLineWidth050pt, so an unhandled
            // value gives that width instead of an error.
            return WdLineWidth.wdLineWidth050pt;
        }

        /// <summary>
        /// Returns one Range running from the start of the first given cell to the end of the
        /// second, inside a table chosen by its id in the WordDocument wrapper. Row and column
        /// numbers go straight to Word's Table.Cell, which counts from 1. A Range is a span in
        /// document order, and table cells follow one another row by row. So for cell1 (1,2) and
        /// cell2 (2,1), the range covers cell (1,2), the rest of row 1 and then cell (2,1), not a
        /// rectangle.
        /// </summary>
        public Range FindTableAndCellsRange(WordDocument d, int tableID, int cell1_RowNumber, int cell1_ColumnNumber, int cell2_RowNumber, int cell2_ColumnNumber)
        {
            // Looks up the entry whose Id equals tableID. The caller must pass an id present in
            // d.Tables, because the next line reads Tbl from whatever this lookup returns.
            TableInfo tableInfo = d.Tables.Find(x => x.Id == tableID);
            Table table = tableInfo.Tbl;
            // Both cells are fetched before the range is built. Word raises an error here if a row
            // or column lies outside the table, so the numbers must be valid for the table's
            // current size.
            Cell cell1 = table.Cell(cell1_RowNumber, cell1_ColumnNumber);
            Cell cell2 = table.Cell(cell2_RowNumber, cell2_ColumnNumber);
            // The range is made from the document object, not from either cell, so its bounds are
            // character positions in the document. cell1.Range.Start opens it, and
            // cell2.Range.End, which includes that cell's end-of-cell mark, closes it.
            return d.document.Range(cell1.Range.Start, cell2.Range.End);
        }
    }
}
