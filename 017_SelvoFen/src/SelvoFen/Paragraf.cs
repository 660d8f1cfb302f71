using Microsoft.Office.Interop.Word;

namespace SelvoFen;

public partial class Paragraf
{
    private WordDocument d;

    public Paragraf(WordDocument dokument) 
    {
        d = dokument;
    }

    /// Wstawia podział strony
    public void _PodzialStrony()
    {
        if (d.WordApp == null) return;

        // Does nothing when Word is not running, like the other members.
        d.Commands.podzialStrony(d.document);
    }


    /// Wstawia pustą linię
    /// lineNumbers = ilość pustych linii
    public void _Enter(int lineNumbers)
    {
        Document act = d.document;
        // The range covers the whole document, so each new paragraph goes after the existing
        // content.
        Range rng = act.Range();
        // A negative count leaves the loop body unrun, the same as zero.
        if (lineNumbers != 0)
        {
            for (int a = 0; a < lineNumbers; a++)
            {
                rng.InsertParagraphAfter();
            }
        }
        
    }

    /// Dopisuje podany tekst na końcu dokumentu
    /// tekst = tekst do dopisania
    /// podczas używania argumentów opcjonalnych konieczne jest jawne określenie nazwy argumentu
    public void _DopiszTekstDoParagrafu(string tekst, bool bold = false, bool underline = false, bool italics = false,
                                        Color fontColor = Color.None, Color backgroundColor = Color.None, float fontSize = 0, string fontName = "", bool superscript = false, bool subscript = false)
    {
        if (d.WordApp == null) return;
        object text;

        // zapisanie zawartości dokumentu w obiekcie range
        Document act = d.document;
        Range rng = act.Range();

        // Wstawia tekst na końcu dokumentu
        // The text joins the last paragraph, before the empty one that _WstawNowyParagraf leaves;
        // in an empty document it goes in at 0.
        text = System.Math.Max(0, rng.StoryLength - 2);
        // Start and end are the same position, so assigning Text inserts the text and the range
        // then spans exactly that text.
        rng = d.document.Range(ref text, ref text);

        rng.Text = tekst;
        // Formatting below acts partly on the selection and partly on the range, so the selection
        // must match the new text first.
        rng.Select();

        d.Commands.SetSelectionBold(bold, d.WordApp);
        d.Commands.SetSelectionItalics(italics, d.WordApp);
        d.Commands.SetSelectionUnderline(underline, d.WordApp);
        // Superscript and subscript are always set explicitly, so text inherited from a
        // neighbouring run does not keep them.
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
        // Color.None, 0 and an empty name mean the formatting inherited from the insertion point
        // is kept.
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


    /// Wstawia podany tekst w miejscu wskazanym przez zakładkę
    /// bookmark = nazwa zakładki wskazującej miejsce, w którym ma zostać wstawiony tekst
    /// tekst = tekst do dopisania
    /// podczas używania argumentów opcjonalnych konieczne jest jawne określenie nazwy argumentu
    public void _DopiszTekstDoParagrafu2(string bookmark, string tekst, bool bold = false, bool underline = false, bool italics = false,
                                        Color fontColor = Color.None, Color backgroundColor = Color.None, float fontSize = 0, string fontName = "", bool superscript = false, bool subscript = false)
    {
        if (d.WordApp == null) return;

        // An unknown bookmark gives null and the call then does nothing.
        Range rangetest = GiveRangeOfBookmark(bookmark);
        
        if (rangetest != null)
        {
            // Assigning Text replaces whatever the bookmark range held.
            rangetest.Text = tekst;
            rangetest.Select();

            d.Commands.SetSelectionBold(bold, d.WordApp);
            d.Commands.SetSelectionItalics(italics, d.WordApp);
            d.Commands.SetSelectionUnderline(underline, d.WordApp);
            if (superscript)
            {
                d.Commands.SetRngFontSuperscript(rangetest, true);
            }
            else
            {
                d.Commands.SetRngFontSuperscript(rangetest, false);
            }
            if (subscript)
            {
                d.Commands.SetRngFontSubscript(rangetest, true);
            }
            else
            {
                d.Commands.SetRngFontSubscript(rangetest, false);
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
}
