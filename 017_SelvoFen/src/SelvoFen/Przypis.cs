using Microsoft.Office.Interop.Word;

namespace SelvoFen;

public class Przypis
{
    private WordDocument d;

    public Przypis(WordDocument document)
    {
        d = document;
    }

    /// Wstawia przypis do obrazka
    /// text = tekst, który ma zostać wpisany w przypisie
    /// pictureID = numer ID wstawionego obrazka
    /// aligment = wyrównanie tekstu w przypisie (domyślnie wyśrodkowany)
    /// captionLabel = podpis przypisu (przydatny w przypadku numerowania przypisów)
    public void _WstawPrzypisDoObrazka(string text, int pictureID, HorizontalAligment aligment = HorizontalAligment.center, string captionLabel = "")
    {
        // Selecting the picture first makes InsertCaption place the caption relative to it.
        if (d.WordApp == null) return;

        // An unregistered pictureID makes Find return null and the call throws.
        d.Shapes.Find(x => x.Id == pictureID).shape.Select();
        if (captionLabel == "")
        {
            // Wstawienie przypisu pod wstawionym obrazkiem
            d.WordApp.Selection.InsertCaption(WdCaptionLabelID.wdCaptionFigure, text, d.misValue, true, d.misValue);
        }
        else
        {
            // Jeżeli nie istnieje etykieta o podanej nazwie
            if (!d.captionLabels.Contains(captionLabel))
            {
                d.captionLabels.Add(captionLabel); // dodaje nazwę etykiety do listy przechowywanej w WordDocument
                d.WordApp.CaptionLabels.Add(captionLabel); // dodaje nową etykietę
            }
            // Wstawienie przypisu pod wstawionym obrazkiem
            d.WordApp.Selection.InsertCaption(captionLabel, text, d.misValue, WdCaptionPosition.wdCaptionPositionBelow, d.misValue);
        }
        // Ustawienie wyrównania tekstu
        d.Commands.SetSelectionAligment(d.WordApp, aligment);
    }

    /// Wstawia przypis do wskazanej komórki tabeli
    /// text = tekst, który ma zostać wpisany w przypisie
    /// tableID = numer ID tabeli, w której ma zostać wstawiony przypis
    /// tableColumn = numer kolumny tabeli, w której ma zostać wstawiony przypis
    /// tableRow = numer wiersza tabeli, w której ma zostać wstawiony przypis
    /// captionLabel = podpis przypisu (przydatny w przypadku numerowania przypisów)
    /// hAligment = poziome wyrównanie tekstu w przypisie (domyślnie wyśrodkowany)
    /// vAligment = pionowe wyrównanie tekstu w przypisie (domyślnie wyśrodkowany)
    public void _WstawPrzypisWKomorceTabeli(string text, int tableID, int tableColumn, int tableRow, string captionLabel = "", HorizontalAligment hAligment = HorizontalAligment.center,
                                          CellVerticalAligment vAligment = CellVerticalAligment.center)
    {
        // The caption is built at the end of the document, then cut and pasted into the cell,
        // since InsertCaption works on a plain range and keeps numbering fields intact that way.
        if (d.WordApp == null) { return; }
        // Wstawienie przypisu na końcu dokumentu
        int cur1 = d.document.Content.End;
        Range rng = d.document.Content;
        rng.Collapse(WdCollapseDirection.wdCollapseEnd);

        if (captionLabel == "")
        {
            rng.InsertCaption(WdCaptionLabelID.wdCaptionFigure, text, d.misValue, true, d.misValue);
        }
        else 
        {
            // Jeżeli nie istnieje etykieta o podanej nazwie
            if (!d.captionLabels.Contains(captionLabel))
            {
                d.captionLabels.Add(captionLabel); // dodaje nazwę etykiety do listy przechowywanej w WordDocument
                d.WordApp.CaptionLabels.Add(captionLabel); // dodaje nową etykietę
            }
            // Wstawienie przypisu
            rng.InsertCaption(captionLabel, text, d.misValue, WdCaptionPosition.wdCaptionPositionBelow, d.misValue);
        }

        // Kopiowanie tekstu wstawionego przypisu, a następnie jego usunięcie
        int cur2 = d.document.Content.End - 1;
        Range rng1 = d.document.Range(cur1 - 1, cur2);
        rng1.Select();
        // Cut uses the system clipboard and replaces its content.
        rng1.Cut();

        // Wklejenie przypisu do tabeli
        TableInfo tabela = d.Tables.Find(x => x.Id == tableID); // znajduje tabelę o podanym ID
        // Paste puts the caption, numbering fields included, into the cell; an unknown tableID
        // makes Find return null and this throws.
        tabela.Tbl.Cell(tableRow, tableColumn).Range.Paste();
        // Aligns the single cell that received the caption.
        d.Tabela.FormatujTekst._WyrownanieTekstu(tableID, tableRow, tableColumn, tableRow, tableColumn, hAligment, vAligment);
    }



    /// Wstawia przypis do tabeli
    /// text = tekst, który ma zostać wpisany w przypisie
    /// tableID = numer ID tabeli
    /// aligment = wyrównanie tekstu w przypisie (domyślnie wyśrodkowany)
    /// captionLabel = podpis przypisu (przydatny w przypadku numerowania przypisów)
    public void _WstawPrzypisDoTabeli(string text, int tableID, HorizontalAligment aligment = HorizontalAligment.center, string captionLabel = "")
    {
        if (d.WordApp == null) return;

        // Selecting the whole table lets InsertCaption position the caption relative to it.
        d.Tables.Find(x => x.Id == tableID).Tbl.Select();
        if (captionLabel == "")
        {
            // Built in Table label; false is the position, which Word takes as 0, wdCaptionPositionAbove.
            d.WordApp.Selection.InsertCaption(WdCaptionLabelID.wdCaptionTable, text, d.misValue, false, d.misValue);
        }
        else
        {
            // Jeżeli nie istnieje etykieta o podanej nazwie
            if (!d.captionLabels.Contains(captionLabel))
            {
                d.captionLabels.Add(captionLabel); // dodaje nazwę etykiety do listy przechowywanej w WordDocument
                d.WordApp.CaptionLabels.Add(captionLabel); // dodaje nową etykietę
            }
            // Wstawienie przypisu nad wstawioną tabelą
            d.WordApp.Selection.InsertCaption(captionLabel, text, d.misValue, WdCaptionPosition.wdCaptionPositionAbove, d.misValue);
        }
        // Wyrównanie przypisu
        d.Commands.SetSelectionAligment(d.WordApp, aligment);
    }
}
