using Microsoft.Office.Interop.Word;

namespace SelvoFen;

public partial class Paragraf
{
    /// Wstawia nowy paragraf z podanym tekstem na końcu dokumentu
    /// tekst = tekst paragrafu
    /// headingType = poziom nagłówka (none = styl Normal)
    /// listType = lista punktowana (dots) albo brak listy
    /// spaceAfter, spaceBefore = odstępy za i przed paragrafem (punkty), -1 pozostawia bez zmian
    /// podczas używania argumentów opcjonalnych konieczne jest jawne określenie nazwy argumentu
    public void _WstawNowyParagraf(string tekst, HeadingType headingType = HeadingType.none, ListType listType = ListType.none,
                                   HorizontalAligment aligment = HorizontalAligment.left, bool bold = false, bool underline = false, bool italics = false,
                                   Color fontColor = Color.None, Color backgroundColor = Color.None, float fontSize = 0, string fontName = "",
                                   float spaceAfter = -1, float spaceBefore = -1, bool superscript = false, bool subscript = false)
    {
        if (d.WordApp == null) return;
        object text;

        // Tekst trafia przed ostatni znak akapitu, który zostaje pustym akapitem na końcu dokumentu,
        // tak jak oczekuje _DopiszTekstDoParagrafu
        Range rng = d.document.Range();
        text = rng.StoryLength - 1;
        rng = d.document.Range(ref text, ref text);
        rng.Text = tekst;
        rng.InsertParagraphAfter();

        // Word's built-in styles serve a document opened from a file or a template, for which _UstawStyle set none
        switch (headingType)
        {
            case HeadingType.I: rng.Style = d.Heading1 ?? d.document.Styles[WdBuiltinStyle.wdStyleHeading1]; break;
            case HeadingType.II: rng.Style = d.Heading2 ?? d.document.Styles[WdBuiltinStyle.wdStyleHeading2]; break;
            case HeadingType.III: rng.Style = d.Heading3 ?? d.document.Styles[WdBuiltinStyle.wdStyleHeading3]; break;
            case HeadingType.IV: rng.Style = d.Heading4 ?? d.document.Styles[WdBuiltinStyle.wdStyleHeading4]; break;
            default: rng.Style = d.Normal ?? d.document.Styles[WdBuiltinStyle.wdStyleNormal]; break;
        }
        if (listType == ListType.dots)
        {
            d.myGallery = d.WordApp.ListGalleries[WdListGalleryType.wdBulletGallery];
            d.myList = d.myGallery.ListTemplates[1];
            rng.ListFormat.ApplyListTemplate(d.myList);
        }
        d.Commands.SetRngAligment(rng, aligment);
        if (spaceAfter != -1) rng.ParagraphFormat.SpaceAfter = spaceAfter;
        if (spaceBefore != -1) rng.ParagraphFormat.SpaceBefore = spaceBefore;

        rng.Select();
        d.Commands.SetSelectionBold(bold, d.WordApp);
        d.Commands.SetSelectionItalics(italics, d.WordApp);
        d.Commands.SetSelectionUnderline(underline, d.WordApp);
        d.Commands.SetRngFontSuperscript(rng, superscript);
        d.Commands.SetRngFontSubscript(rng, subscript);
        if (fontColor != Color.None) d.Commands.SetSelectionTextColor(fontColor, d.WordApp);
        if (backgroundColor != Color.None) d.Commands.SetSelectionBackgroundColor(backgroundColor, d.WordApp);
        if (fontSize != 0) d.Commands.SetSelectionFontSize(fontSize, d.WordApp);
        if (fontName != "") d.Commands.SetSelectionFontName(fontName, d.WordApp);
    }

    /// Zwraca zakres zakładki o podanej nazwie albo null, gdy dokument jej nie ma
    internal Range GiveRangeOfBookmark(string bookmark)
    {
        foreach (Bookmark b in d.document.Bookmarks)
        {
            if (b.Name == bookmark) return b.Range;
        }
        return null;
    }
}
