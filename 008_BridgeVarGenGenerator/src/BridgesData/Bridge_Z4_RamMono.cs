/*
 * Loads bridge variant rows from a CSV file and expands them into the set of single variants used
 * later. ReadDataFromCSV must run first: it fills ImportedBridgeVariantsData, keyed by span count
 * and LT1 to LT4. PrepareBridgeSingleVariants then reads that dictionary and returns without
 * change when it is null or empty. Otherwise it rebuilds CreatedSingleVariants, keeping each
 * imported row that is long enough and inserting interpolated rows between neighbours with the
 * same span count. Both dictionaries are replaced, not merged, on each call.
 */
using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.Models;
using static BridgeVarGen.Core.HelpMet;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;

namespace BridgeVarGen.Generator.BridgesData
{
    public class Bridge_Z4_RamMono : BridgeBase, IBridge
    {
        /// <summary>
        /// Expected column count handed to the CSV reader; the loop below reads indices 1 to 10, so
        /// column 0 is never used.
        /// </summary>
        public int CSVfileColumnsNr => 11;

        private readonly Models.BridgesData _bridgesData;
        /// <summary>
        /// Resolved under BridgesData/CSV through CsvService.GetCsvPath; it is settable, so another
        /// file can be loaded before ReadDataFromCSV runs.
        /// </summary>
        public string DataCSVfileName {get ; set ; } = "Bridge_Z4_RamMono.csv";

       public Bridge_Z4_RamMono()
        {
            Type =  BridgeType.RamMono;
        }

        public void ReadDataFromCSV()
        {
            List<List<string>> parametersCSV = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("BridgesData", "CSV", DataCSVfileName)), CSVfileColumnsNr);//Omit heder but read next rows when heder (first line) exists
            ImportedBridgeVariantsData = new Dictionary<string, IBridgeData>();
            int nr = 1;

            // Starts at 1 to skip the header row; nr counts rows from 1, so each row's Nr equals
            // i.
            for (int i = 1; i < parametersCSV.Count; i++)
            {
                var _variant = new Bridge_Z4_RamMono_data();
                _variant.Nr = nr;
                _variant.Kod = parametersCSV[i][1];
                // A span count that is not an integer fails the guard with ERR_CSV_VALUE; the
                // message reports row i + 1 because the file's first line counts as row 1, so i =
                // 1 is reported as row 2.
                Guard.IsTrue(int.TryParse(parametersCSV[i][2], out int spansNr),
                    "ERR_CSV_VALUE",
                    $"Plik '{DataCSVfileName}', wiersz {i + 1}, kolumna 'LPR' zawiera niepoprawną wartość.");

                _variant.SpansNr = spansNr; //Number of spans
                _variant.Ls = ConvertToDouble(parametersCSV[i][3]);//field length
                _variant.G1 = ConvertToDouble(parametersCSV[i][4]);//beam position
                _variant.G2 = ConvertToDouble(parametersCSV[i][5]);//beam position
                _variant.G3 = ConvertToDouble(parametersCSV[i][6]);//beam position 
                _variant.G4 = ConvertToDouble(parametersCSV[i][7]);//beam position
                _variant.G5 = ConvertToDouble(parametersCSV[i][8]);//  last beam position
                _variant.G6 = ConvertToDouble(parametersCSV[i][9]);//last beam offset at top of super
                _variant.B = ConvertToDouble(parametersCSV[i][10]);//traffic lane width
                // LT1 to LT4 are not taken from CSV columns here, yet the key built next uses
                // them, so this call has to come before it.
                _variant.CalculateMissingParameters_LT1_LT2_G6_KeyName(true);
                _variant.KeyName = Helpers.GenerateKeyName(_variant.SpansNr, new double[] { _variant.LT1, _variant.LT2, _variant.LT3, _variant.LT4 });
                // Two rows with the same span count and LT1 to LT4 would produce the same key; the
                // guard reports ERR_KEY_DUPLICATE before Add is reached.
                Guard.IsTrue(!ImportedBridgeVariantsData.ContainsKey(_variant.KeyName),
                    "ERR_KEY_DUPLICATE",
                    $"Duplikat klucza '{_variant.KeyName}' w pliku '{DataCSVfileName}'.");
                ImportedBridgeVariantsData.Add(_variant.KeyName, _variant);
                nr++;
            }

        }

        public void PrepareBridgeSingleVariants(double totalObstaclesOuterDistans)
        {
            if (ImportedBridgeVariantsData == null || ImportedBridgeVariantsData.Count == 0)
                return;


            // Rebuilt from scratch on each call; counter becomes each kept variant's Nr and rises
            // only on an add, so kept variants are numbered 1, 2, 3 without gaps.
            CreatedSingleVariants = new Dictionary<string, IBridgeData>();
            int counter = 1;
            //I data have beem read already from csv file - so sort is not needed
            for (int i = 0; i < ImportedBridgeVariantsData.Values.Count; i++)
            {
                // Rows are taken in the order Values returns them, and each row is paired with the
                // next one to fill the gap between their field lengths.
                var tmpBridge = ImportedBridgeVariantsData.Values.ElementAt(i) as Bridge_Z4_RamMono_data;
                // Same key formula as in ReadDataFromCSV, so a kept variant keeps its imported key
                // but gets a new Nr.
                string key = Helpers.GenerateKeyName(tmpBridge.SpansNr, new double[] { tmpBridge.LT1, tmpBridge.LT2, tmpBridge.LT3, tmpBridge.LT4 });
                var _newVariant = new Bridge_Z4_RamMono_data(counter, key, tmpBridge.Kod, tmpBridge.SpansNr,
                     tmpBridge.LT1, tmpBridge.LT2, tmpBridge.LT3, tmpBridge.LT4, tmpBridge.Ls, tmpBridge.G1, tmpBridge.G2,
                    tmpBridge.G3, tmpBridge.G4, tmpBridge.G5, tmpBridge.G6, tmpBridge.B);

                // Strictly greater: a variant whose total axis length equals the obstacles' outer
                // distance is dropped.
                if (_newVariant.TotalAxisLenght > totalObstaclesOuterDistans)
                {
                    // Add the new variant to the dictionary,
                    CreatedSingleVariants.Add(key, _newVariant);
                    counter++; // Increment the counter for each created variant
                }

                double xTmp = tmpBridge.Ls; //Ls - length of the field
                // The last row has no neighbour, so nothing is interpolated after it.
                if (i < ImportedBridgeVariantsData.Values.Count - 1)
                {
                    var tmpBridge2 = ImportedBridgeVariantsData.Values.ElementAt(i + 1) as Bridge_Z4_RamMono_data;
                    // Intermediate steps are made only between two consecutive rows with the same
                    // span count; the null-conditional also covers a failed cast of the next row.
                    if (tmpBridge2?.SpansNr == tmpBridge.SpansNr)
                    {
                        double dx = SettingsService.Instance.Settings.dxUN; //increment for intermediate variants
                        double x = xTmp + dx; //as a start position
                        var nextXTmp = tmpBridge2.Ls;// Ls - length of the field for the next variant
                        // Steps run from Ls + dx up to, but not including, the next row's Ls;
                        // rounding both sides to 2 decimals keeps accumulated float error from
                        // adding an extra step. Example: Ls 10, next Ls 12 and dx 0.5 give x =
                        // 10.5, 11.0 and 11.5.
                        while (Math.Round(x, 2) < Math.Round(nextXTmp, 2))
                        {
                            // Each beam position G1 to G5 is interpolated at x between this row's
                            // and the next row's values, then rounded to 2 decimals.
                            var _decSize1 = Math.Round(Interpoluj(x, xTmp, nextXTmp, tmpBridge.G1, tmpBridge2.G1), 2); //where: (x, x1, x2, y1, y2)
                            var _decSize2 = Math.Round(Interpoluj(x, xTmp, nextXTmp, tmpBridge.G2, tmpBridge2.G2), 2);
                            var _decSize3 = Math.Round(Interpoluj(x, xTmp, nextXTmp, tmpBridge.G3, tmpBridge2.G3), 2);
                            var _decSize4 = Math.Round(Interpoluj(x, xTmp, nextXTmp, tmpBridge.G4, tmpBridge2.G4), 2);
                            var _decSize5 = Math.Round(Interpoluj(x, xTmp, nextXTmp, tmpBridge.G5, tmpBridge2.G5), 2);

                            // Kod and B come from the lower row; this constructor takes x as the
                            // field length and builds the key itself, which is read on the next
                            // line.
                            Bridge_Z4_RamMono_data _newSubVariant = new Bridge_Z4_RamMono_data(counter, tmpBridge.Kod, tmpBridge.SpansNr, x, _decSize1, _decSize2, _decSize3, _decSize4, _decSize5, tmpBridge.B);
                            string _keyName = _newSubVariant.KeyName;
                            // A key already produced, or a sub-variant not longer than the
                            // obstacles' outer distance, is skipped without advancing counter.
                            if (!CreatedSingleVariants.ContainsKey(_keyName)
                            && _newSubVariant.TotalAxisLenght > totalObstaclesOuterDistans)
                            {
                                // Add the new sub-variant to the dictionary,
                                CreatedSingleVariants.Add(_keyName, _newSubVariant);
                                counter++; // Increment the counter for each created sub-variant
                            }
                            x += dx; // Increment the position for the next sub-variant
                        }
                    }
                }
            }
        }
    }
}
