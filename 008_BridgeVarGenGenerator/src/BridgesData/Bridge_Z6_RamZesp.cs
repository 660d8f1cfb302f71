/*
 * Loads a 24-column frame-bridge catalogue from CSV into ImportedBridgeVariantsData, keyed by span
 * count and span lengths, then expands it into CreatedSingleVariants for a given obstacle length.
 * ReadDataFromCSV must run first, because PrepareBridgeSingleVariants returns at once while the
 * import is null or empty, and otherwise rebuilds its result from scratch. Each catalogue row is
 * copied as a variant when its total axis length exceeds the obstacle length. Between two
 * consecutive rows with the same span count, further variants are stepped in by the dxUN setting,
 * with every other value copied from the lower row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.Models;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using BridgeVarGen.Generator.Settings;

namespace BridgeVarGen.Generator.BridgesData
{
    /// <summary>
    /// Represents the default bridge data and static methods to read its data from csv file.
    /// </summary>
    public class Bridge_Z6_RamZesp : BridgeBase, IBridge
    {
        /// <summary>
        /// Number of columns in csv file.
        /// </summary>
        public int CSVfileColumnsNr => 24;
        /// <summary>
        /// Name of csv file.
        /// </summary>
        public string DataCSVfileName { get; set; } = "Bridge_Z6_RamZesp.csv";
        public Bridge_Z6_RamZesp() { Type = BridgeType.RamZesp; }

        public void ReadDataFromCSV()
        {
            // The path is built under BridgesData/CSV and resolved by CsvService, and the reader
            // is given CSVfileColumnsNr; the result is indexed below as rows of string cells.
            var allCSVvalues = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("BridgesData", "CSV", DataCSVfileName)), CSVfileColumnsNr);

            // A fresh dictionary replaces any earlier import, so a second call reloads rather than
            // appends.
            ImportedBridgeVariantsData = new Dictionary<string, IBridgeData>();

            var i = 1;
            // Row 0 of the parsed values is never read, and neither is column 0 of any row. Since
            // i starts at 1 and rises once per row, Nr equals the row index.
            for (int row = 1; row < allCSVvalues.Count; row++)
            {
                var obj = new Bridge_Z6_RamZesp_data();
                obj.Nr = i;
                obj.Kod = allCSVvalues[row][1];
                int spansNr;
                // LPR (column 2) must parse as an integer. The message reports row + 1, so the
                // first data row is reported as 2.
                Guard.IsTrue(
                    int.TryParse(allCSVvalues[row][2], out spansNr),
                    "ERR_CSV_VALUE",
                    $"Plik '{DataCSVfileName}', wiersz {row + 1}, kolumna 'LPR' zawiera niepoprawną wartość.",
                    isCritical: true);
                obj.SpansNr = spansNr;
                // Columns 3 to 23 hold, in order, LT1, G1 to G3, B1 and B2, then a height followed
                // by a profile string for each of A, S, GP, G, Z, L and D, and finally DPL.
                // Profile columns stay raw text and the rest go through ConvertToDouble.
                obj.LT1 = allCSVvalues[row][3].ConvertToDouble();
                obj.G1 = allCSVvalues[row][4].ConvertToDouble();
                obj.G2 = allCSVvalues[row][5].ConvertToDouble();
                obj.G3 = allCSVvalues[row][6].ConvertToDouble();
                obj.B1 = allCSVvalues[row][7].ConvertToDouble();
                obj.B2 = allCSVvalues[row][8].ConvertToDouble();
                obj.H_A = allCSVvalues[row][9].ConvertToDouble();
                obj.A_profile = allCSVvalues[row][10];
                obj.H_S = allCSVvalues[row][11].ConvertToDouble();
                obj.S_profile = allCSVvalues[row][12];
                obj.H_GP = allCSVvalues[row][13].ConvertToDouble();
                obj.GP_profile = allCSVvalues[row][14];
                obj.H_G = allCSVvalues[row][15].ConvertToDouble();
                obj.G_profile = allCSVvalues[row][16];
                obj.H_Z = allCSVvalues[row][17].ConvertToDouble();
                obj.Z_profile = allCSVvalues[row][18];
                obj.H_L = allCSVvalues[row][19].ConvertToDouble();
                obj.L_profile = allCSVvalues[row][20];
                obj.H_D = allCSVvalues[row][21].ConvertToDouble();
                obj.D_profile = allCSVvalues[row][22];
                obj.DPL = allCSVvalues[row][23].ConvertToDouble();

                // The key combines the span count with the four span lengths, and only LT1 among
                // them is read from this file.
                obj.KeyName = Helpers.GenerateKeyName(obj.SpansNr, new double[] { obj.LT1, obj.LT2, obj.LT3, obj.LT4 });

                // Two rows giving the same key are reported through Guard; Dictionary.Add on the
                // next line throws if such a key reaches it.
                Guard.IsTrue(
                    !ImportedBridgeVariantsData.ContainsKey(obj.KeyName),
                    "ERR_KEY_DUPLICATE",
                    $"Duplikat klucza '{obj.KeyName}' w pliku '{DataCSVfileName}'.");

                ImportedBridgeVariantsData.Add(obj.KeyName, obj);

                i++;
            }
        }


        /// <summary>
        /// Prepares bridge single variants by properties based on inputed data
        /// </summary>
        /// <param name="totalObstaclesOuterDistans">total length of obstacles with safety zones</param>
        public void PrepareBridgeSingleVariants(double totalObstaclesOuterDistans)
        {
            if (ImportedBridgeVariantsData == null || ImportedBridgeVariantsData.Count == 0)
            {
                return;
            }

            // Each call starts from an empty result, so only the latest obstacle length decides
            // the contents. i numbers the kept variants consecutively from 1.
            CreatedSingleVariants = new Dictionary<string, IBridgeData>();

            var i = 1;
            for (int q = 0; q < ImportedBridgeVariantsData.Values.Count; q++)
            {
                // Values are walked by position so that row q can be paired with the entry at q+1
                // below; that pairing takes the order of Values as the catalogue order.
                Bridge_Z6_RamZesp_data? objComparisonTemp = ImportedBridgeVariantsData.Values.ElementAt(q) as Bridge_Z6_RamZesp_data;

                var keyName = Helpers.GenerateKeyName(objComparisonTemp.SpansNr, new double[] { objComparisonTemp.LT1, objComparisonTemp.LT2, objComparisonTemp.LT3, objComparisonTemp.LT4 });

                // The catalogue row is copied with its Nr replaced by i, the running count of kept
                // variants.
                var objTemp = new Bridge_Z6_RamZesp_data(i, keyName, objComparisonTemp.Kod, objComparisonTemp.SpansNr, objComparisonTemp.LT1, objComparisonTemp.LT2, objComparisonTemp.LT3, objComparisonTemp.LT4, objComparisonTemp.G1, objComparisonTemp.G2, objComparisonTemp.G3, objComparisonTemp.B1, objComparisonTemp.B2, objComparisonTemp.H_A,
                objComparisonTemp.H_S, objComparisonTemp.H_GP, objComparisonTemp.H_G, objComparisonTemp.H_Z, objComparisonTemp.H_L, objComparisonTemp.H_D, objComparisonTemp.DPL, objComparisonTemp.A_profile, objComparisonTemp.S_profile, objComparisonTemp.GP_profile, objComparisonTemp.G_profile, objComparisonTemp.Z_profile, objComparisonTemp.L_profile, objComparisonTemp.D_profile);

                // The test is strict, so a variant whose axis length equals the obstacle length is
                // dropped.
                if (objTemp.TotalAxisLenght > totalObstaclesOuterDistans)
                {
                    CreatedSingleVariants.Add(keyName, objTemp);
                    i++;
                }

                // For 3 and 4 spans the main span is LT2, otherwise it is LT1, and the gap to the
                // next row is stepped along that span. For example, a 2-span row with LT1 = 20
                // starts from 20.
                var xPlusFmin = objComparisonTemp.SpansNr == 3 || objComparisonTemp.SpansNr == 4 ? objComparisonTemp.LT2 : objComparisonTemp.LT1;

                // The last row has no successor, so nothing is stepped after it.
                if (q < ImportedBridgeVariantsData.Values.Count - 1)
                {
                    Bridge_Z6_RamZesp_data? objComparisonTemp2 = ImportedBridgeVariantsData.Values.ElementAt(q + 1) as Bridge_Z6_RamZesp_data;

                    // Steps are made only between rows with the same span count, so a change of
                    // count starts a new group. The null-conditional gives false when the next
                    // value is not this data type.
                    if (objComparisonTemp2?.SpansNr == objComparisonTemp.SpansNr)
                    {
                        var dxUN = SettingsService.Instance.Settings.dxUN;

                        double xPlusF = xPlusFmin + dxUN;
                        double xPlusFmax = objComparisonTemp2.SpansNr == 3 || objComparisonTemp2.SpansNr == 4 ? objComparisonTemp2.LT2 : objComparisonTemp2.LT1;
                        var nextRowKey = Helpers.GenerateKeyName(objComparisonTemp2.SpansNr, new double[] { objComparisonTemp2.LT1, objComparisonTemp2.LT2, objComparisonTemp2.LT3, objComparisonTemp2.LT4 });

                        // Both ends are rounded to two decimals so that drift from repeatedly
                        // adding dxUN neither adds nor loses a step. For example, main spans 20
                        // and 23 with dxUN 1 give steps 21 and 22, while 23 fails the test and is
                        // left to the next row.
                        while (Math.Round(xPlusF, 2) < Math.Round(xPlusFmax, 2))
                        {
                            double LT1_tymcz = 0;
                            double LT2_tymcz = 0;

                            int zaokr = 1; //Szerokość przedziału m - zaokrąglenie

                            // Only 1- and 2-span rows get stepped lengths here, rounded to one
                            // decimal (a step of 21.04 becomes 21.0); for other counts LT1 and LT2
                            // stay 0.
                            if (objComparisonTemp.SpansNr == 1)
                            {
                                LT1_tymcz = Math.Round(xPlusF, zaokr);
                            }

                            if (objComparisonTemp.SpansNr == 2)
                            {
                                LT1_tymcz = Math.Round(xPlusF, zaokr);
                                LT2_tymcz = Math.Round(xPlusF, zaokr);
                            }

                            var keyNameC = Helpers.GenerateKeyName(objComparisonTemp.SpansNr, new double[] { LT1_tymcz, LT2_tymcz });

                            // Apart from the stepped lengths, every value, Kod included, comes
                            // from the lower row, and nothing is interpolated for this bridge
                            // type.
                            var objTempC = new Bridge_Z6_RamZesp_data(i, keyNameC, objComparisonTemp.Kod, objComparisonTemp.SpansNr, LT1_tymcz, LT2_tymcz, objComparisonTemp.LT3, objComparisonTemp.LT4, objComparisonTemp.G1, objComparisonTemp.G2, objComparisonTemp.G3, objComparisonTemp.B1, objComparisonTemp.B2, objComparisonTemp.H_A,
                objComparisonTemp.H_S, objComparisonTemp.H_GP, objComparisonTemp.H_G, objComparisonTemp.H_Z, objComparisonTemp.H_L, objComparisonTemp.H_D, objComparisonTemp.DPL, objComparisonTemp.A_profile, objComparisonTemp.S_profile, objComparisonTemp.GP_profile, objComparisonTemp.G_profile, objComparisonTemp.Z_profile, objComparisonTemp.L_profile, objComparisonTemp.D_profile);

                            // The key is checked first because rounding, or a catalogue row with
                            // the same spans, can repeat a key, and Add throws on duplicates. The
                            // next row's own key is left to that row.
                            if (!CreatedSingleVariants.ContainsKey(keyNameC) && keyNameC != nextRowKey && objTempC.TotalAxisLenght > totalObstaclesOuterDistans)
                            {
                                CreatedSingleVariants.Add(keyNameC, objTempC);
                                i++;
                            }

                            // xPlusF advances from its unrounded previous value; only the stored
                            // lengths are rounded.
                            xPlusF += dxUN;
                        }
                    }
                }
            }
        }
    }
}
