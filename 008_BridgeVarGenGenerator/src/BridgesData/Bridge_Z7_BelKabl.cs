/*
 * Loads an 8-column catalogue CSV of span counts, up to four span lengths and a G3 value into
 * ImportedBridgeVariantsData, then expands it into CreatedSingleVariants for a given obstacle
 * length. ReadDataFromCSV must run first, since PrepareBridgeSingleVariants returns at once on a
 * null or empty import. Catalogue rows are copied when they are long enough. Between consecutive
 * rows with equal span count, intermediate variants are stepped by dxUN along the main span, with
 * side spans scaled by factorSideSpans and G3 derived from the two rows.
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
    public class Bridge_Z7_BelKabl : BridgeBase, IBridge
    {
        /// <summary>
        /// Number of columns in csv file.
        /// </summary>
        public int CSVfileColumnsNr => 8;
        /// <summary>
        /// The name is settable and is used both to locate the file and in every Guard message.
        /// </summary>
        public string DataCSVfileName { get; set; } = "Bridge_Z7_BelKabl.csv";
        public Bridge_Z7_BelKabl() { Type = BridgeType.BelKabl; }
        
        public void ReadDataFromCSV()
        {
            // The path is built under BridgesData/CSV and resolved by CsvService, and the reader
            // is told to expect 8 columns.
            var allCSVvalues = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("BridgesData", "CSV", DataCSVfileName)), CSVfileColumnsNr);

            // A fresh dictionary replaces any earlier import, so a second call reloads rather than
            // appends.
            ImportedBridgeVariantsData = new Dictionary<string, IBridgeData>();

            var i = 1;
            // Row 0 and column 0 are never read. Since i rises once per row, Nr equals the row
            // index.
            for (int row = 1; row < allCSVvalues.Count; row++)
            {
                var obj = new Bridge_Z7_BelKabl_data();
                obj.Nr = i;
                obj.Kod = allCSVvalues[row][1];
                int spansNr;
                // LPR (column 2) must parse as an integer, and the message gives the one-based
                // line, row + 1.
                Guard.IsTrue(
                    int.TryParse(allCSVvalues[row][2], out spansNr),
                    "ERR_CSV_VALUE",
                    $"Plik '{DataCSVfileName}', wiersz {row + 1}, kolumna 'LPR' zawiera niepoprawną wartość.",
                    isCritical: true);
                obj.SpansNr = spansNr;
                // Columns 3 to 6 are LT1 to LT4 in order and column 7 is G3, all read through
                // ConvertToDouble.
                obj.LT1 = allCSVvalues[row][3].ConvertToDouble();
                obj.LT2 = allCSVvalues[row][4].ConvertToDouble();
                obj.LT3 = allCSVvalues[row][5].ConvertToDouble();
                obj.LT4 = allCSVvalues[row][6].ConvertToDouble();
                obj.G3 = allCSVvalues[row][7].ConvertToDouble();

                // G3 is not part of the key, so two rows differing only in G3 collide here.
                obj.KeyName = Helpers.GenerateKeyName(obj.SpansNr, new double[] { obj.LT1, obj.LT2, obj.LT3, obj.LT4 });

                // Duplicates are reported before Dictionary.Add, which throws on an existing key.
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

            // Each call starts from an empty result, and i numbers kept variants consecutively
            // from 1.
            CreatedSingleVariants = new Dictionary<string, IBridgeData>();

            var i = 1;
            for (int q = 0; q < ImportedBridgeVariantsData.Values.Count; q++)
            {
                // Values are walked by position so that row q can be paired with the entry at q+1,
                // taking the order of Values as catalogue order.
                Bridge_Z7_BelKabl_data? objComparisonTemp = ImportedBridgeVariantsData.Values.ElementAt(q) as Bridge_Z7_BelKabl_data;

                var keyName = Helpers.GenerateKeyName(objComparisonTemp.SpansNr, new double[] { objComparisonTemp.LT1, objComparisonTemp.LT2, objComparisonTemp.LT3, objComparisonTemp.LT4 });
                // The copy keeps all catalogue values but takes i as its Nr.
                var objTemp = new Bridge_Z7_BelKabl_data(i, keyName, objComparisonTemp.Kod, objComparisonTemp.SpansNr, objComparisonTemp.LT1, objComparisonTemp.LT2, objComparisonTemp.LT3, objComparisonTemp.LT4, objComparisonTemp.G3);
                
                // A catalogue row is kept only if its total axis length strictly exceeds the
                // obstacles plus their safety zones, and if the previous row's last step has not
                // already rounded to its key.
                if (!CreatedSingleVariants.ContainsKey(keyName) && objTemp.TotalAxisLenght > totalObstaclesOuterDistans)
                {
                    CreatedSingleVariants.Add(keyName, objTemp);
                    i++;
                }

                // The main span is LT2 for 3 and 4 spans and LT1 otherwise; it is also the lower
                // end of the interpolation range.
                var xPlusFmin = objComparisonTemp.SpansNr == 3 || objComparisonTemp.SpansNr == 4 ? objComparisonTemp.LT2 : objComparisonTemp.LT1;

                // The last row has no successor, so no steps follow it.
                if (q < ImportedBridgeVariantsData.Values.Count - 1)
                {
                    Bridge_Z7_BelKabl_data? objComparisonTemp2 = ImportedBridgeVariantsData.Values.ElementAt(q + 1) as Bridge_Z7_BelKabl_data;

                    // Only rows with equal span counts are bridged; the null-conditional gives
                    // false when the next value is not this data type.
                    if (objComparisonTemp2?.SpansNr == objComparisonTemp.SpansNr)
                    {
                        var dxUN = SettingsService.Instance.Settings.dxUN;

                        // Stepping starts one dxUN above the lower row, while xPlusFmin stays at
                        // the lower row's main span. For example, with 20 and 30 and dxUN 1, step
                        // 21 gives G3 10% of the way.
                        double xPlusF = xPlusFmin + dxUN;
                        double xPlusFmax = objComparisonTemp2.SpansNr == 3 || objComparisonTemp2.SpansNr == 4 ? objComparisonTemp2.LT2 : objComparisonTemp2.LT1;

                        // This factor scales the main span to give the outer spans of 3- and
                        // 4-span variants.
                        var factorSideSpans = SettingsService.Instance.Settings.factorSideSpans;

                        // Both ends are rounded to two decimals so that accumulated dxUN drift
                        // does not add a step. For example, spans 20 and 23 with dxUN 1 step at 21
                        // and 22, leaving 23 to the next row.
                        while (Math.Round(xPlusF, 2) < Math.Round(xPlusFmax, 2))
                        {

                            double LT1_tymcz = 0;
                            double LT2_tymcz = 0;
                            double LT3_tymcz = 0;
                            double LT4_tymcz = 0;

                            int zaokr = 1; //Szerokość przedziału m - zaokrąglenie

                            // One span uses the step alone and two spans repeat it. Three spans
                            // put it in the middle between scaled side spans, and four put it in
                            // both inner spans with scaled outer ones. For example, factor 0.8 and
                            // step 25 give 3 spans of 20.0/25.0/20.0.
                            if (objComparisonTemp.SpansNr == 1)
                            {
                                LT1_tymcz = Math.Round(xPlusF, zaokr);
                            }
                            else if (objComparisonTemp.SpansNr == 2)
                            {
                                LT1_tymcz = Math.Round(xPlusF, zaokr);
                                LT2_tymcz = Math.Round(xPlusF, zaokr);
                            }
                            else if (objComparisonTemp.SpansNr == 3)
                            {
                                LT1_tymcz = Math.Round(factorSideSpans * xPlusF, zaokr);
                                LT2_tymcz = Math.Round(xPlusF, zaokr);
                                LT3_tymcz = Math.Round(factorSideSpans * xPlusF, zaokr);
                            }
                            else if (objComparisonTemp.SpansNr == 4)
                            {
                                LT1_tymcz = Math.Round(factorSideSpans * xPlusF, zaokr);
                                LT2_tymcz = Math.Round(xPlusF, zaokr);
                                LT3_tymcz = Math.Round(xPlusF, zaokr);
                                LT4_tymcz = Math.Round(factorSideSpans * xPlusF, zaokr);
                            }

                            // The key uses the lengths rounded to one decimal, so a dxUN below 0.1
                            // can give neighbouring steps the same key.
                            var keyNameC = Helpers.GenerateKeyName(objComparisonTemp.SpansNr, new double[] { LT1_tymcz, LT2_tymcz, LT3_tymcz, LT4_tymcz });

                            // G3 comes from HelpMet.Interpoluj, using the unrounded step between
                            // the two rows' main spans and their G3 values, and is then rounded to
                            // two decimals.
                            var G3_tymcz = Math.Round(HelpMet.Interpoluj(xPlusF, xPlusFmin, xPlusFmax, objComparisonTemp.G3, objComparisonTemp2.G3), 2);
                            var objTempC = new Bridge_Z7_BelKabl_data(i, keyNameC, objComparisonTemp.Kod, objComparisonTemp.SpansNr, LT1_tymcz, LT2_tymcz, LT3_tymcz, LT4_tymcz, G3_tymcz);
                            // The first variant with a given key is kept, and later steps that
                            // round to the same spans are skipped rather than replacing it. The
                            // length test is strict, as for catalogue rows.
                            if (!CreatedSingleVariants.ContainsKey(keyNameC) && objTempC.TotalAxisLenght > totalObstaclesOuterDistans)
                            {
                                CreatedSingleVariants.Add(keyNameC, objTempC);
                                i++;
                            }
                            // The next step builds on the unrounded value; only the stored lengths
                            // are rounded.
                            xPlusF += dxUN;
                        }
                    }
                }
            }
        }
    }
}
