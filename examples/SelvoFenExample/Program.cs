// Example caller of SelvoFen: builds a document with a heading, a paragraph and a small formatted table on the
// Word stand-in, saves it and prints the saved file.
using System;
using System.IO;
using SelvoFen;

class Program
{
    static void Main(string[] args)
    {
        // The first command-line argument, when given, is the output path; otherwise the document
        // is written to the temp folder.
        string path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SelvoFenExample.docx");

        var doc = new WordDocument();
        doc.Ustawienia._NaglowekNaPierwszejStronie("Generator wariantów obiektów mostowych", aligment: HorizontalAligment.right);
        doc.Ustawienia._NumeracjaStron(true, HorizontalAligment.right);
        doc.Paragraf._WstawNowyParagraf("1. Zestawienie wariantów", HeadingType.I, aligment: HorizontalAligment.center);
        doc.Paragraf._WstawNowyParagraf("Poniżej zestawiono koszt wariantów ustroju nośnego.", aligment: HorizontalAligment.justify);

        doc.Tabela._WstawTabele(1, 3, 3);
        string[,] cells = { { "Wariant", "Długość [m]", "Koszt [PLN]" }, { "Rama monolityczna", "24.0", "1 850 000" }, { "Belki prefabrykowane", "30.0", "2 120 000" } };
        // Cell indices start at 1, and the call is given table 1, then the column, then the row,
        // so the zero-based array is read at [row - 1, col - 1].
        for (int row = 1; row <= 3; row++)
            for (int col = 1; col <= 3; col++)
                doc.Tabela._WpiszWartoscDoKomorki(1, col, row, cells[row - 1, col - 1]);
        doc.Tabela.FormatujTekst._Pogrubienie(1, 1, 1, 1, 3, true);
        doc.Tabela.FormatujTabele._KolorKomorek(1, 1, 1, 1, 3, Color.Gray15);
        doc.Tabela.FormatujTabele._DopasujSzerokoscKolumn(1);
        doc.Przypis._WstawPrzypisDoTabeli("Koszt wariantów", 1);

        doc._ZapiszJako(path, Format.default_doc);
        Console.WriteLine("Zapisano: " + path);
        Console.Write(File.ReadAllText(path));
    }
}
