using BridgeVarGen.Core.Models;
using LC_CDM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace BridgeVarGen.Core

{
    public static class HelpMet
    {

        /// <summary>
        /// Starting canvas size in pixels for the obstacle view.
        /// </summary>
        public static int initialObstacleCanvasWidth = 1100;
        public static int initialObstacleCanvasHeight = 570;


        /// <summary>
        /// Giving scale factor - just like in old RAVE.
        /// </summary>
        public static double GiveCanvasScaleFactor(int canvasWidth, double mnoznik, double totalDrawedElementWidth_L, double totalDrawedElementWidth_R)
        {
            // The target maximum pixel height for the drawn elements
            double targetPixelHeight = (0.475 * canvasWidth) / mnoznik;

            // Calculate potential scale factor
            if (targetPixelHeight >= totalDrawedElementWidth_L && targetPixelHeight >= totalDrawedElementWidth_R) return 1.0;
            else
                return targetPixelHeight / Math.Max(totalDrawedElementWidth_L, totalDrawedElementWidth_R);
        }

        /// <summary>
        /// It is used for combo boxes. As far as I am concerned, that it can not work with Enums in a standard way
        /// </summary>
        public static ObservableCollection<string> EnumToObservableCollection<T>() where T : Enum
        {
            return new ObservableCollection<string>(Enum.GetNames(typeof(T)));
        }




        /// <summary>
        /// Parsing ignores letter case. A numeric string also parses, even when it is not a defined
        /// member.
        /// </summary>
        public static bool TryConvertToEnum<T>(string value, out T result) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out result);
        }





        /// <summary>
        /// The id is the day, hour, minute and millisecond written as decimal text and joined
        /// without padding, for example day 3, 14:07, 250 ms gives "3147250". Different times can
        /// therefore give the same id, and a long result can exceed the int range and throw. The 10
        /// ms sleep keeps two calls in a row from reading the same millisecond.
        /// </summary>
        public static int SetDateTimeId()
        {
            Thread.Sleep(10);
            var czas = DateTime.Now;
            return Convert.ToInt32(czas.Day.ToString() + czas.Hour.ToString() + czas.Minute.ToString() + czas.Millisecond.ToString());

        }



        /// <summary>
        /// Name of the PNG file an obstacle's drawing is rendered to for the report; Nr and Id keep it unique.
        /// </summary>
        public static string GiveObstacleBitmapName(IObstacle obstacle)
        {
            return $"obstacle_{obstacle.Nr}_{obstacle.Id}.png";
        }

        /// <summary>
        /// Accepts either ',' or '.' as the decimal mark by mapping the other one onto the current
        /// culture's mark, for example "2.5" and "2,5" both give 2.5. Blank or unparsable text
        /// gives 0, so 0 cannot be told apart from a failure. Thousands separators are not
        /// supported.
        /// </summary>
        public static double ConvertToDouble(string data)
        {
            if (String.IsNullOrWhiteSpace(data)) return 0;
            else
            {
                // Get the current decimal separator for the culture
                var currentCulture = CultureInfo.CurrentCulture;
                char originalDecimalSeparator = currentCulture.NumberFormat.NumberDecimalSeparator[0];
                // Determine the alternative decimal separator
                char alternativeDecimalSeparator = originalDecimalSeparator == ',' ? '.' : ',';
                // Replace the alternative decimal separator with the original one
                string adjustedValue = data.Replace(alternativeDecimalSeparator, originalDecimalSeparator);
                // Clone InvariantCulture to allow custom changes
                CultureInfo customCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                customCulture.NumberFormat.NumberDecimalSeparator = originalDecimalSeparator.ToString();

                if (double.TryParse(adjustedValue, NumberStyles.Float, customCulture, out double out_data))
                    return out_data;
                else return 0;
            }
        }



        /// <summary>
        /// Za pomocą tej funkcji można w prostym wywołaniu skrócić długi ciąg wyrazów tak aby wyświetlał się na kilka pojedynczych linii textu,
        /// bez żadnych komplikacji algorytmicznych. Example: string myText = "Some text that will be split into lines of max 20 characters.";
        /// List<string> wrappedLines = SplitByMaxLength(myText, 20) dzięki temu stworzy się specjalny string z enterem jak potrzeba
        /// </summary>
        public static List<string> SplitByMaxLength(string input, int maxLength)
        {
            List<string> lines = new List<string>();

            if (string.IsNullOrWhiteSpace(input) || maxLength <= 0)
                return lines;

            string[] words = input.Split(' ');
            StringBuilder currentLine = new StringBuilder();

            foreach (string word in words)
            {
                // jeżeli dodanie EOL z pewnością spowoduje przekroczenie limitu to dodaj EOL
                if (currentLine.Length + word.Length + 1 > maxLength)
                {
                    if (currentLine.Length > 0)
                    {
                        lines.Add(currentLine.ToString());
                        currentLine.Clear();
                    }
                }

                // Dodaj spację jeżeli line nie jest pusta
                if (currentLine.Length > 0)
                    currentLine.Append(' ');

                currentLine.Append(word);
            }

            // Dodaj ostatnią EOL jak pozostał jakiś tekst
            if (currentLine.Length > 0)
                lines.Add(currentLine.ToString());

            return lines;
        }


        /// <summary>
        /// Returns null when either array is null or the lengths differ, never a partial result.
        /// </summary>
        public static double[] dodajTabliceOtejSamejDl(double[] lewa, double[] prawa)
        {
            if (lewa != null && prawa != null && lewa.Length == prawa.Length)
            {
                int DL = lewa.Length;
                double[] suma = new double[DL];

                for (int i = 0; i < DL; i++)
                {
                    suma[i] = lewa[i] + prawa[i];
                }
                return suma;
            }
            else return null;
        }

        public static double[] odejmijTabliceOtejSamejDl(double[] odjemna, double[] odjemnik)
        {
            if (odjemna != null && odjemnik != null && odjemna.Length == odjemnik.Length)
            {
                int DL = odjemna.Length;
                double[] roznica = new double[DL];

                for (int i = 0; i < DL; i++)
                {
                    roznica[i] = odjemna[i] - odjemnik[i];
                }
                return roznica;
            }
            else return null;
        }




        /// <summary>
        /// Linear interpolation between (xd, yd) and (xg, yg), for example value 5 on 0..10 mapped
        /// to 100..200 gives 150. When xd equals xg the result is infinity or NaN.
        /// </summary>
        public static double Interpoluj(double wartosc, double xd, double xg, double yd, double yg)
        {
            return (yd + (wartosc - xd) * (yg - yd) / (xg - xd));
        }


        /// <summary>
        /// Same as above, with the value measured from the start of an interval of length x_dist.
        /// </summary>
        public static double Interpoluj(double wartosc, double x_dist, double yd, double yg)
        {
            return (yd + (wartosc) * (yg - yd) / (x_dist));
        }



        /// <summary>
        /// Horizontal offset of a border point crossing at an angle. The half width contributes
        /// ±(w/2)/tan(angle), positive on the upper line. The perpendicular distance becomes
        /// distance/sin(angle) along the axis. Example: w 10, angle 45°, distance 2, upper right
        /// gives 5 + 2.83 = 7.83. Angles within 0.005° of 90 take the exact branch so that the
        /// tangent is not used.
        /// </summary>
        public static double Give_dx_forObstacleBorderLineSinglePoint(double UNwidth, double distans, double AngleDeg, bool pointUpper, bool pointLeft)
        {
            if (Math.Round(AngleDeg, 2) == 90)
            {
                if (pointLeft) return -distans;
                else return distans;
            }
            else
            {
                double procWidth = UNwidth / 2.0;
                double angelRad = AngleDeg * Math.PI / 180.0;
                double tanAngle = Math.Tan(angelRad);

                // Dodatnie dx gdy jesteśmy na górnej linii, ujemne dx gdy jesteśmy na dolnej linii
                double sign = (pointUpper == true) ? 1.0 : -1.0;
                double odXrozniceDlaGory = sign * procWidth / tanAngle;

                double sinAngel = Math.Sin(angelRad);
                double dlPrzeciecia = distans / sinAngel;

                if (pointLeft) return odXrozniceDlaGory - dlPrzeciecia;
                else return odXrozniceDlaGory + dlPrzeciecia;
            }
        }



        /// <summary>
        /// Offset along the axis only: distance/sin(angle), negative on the left. At 30° a distance
        /// of 2 gives ±4.
        /// </summary>
        public static double Give_dx_forObstacleBorderLineAlongRouteAxis(double distans, double AngleDeg, bool pointLeft)
        {
            if (Math.Round(AngleDeg, 2) == 90)
            {
                if (pointLeft) return -distans;
                else return distans;
            }
            else
            {
                double angelRad = AngleDeg * Math.PI / 180.0;
                double sinAngel = Math.Sin(angelRad);
                double dlPrzeciecia = distans / sinAngel;
                return (pointLeft == true) ? -dlPrzeciecia : dlPrzeciecia;
            }
        }




        /// <summary>
        /// Binary search that assumes the list is sorted by X ascending. Null entries are removed
        /// from the caller's list itself. With ifLower it returns the last point whose X is below
        /// x, otherwise the first point whose X is at least x. It returns null when no such point
        /// exists.
        /// </summary>
        public static CDMPunkt FindNearestCDMPunktByX(List<CDMPunkt> list, double x, bool ifLower)
        {
            if (list == null || list.Count == 0)
            {
                return null;
            }

            list.RemoveAll(p => p == null);

            int low = 0;
            int high = list.Count - 1;

            while (low <= high)
            {
                int mid = (low + high) >> 1;
                double midX = list[mid].X;

                if (midX < x)
                    low = mid + 1;
                else
                    high = mid - 1;
            }

            // gdy nie znaleziono to `low` jest indeksem punktu o Wiekszym X...
            if (ifLower)
                return high >= 0 ? list[high] : null;
            else
                return low < list.Count ? list[low] : null;
        }



        /// <summary>
        /// Same search returning the ID. When x is null every comparison is false, so the search
        /// ends at the start: ifLower gives null and otherwise the first ID is returned.
        /// </summary>
        public static string FindNearestIdFast(List<CDMPunkt> list, double? x, bool ifLower)
        {
            if (list == null || list.Count == 0)
                return null;

            list.RemoveAll(p => p == null);

            int low = 0;
            int high = list.Count - 1;

            while (low <= high)
            {
                int mid = (low + high) >> 1;
                double midX = list[mid].X;

                if (midX < x)
                    low = mid + 1;
                else
                    high = mid - 1;
            }

            // gdy nie znaleziono to `low` jest indeksem punktu o Wiekszym X...
            if (ifLower)
                return high >= 0 ? list[high].ID : null;
            else
                return low < list.Count ? list[low].ID : null;
        }





        /// <summary>
        /// Shear modulus from Young's modulus and Poisson's ratio: G = E/(2(1+v)). For example E
        /// 210000 and v 0.3 give about 80769.
        /// </summary>
        public static double DajModulKirchoffa(double E, double v)
        {
            double G = E / (2 * (1 + v));
            return G;
        }



        public static ObservableCollection<string> GiveRoadClasses()
        {
            return HelpMet.EnumToObservableCollection<RoadClass>();
        }



        public static void WklejDoSchowkaWkolumnie<T>(List<T> lista)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (T item in lista)
            {
                // Uses the current culture, so decimals are copied with the local separator for
                // pasting into spreadsheets.
                string text = Convert.ToString(item);
                stringBuilder.AppendLine(text);  // przy każdej iteracji pętli idzie ENTER
            }
            Clipboard.SetText(stringBuilder.ToString());
        }

        public static void WklejDoSchowkaWkolumnie2(double[] lista)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (double item in lista)
            {
                string text = Convert.ToString(item);
                stringBuilder.AppendLine(text);  // przy każdej iteracji pętli idzie ENTER
            }
            Clipboard.SetText(stringBuilder.ToString());
        }




        /// <summary>
        /// Expects CRLF-separated rows and tab-separated cells. The column count is taken from the
        /// first row, so a longer later row throws IndexOutOfRange. Cells from the second column on
        /// must parse as numbers or be empty, otherwise the import is cancelled and the outputs are
        /// reset to 0 and null.
        /// </summary>
        public static void GetValuesFromClipboard(ref string[,] Results, ref bool CzyPrzerwanoImport, ref int ColumnsNum, ref int RowsNum) //metoda zwraca pusta tablice jak przerwano importowanie
        {
            CzyPrzerwanoImport = false;
            string clipBoardString = null;

            int Column_Start = 1;   // numer kolumny gdzie zaczyna się importowanie - tu pomijamy jedynkę bo tam wyświetlamy tekst

            if (Clipboard.ContainsText())
            {
                try
                {
                    clipBoardString = Clipboard.GetText();
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("Błąd importu ze schowka" + ex, "RBCalculator", MessageBoxButton.OK, MessageBoxImage.Error);
                    return; //prosty import klipboard do datagridview
                }
                string[] lines = clipBoardString.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                RowsNum = lines.Length;
                if (RowsNum != 0)
                {
                    string[] L_items = lines[0].Split(new string[] { "\t" }, StringSplitOptions.None);
                    Results = new string[lines.Length, L_items.Length];
                    ColumnsNum = L_items.Length;
                    if (ColumnsNum != 0)
                    {
                        for (int j = 0; j < lines.Length; j++)//tworzenie tablicy z schowka
                        {
                            L_items = lines[j].Split(new string[] { "\t" }, StringSplitOptions.None);

                            for (int j2 = 0; j2 < L_items.Length; j2++)
                            {
                                Results[j, j2] = L_items[j2];
                            }
                        }
                        //sprawdzenie tabeli czy nie ma błędnego znaku w schowku
                        for (int k = 0; k < lines.Length; k++)
                        {

                            // This uses the cell count of the last row split, not the first row.
                            for (int k2 = Column_Start; k2 < L_items.Count(); k2++)
                            {
                                string item = Results[k, k2];
                                if (double.TryParse(item, out _) || string.IsNullOrEmpty(item)) CzyPrzerwanoImport = false;
                                else
                                {
                                    CzyPrzerwanoImport = true;
                                    break;
                                }
                            }

                            if (CzyPrzerwanoImport == true)
                            {
                                break;
                            }
                        }
                    }
                    else CzyPrzerwanoImport = true;
                }
                else CzyPrzerwanoImport = true;
            }
            else CzyPrzerwanoImport = true;

            if (CzyPrzerwanoImport == true)
            {
                ColumnsNum = 0;
                RowsNum = 0;
                Results = null;
            }

        }




        /// <summary>
        /// Adds points one at a time and cuts off each loop as soon as the newest segment crosses
        /// an earlier one, replacing the loop with the crossing point. Fewer than 4 points are
        /// returned unchanged as the same list instance.
        /// </summary>
        public static List<CDMPunkt> RemoveLoops(List<CDMPunkt> input)
        {
            if (input == null || input.Count < 4)
                return input;

            List<CDMPunkt> output = new List<CDMPunkt>();

            foreach (var pt in input)
            {
                output.Add(pt);

                // Sprawdź, czy nowy punkt tworzy pętlę
                while (TryRemoveLastLoop(output)) // dopóki nowy punkt tworzy przecięcia trzeba powtórzyć operację...
                {
                }
            }

            return output;
        }




        // Sprawdza, czy ostatni odcinek przecina in czymś ostatni odcinek przed nim.
        static bool TryRemoveLastLoop(List<CDMPunkt> polyline)
        {
            int n = polyline.Count;
            if (n < 4) return false; //musi być conajmniej 4 punkty bo sprawdzam przecięcia BC i CD, gdzie A AB BC CD tworzą polyline

            // A and B form the newest segment. The segment just before it shares point A, so the
            // scan stops short of it.
            var A = polyline[n - 2];
            var B = polyline[n - 1];

            for (int i = 0; i < n - 3; i++)
            {
                var C = polyline[i];
                var D = polyline[i + 1];

                if (SegmentsIntersect(A, B, C, D, out var intersection))
                {
                    // usuń wszystko po C
                    polyline.RemoveRange(i + 1, n - i - 2);
                    // zostaw C, wstaw intersection
                    polyline.Insert(i + 1, intersection);
                    return true;
                }
            }

            return false;
        }


        // Sprawdza przecięcie PIA dwóch odcinków: (p1,p2) i (p3,p4)
        private static bool SegmentsIntersect(CDMPunkt p1, CDMPunkt p2, CDMPunkt p3, CDMPunkt p4, out CDMPunkt intersection)
        {
            intersection = null;

            double A1 = p2.Y - p1.Y;
            double B1 = p1.X - p2.X;
            double C1 = A1 * p1.X + B1 * p1.Y;

            double A2 = p4.Y - p3.Y;
            double B2 = p3.X - p4.X;
            double C2 = A2 * p3.X + B2 * p3.Y;

            double det = A1 * B2 - A2 * B1;

            // Parallel or collinear segments are reported as not crossing, so overlapping
            // collinear runs are never cut.
            if (Math.Abs(det) < 1e-10)
                return false; // równoległe lub współliniowe

            double x = (B2 * C1 - B1 * C2) / det;
            double y = (A1 * C2 - A2 * C1) / det;

            // Czy punkt leży na obu odcinkach?
            if (PointOnSegment(x, y, p1, p2) && PointOnSegment(x, y, p3, p4))
            {
                intersection = new CDMPunkt(x, y);
                return true;
            }

            return false;
        }

        private static bool PointOnSegment(double x, double y, CDMPunkt a, CDMPunkt b)
        {
            // A bounding-box test with tolerance 1e-10 is enough here because the point already
            // lies on both infinite lines.
            return x >= Math.Min(a.X, b.X) - 1e-10 && x <= Math.Max(a.X, b.X) + 1e-10 &&
                   y >= Math.Min(a.Y, b.Y) - 1e-10 && y <= Math.Max(a.Y, b.Y) + 1e-10;
        }
    }

    /// <summary>HelpMet.ConvertToDouble for the loaders that call it on the text: value.ConvertToDouble().</summary>
    public static class StringConversionExtensions
    {
        public static double ConvertToDouble(this string data) => HelpMet.ConvertToDouble(data);
    }
}
