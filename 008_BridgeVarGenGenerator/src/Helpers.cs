using System.Collections.Generic;
using System.IO;
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Generator.Settings;
using LC_CDM;
using static BridgeVarGen.Generator.Helpers.PilesCount;

namespace BridgeVarGen.Generator
{
    public static class Helpers
    {
        /// <summary>
        /// Metoda wykorzystywana w przypadku gdy muszą być odczytywane dane z CSV (Generator.Services.CsvServiceManager.CsvService.GetCsvPath() 
        /// ma znaleźć właściwą ścieżkę do pliku niezależnie od fazy budowania projektu).
        /// </summary>
        /// <param name="filePath">Ścieżka do pliku CSV (np. Path.Combine("SupportsData" , "CSV" , "Road_Class_C_2FI_CFoundation_SupportGeometry.csv") ).</param>
        /// <param name="CSVfileColumnsNr">Wymagana liczba kolumn w pliku CSV.</param>
        /// <returns>Wiersze pliku CSV (pierwszy wiersz to nagłówek).</returns>
        public static List<List<string>> GiveCSVreadingResults(string filePath, int CSVfileColumnsNr)
        {
            Guard.FileExists(filePath);

            List<List<string>> csvDataLines = FilesOper.ReadCSVfile(filePath);
            Guard.NotNull(csvDataLines, "ERR_CSV_READ", $"Nie udało się odczytać pliku CSV: {filePath}");
            // Row 0 is the header, so at least one data row is required; an empty or header-only
            // file fails here.
            Guard.IsTrue(csvDataLines.Count > 1, "ERR_CSV_STRUCTURE", $"Plik CSV '{filePath}' nie zawiera danych.");

            // Sprawdzenie, czy w pliku .csv jest odpowiednia (określona) liczba columns
            Guard.IsTrue(csvDataLines[1].Count == CSVfileColumnsNr, "ERR_CSV_STRUCTURE", $"Plik CSV '{filePath}' ma niepoprawną liczbę kolumn.");
            return csvDataLines;
        }

        public static string GenerateKeyName(int spansNr, int[] Lts)
        {
            // Null or empty spans give an empty key rather than an "s{n}" key with no lengths.
            if (Lts == null || Lts.Length == 0) return string.Empty;

            string plDataKeyName;
            plDataKeyName = $"s{spansNr}";
            for (int i = 0; i < Lts.Length; i++)
            {
                // Zero or negative lengths are skipped, so {30, 0, 30} with 3 spans gives
                // "s3-30-30", the same key as {30, 30}.
                if (Lts[i] > 0)
                {
                    plDataKeyName += "-" + Lts[i].ToString();
                }
            }
            return plDataKeyName;
        }

        public static string GenerateKeyName(int spansNr, double[] Lts)
        {
            if (Lts == null || Lts.Length == 0) return string.Empty;

            string plDataKeyName;
            plDataKeyName = $"s{spansNr}";
            for (int i = 0; i < Lts.Length; i++)
            {
                if (Lts[i] > 0)
                {
                    // Two decimals keep keys stable for doubles: 2 spans {30.0, 25.5} give
                    // "s2-30.00-25.50". The separator follows the current culture, so it may be a
                    // comma.
                    plDataKeyName += "-" + string.Format("{0:F2}", Lts[i]);
                }
            }
            return plDataKeyName;
        }

        public static string GiveChosenBridgeBitmapName(Models.BridgeSingleVariant bridge)
        {
            return $"bridge_{bridge.BridgeData.GiveUniqueName()}_{bridge.CurrentPositionMeters}.png";
        }

        public static double Give_dX_km(double UNwidth, double AngleDeg, bool upper)
        {
            // ✅ OBSŁUGA 90° - PRZECINANIE PROSTOPADŁE (brak przesunięcia)
            if (System.Math.Round(AngleDeg, 2) == 90) return 0;

            // Offset along the axis of half the width for a skewed crossing: width 10 at 45° gives
            // ±5, at 60° gives ±2.89. An angle of 0 gives infinity.
            double half_dX = UNwidth / 2d;
            double AngleRad = AngleDeg * System.Math.PI / 180;
            double tanA = System.Math.Tan(AngleRad);
            // The upper edge shifts forward and the lower edge back by the same amount.
            return (upper ? 1 : -1) * half_dX / tanA;
        }

        public static PilesCount GiveMainFoundationPilesNumber(double foundationLength, double foundationWidth)
        {
            var settings = SettingsService.Instance.Settings;
            double pileSpacing = settings.PileSpacing;
            double pileFI = settings.PileFI;

            int widthPileNr = 0;
            int lengthPileNr = 0;

            // Rows fitting between piles inset by one diameter at each edge: width 6, diameter 1,
            // spacing 3 gives floor(4/3)+1 = 2.
            widthPileNr = (int)System.Math.Floor((foundationWidth - 2d * pileFI) / pileSpacing) + 1;    //CALA SZEROKOSC BUDOWLI

            // Zabezpieczenie: co najmniej 2 pale w podłużnym rozsunięciu (b_y)
            if (widthPileNr < 2)
                widthPileNr = 2;

            // Same rule along the length: length 12, diameter 1, spacing 3 gives floor(10/3)+1 =
            // 4.
            lengthPileNr = (int)System.Math.Floor((foundationLength - 2d * pileFI) / pileSpacing) + 1;    //CALA DŁUGOŚĆ BUDOWLI

            // Zabezpieczenie: co najmniej 2 pale w poprzecznym rozsunięciu (b_x)
            if (lengthPileNr < 2)
                lengthPileNr = 2;

            return new PilesCount(widthPileNr, lengthPileNr);
        }

        /// <summary>
        /// Metoda, która zlicza potrzebną ilość pali w jednym szeregu podłużnym fundamentu typu C do przekazania obciążenia wywołanego konsolą
        /// </summary>
        /// <remarks>
        /// Metoda to swego rodzaju fork metody rysującej FndType_C_long_section.frw
        /// </remarks>
        /// <param name="leftSpace">Odległość od osi 1 pala w szeregu (licząc od strony konsoli) do najbardziej wysuniętego obrysu wspornika od strony podpory (korpusu lub fundamentu).</param>
        /// <returns>Liczba pali dodatkowych.</returns>
        public static PilesCount GiveCFoundationExtraPilesNumber(double leftSpace)
        {
            var settings = SettingsService.Instance.Settings;
            double pileSpacing = settings.PileSpacing;
            double pileFI = settings.PileFI;

            // Clear space beyond the first pile's diameter: leftSpace 7, diameter 1, spacing 3
            // gives c = 6, so two extra piles.
            double c = leftSpace - pileFI;
            int MIDDLE_PILE_NR = 0;
            // Less than one spacing of room means no extra piles; the else branch would also give
            // 0 here.
            if (c < pileSpacing)
                MIDDLE_PILE_NR = 0;
            else
                MIDDLE_PILE_NR = (int)System.Math.Floor(c / pileSpacing);

            int PILENR;
            // Extra piles form at most one cross-section row, so the cross count is 1 when any are
            // added and 0 otherwise, giving a total of 0 in that case.
            if (MIDDLE_PILE_NR == 0)
                PILENR = 0;
            else
                PILENR = 1;

            return new PilesCount(PILENR, MIDDLE_PILE_NR);
        }

        /// <summary>
        /// Wyznacza cztery punkty obrysu szeregu pali, zaczynając od punktu bazowego.
        /// </summary>
        /// <param name="basePoint">Punkt bazowy (oś pala).</param>
        /// <param name="drawingLength">Robocza (rysunkowa) długość budowli</param>
        /// <returns>Kolekcja punktów obrysu.</returns>
        public static CDMKolekcjaPunktow GivePilePoints(CDMPunkt basePoint, double drawingLength)
        {
            double pileFI = SettingsService.Instance.Settings.PileFI;

            CDMKolekcjaPunktow points = new CDMKolekcjaPunktow();

            // Outline starts half a diameter to one side of the pile axis, then traces length,
            // diameter and length back, giving a band one diameter wide.
            CDMPunkt point1 = basePoint.PolarL(pileFI / 2, false);
            CDMPunkt point2 = point1.PolarG(drawingLength, false);
            CDMPunkt point3 = point2.PolarP(pileFI, false);
            CDMPunkt point4 = point3.PolarD(drawingLength, false);

            points.Add(point1);
            points.Add(point2);
            points.Add(point3);
            points.Add(point4);

            return points;
        }

        /// <summary>
        /// The first constructor argument is the cross-section count and the second the
        /// long-section count; callers pass them in that order.
        /// </summary>
        public class PilesCount
        {
            public PilesCount(int crossSectionPileNumber, int longSectionPileNumber)
            {
                LongSectionPileNumber = longSectionPileNumber;
                CrossSectionPileNumber = crossSectionPileNumber;
            }

            /// <summary>
            /// Product of both counts; zero when either is zero.
            /// </summary>
            public int TotalPilesNumber => LongSectionPileNumber * CrossSectionPileNumber;
            public int LongSectionPileNumber { get; set; }
            public int CrossSectionPileNumber { get; set; }
        }
    }
}
