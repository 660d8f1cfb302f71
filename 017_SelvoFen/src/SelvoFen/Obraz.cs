using System;
using Microsoft.Office.Interop.Word;

namespace SelvoFen;

/// <summary>
/// Inserts a picture into a table cell, sizes it, and registers it under pictureID so a caption can
/// be attached to it later.
/// </summary>
public class Obraz
{
    private WordDocument d;

    public Obraz(WordDocument dokument) 
    {
        d = dokument;
    }

    /// Wstawia zdjęcia do tabeli
    /// filePath = ścieżka dostępu do plika
    /// pictureID = numer id zdjęcia
    /// tableID = numer id tabeli
    /// columnNumber = numer kolumny tabeli, w której ma zostać wstawione zdjęcie
    /// rowNumber = numer wiersza tabeli, w którym ma zostać wstawione zdjęcie
    /// width = żądana szerokość obrazka w punktach
    /// height = żądana wysokość obrazka w punktach
    /// scaleRatio = zmienia rozmiar zdjęcia (0 = zdjęcie nie zmieni rozmiaru)
    /// maxHeight = maksymalna wysokość obrazka (0 = brak maksymalnej wysokości obrązka)
    /// maxWidth = maksymalna szerokość obrazka (0 = brak maksymalnej szerokości obrazka)
    /// UWAGA: Wysokość lub szerokość obrazka może być zmieniona jeżeli przekracza wartość maxHeight lub maxWidth
    /// UWAGA: Zmiana rozmiaru obrazka zachowuje proporcje
    public void _WstawObrazDoTabeli(string filePath, int pictureID, int tableID, int columnNumber, int rowNumber, float width = 0, 
        float height = 0, float scaleRatio = 0, float maxHeight = 0, float maxWidth = 0)
    {
        if (d.WordApp == null) return;

        TableInfo tabela = d.Tables.Find(x => x.Id == tableID);

        Table table = tabela.Tbl;
        if (table != null)
        {
            // Row comes before column in Cell, the reverse of the parameter order of this method.
            Microsoft.Office.Interop.Word.Range rng = table.Cell(rowNumber, columnNumber).Range;
            // Arguments are: not linked to the file, saved with the document, placed in the cell
            // range.
            InlineShape picShape = rng.InlineShapes.AddPicture(filePath, false, true, rng);
            // A nonzero scaleRatio is a percentage and overrides width and height; 50 halves both
            // sides.
            if (scaleRatio == 0)
            {
                if (width != 0) picShape.Width = width;
                if (height != 0) picShape.Height = height;
            }
            else
            {
                float origHeight = picShape.Height;
                picShape.Width = (picShape.Width * scaleRatio) / 100;
                picShape.Height = (origHeight * scaleRatio) / 100;
            }

            // maksymalna wysokość i szerokość
            if (maxHeight != 0 || maxWidth != 0)
            {
                float obrazWidth = picShape.Width;
                float obrazHeight = picShape.Height;
                float newHeightRatio = 1;
                // Each ratio stays 1 when its limit is 0, so an unset limit never constrains the
                // picture.
                if (maxHeight != 0) newHeightRatio = maxHeight / obrazHeight;
                float newWidthRatio = 1;
                if (maxWidth != 0) newWidthRatio = maxWidth / obrazWidth;

                // The smaller ratio wins so both limits hold with the aspect kept, e.g. 400x200
                // with maxWidth 200 and maxHeight 150 gives 0.5, so 200x100.
                float ratio = Math.Min(newHeightRatio, newWidthRatio);
                // Only shrinks; a picture already inside the limits is never enlarged.
                if (ratio < 1)
                {
                    picShape.Width = picShape.Width * ratio;
                    picShape.Height = obrazHeight * ratio;
                }
            }

            // A duplicate pictureID is not rejected; later lookups by Find return the first match.
            d.Shapes.Add(new ShapeInfo { Id = pictureID, shape = picShape });
        }
    }
   
}
