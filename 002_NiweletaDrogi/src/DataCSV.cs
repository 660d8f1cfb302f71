/*
 * Holds a road profile project (terrain points, grade line points, extra markers and the axis
 * ranges) and reads and writes it as semicolon-separated text. ZapiszCsv writes header key lines
 * first and then the [TEREN], [NIWELETA] and [DODATKOWE] sections, and OdczytajCsv reads that same
 * layout back by using the section markers to decide which list each later row goes into.
 * GenerujTEREN can instead fill the terrain list with a random walk kept inside the Y range. Every
 * number is written and parsed with the invariant culture, so the dot decimal separator does not
 * depend on the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace NiweletaDrogi
{
    public class DaneNiwelety
    {
        public string NazwaProjektu { get; set; }
        public double XStart { get; set; }
        public double XEnd { get; set; }
        public double YStart { get; set; }
        public double YEnd { get; set; }
        public bool CzyRow { get; set; } = false;
        /// <summary>
        /// Terrain points as (distance, elevation) pairs, filled either from the file or by
        /// GenerujTEREN.
        /// </summary>
        public List<(double distance, double elevation)> TEREN { get; set; } = new();
        public List<(double distance, double height, double length)> NIWELETA { get; set; } = new();
        public List<(double distance, string name)> DODATKOWE { get; set; } = new();

        /// <summary>
        /// Appends rather than replaces, so points from an earlier call or from a loaded file stay
        /// in the list. A new Random is made on each call, so every call gives a different profile.
        /// </summary>
        public void GenerujTEREN(int ile)
        {
            Random rand = new Random();
            // For example, XStart 0, XEnd 100 and ile 11 give a step of 10 and points at 0, 10,
            // ..., 100. With ile 1 the loop below never runs and only the start point is added.
            double xStep = (XEnd - XStart) / (ile - 1);
            // Each step may move at most one twentieth of the Y range, so a range of 100 to 120
            // allows at most ±1 per point.
            double maxChange = (YEnd - YStart) / 20.0;

            // Początkowa wysokość (losowa)
            double yPrev = YStart + rand.NextDouble() * (YEnd - YStart);

            // Dodaj pierwszy punkt
            TEREN.Add((XStart, yPrev));

            for (int i = 1; i < ile; i++)
            {
                double x = XStart + i * xStep;
                double delta = (rand.NextDouble() * 2.0 - 1.0) * maxChange;
                double y = yPrev + delta;

                // Ogranicz do [yStart, yEnd]
                y = Math.Max(YStart, Math.Min(YEnd, y));

                TEREN.Add((x, y));
                yPrev = y;
            }
        }
    }
    internal class CsvHandler
    {
        public static DaneNiwelety OdczytajCsv(string path)
        {
            DaneNiwelety dane = new DaneNiwelety();
            using (var reader = new StreamReader(path))
            {
                string line;
                bool teren = false, niwelety = false, dodatkowe = false;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines and lines starting with "-" are ignored everywhere in the file.
                    if (string.IsNullOrWhiteSpace(line) || line.StartsWith("-"))
                        continue;


                    // A marker line turns on exactly one section flag, and every following row is
                    // read into that section until the next marker.
                    if (line == "[TEREN]") { teren = true; niwelety = false; dodatkowe = false; continue; }
                    if (line == "[NIWELETA]") { teren = false; niwelety = true; dodatkowe = false; continue; }
                    if (line == "[DODATKOWE]") { teren = false; niwelety = false; dodatkowe = true; continue; }

                    var parts = line.Split(';');
                    if (teren && parts.Length >= 2)
                    {
                        // A row whose numbers fail to parse is skipped without an error.
                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d) &&
                            double.TryParse(parts[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var e))
                        {
                            dane.TEREN.Add((d, e));
                        }
                    }
                    else if (niwelety && parts.Length >= 3)
                    {
                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d) &&
                            double.TryParse(parts[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var h) &&
                            double.TryParse(parts[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var l))
                        {
                            dane.NIWELETA.Add((d, h, l));
                       
                    }
                    }
                    else if (dodatkowe && parts.Length >= 2)
                    {
                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d))
                        {
                            // The name is taken as written, including any spaces around it.
                            string name = parts[1];

                            dane.DODATKOWE.Add((d, name));
                        }
                    }
                       
                    else if (parts.Length == 3)
                    {
                        switch (parts[0])
                        {
                            case "NazwaProjektu": dane.NazwaProjektu = parts[1]; break;
                            case "xStart": dane.XStart = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break;
                            case "xEnd": dane.XEnd = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break;
                            case "yStart": dane.YStart = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break;
                            case "yEnd": dane.YEnd = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break;
                            // Lowercasing lets the "True" or "False" written by bool.ToString in
                            // ZapiszCsv read back correctly.
                            case "czyRow": dane.CzyRow = parts[1].Trim().ToLower() == "true"; break;
                           
                        }
                    }
                }
            }
            return dane;
        }
        public static void ZapiszCsv(string path, DaneNiwelety dane)
        {
            using (var writer = new StreamWriter(path))
            {
                // Each header line carries a third unit field ("m" or "-") because the reader
                // accepts header lines only when they have three fields.
                writer.WriteLine($"NazwaProjektu;{dane.NazwaProjektu};-");
                writer.WriteLine($"xStart;{dane.XStart.ToString(System.Globalization.CultureInfo.InvariantCulture)};m");
                writer.WriteLine($"xEnd;{dane.XEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)};m");
                writer.WriteLine($"yStart;{dane.YStart.ToString(System.Globalization.CultureInfo.InvariantCulture)};m");
                writer.WriteLine($"yEnd;{dane.YEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)};m");
                writer.WriteLine($"czyRow;{dane.CzyRow.ToString()};-");

                writer.WriteLine("[TEREN]");
                // Terrain rows get a "-" filler field. The reader needs only the first two fields
                // and ignores it.
                foreach (var p in dane.TEREN)
                    writer.WriteLine($"{p.distance.ToString(System.Globalization.CultureInfo.InvariantCulture)};{p.elevation.ToString(System.Globalization.CultureInfo.InvariantCulture)};-");

                writer.WriteLine("[NIWELETA]");
                foreach (var p in dane.NIWELETA)
                    writer.WriteLine($"{p.distance.ToString(System.Globalization.CultureInfo.InvariantCulture)};{p.height.ToString(System.Globalization.CultureInfo.InvariantCulture)};{p.length.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

                writer.WriteLine("[DODATKOWE]");
                foreach (var p in dane.DODATKOWE)
                    writer.WriteLine($"{p.distance.ToString(System.Globalization.CultureInfo.InvariantCulture)};{p.name}");


            }
        }
    }
}
