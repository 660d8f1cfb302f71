/*
 * Holds named point outlines (Gauge) and loads them from CSV files. GaugeDataLoader.LoadData looks
 * in the application subfolder Models/Gauges, gets the top-level CSV files through GetCsvFiles,
 * and parses each one with ReadSingleGaugeData. The result is a dictionary keyed by Gauge.Name.
 * LoadData returns null when the folder is missing or holds no CSV files. Files that are too short
 * to parse are skipped. Gauge.CopyToOriginal copies the scalar values into another instance and
 * adds new point objects to that instance's list.
 */
using BridgeVarGen.Core;
using LC_CDM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Obstacles.Railway.Models.Gauges
{
    public class Gauge : ICopyable<Gauge>
    {
        public string Name { get; set; }
        public bool IsElectified { get; set; }
        public double Height { get; set; }
        public CDMKolekcjaPunktow points { get; set; }
        public Gauge()
        {
            points = new CDMKolekcjaPunktow();
        }
        public Gauge(string name, bool isElectified, double height)
        {
            Name = name;
            IsElectified = isElectified;
            Height = height;
            points = new CDMKolekcjaPunktow();
        }

        /// <summary>
        /// The target's existing points are kept and the copied ones are appended, so calling this
        /// twice on the same target lists every point twice.
        /// </summary>
        public void CopyToOriginal(Gauge target)
        {
            if (target == null) return;
            target.Name = this.Name;
            target.IsElectified = this.IsElectified;
            target.Height = this.Height;
            foreach(var point in this.points.listaPkt)
            {
                // Only X, Y and Z are carried over into a fresh CDMPunkt, so the target does not
                // hold this instance's point objects.
                CDMPunkt newPoint = new CDMPunkt(point.X, point.Y, point.Z);
                target.points.Add(newPoint);
            }
        }
    }
    public class GaugeDataLoader
    {
        public static Dictionary<string, Gauge> LoadData()
        {
            Dictionary<string, Gauge> result = new Dictionary<string, Gauge>();
            string directoryPath = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Models", "Gauges");
            if (!Directory.Exists(directoryPath))
            {
                return null; 
            }
            var files = GetCsvFiles(directoryPath);
            if (files == null)
            {
                return null;
            }
            foreach (var file in files)
            {
                Gauge gauge = ReadSingleGaugeData(file);
                if (gauge != null)
                {
                    // Dictionary.Add throws when two files give the same Name, so gauge names must
                    // be unique across the folder.
                    result.Add(gauge.Name, gauge);
                }
            }
            return result;
        }

        public static List<string> GetCsvFiles(string directoryPath)
        {
            // Only the top folder is searched; CSV files in subfolders are ignored.
            var files = Directory.GetFiles(directoryPath, "*.csv", SearchOption.TopDirectoryOnly).ToList();
            if (files.Count == 0)
            {
                // An empty folder gives null rather than an empty list, and LoadData checks for
                // that.
                return null;
            }
            return files;
        }

        private static Gauge ReadSingleGaugeData(string filePath)
        {
            var record = FilesOper.ReadCSVfile(filePath);
            if (record == null) return null;
            // The expected rows are: row 0 holds the name in column 1, row 1 the electrified flag,
            // row 2 the height, row 3 is skipped, and rows 4 onward hold x,y pairs. A file needs
            // at least 6 rows, that is, at least two points.
            if (record.Count < 6) return null;
            Gauge gauge = new Gauge();
            gauge.Name = record[0][1];
            // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case; any
            // other text throws FormatException.
            gauge.IsElectified = Convert.ToBoolean(record[1][1]);
            gauge.Height = HelpMet.ConvertToDouble(record[2][1]);
            for (int i = 4; i < record.Count; i++)
            {
                double x = HelpMet.ConvertToDouble(record[i][0]);
                double y = HelpMet.ConvertToDouble(record[i][1]);
                // Points are built from x and y only.
                CDMPunkt point = new CDMPunkt(x, y);
                gauge.points.Add(point);
            }
            return gauge;
        }
    }
}
