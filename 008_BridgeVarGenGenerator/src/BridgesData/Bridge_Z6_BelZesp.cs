using BridgeVarGen.Generator.BridgesData.CSV;
using BridgeVarGen.Generator.Models;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using static BridgeVarGen.Core.HelpMet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;

namespace BridgeVarGen.Generator.BridgesData
{
   /// <summary>
   /// Steel-concrete composite beam bridge. Intermediate variants are always created for
   /// neighbouring rows with the same span count.
   /// </summary>
   public class Bridge_Z6_BelZesp : BridgeBase, IBridge
    {
        public int CSVfileColumnsNr => 24;

        public string DataCSVfileName { get; set; } = "Bridge_Z6_BelZesp.csv";
        public Bridge_Z6_BelZesp()
        {
            Type = BridgeType.BelZesp;
        }

        public void ReadDataFromCSV()
        {
            List<List<string>> parametersCSV = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("BridgesData", "CSV", DataCSVfileName)), CSVfileColumnsNr); //Omit heder but read next rows when heder (first line) exists
            ImportedBridgeVariantsData = new Dictionary<string, IBridgeData>();
            int nr = 1;

            for (int i = 1; i < parametersCSV.Count; i++)
            {
                var _variant = new Bridge_Z6_BelZesp_data();
                _variant.Nr = nr;
                _variant.Kod = parametersCSV[i][1];
                Guard.IsTrue(int.TryParse(parametersCSV[i][2], out int spansNr),
                    "ERR_CSV_VALUE",
                    $"Plik '{DataCSVfileName}', wiersz {i + 1}, kolumna 'LPR' zawiera niepoprawną wartość.");

                _variant.SpansNr = spansNr; //Number of spans
                _variant.LT1 = ConvertToDouble(parametersCSV[i][3]);//Tp1 offset of the first beam [0]
                _variant.LT2 = ConvertToDouble(parametersCSV[i][4]);//Tp2 offset if the second beam [1]
                _variant.LT3 = ConvertToDouble(parametersCSV[i][5]);//Tp3 offset of the third beam (optional)[2]
                _variant.G1 = ConvertToDouble(parametersCSV[i][6]);//G1-G2 offset if then middle beams [4]
                _variant.G2 = ConvertToDouble(parametersCSV[i][7]);//G1-G2 offset if then middle beams [5]
                _variant.H_A = ConvertToDouble(parametersCSV[i][8]);// height of the end cross beam [9]
                _variant.A_profile = parametersCSV[i][9];// profile of the end cross beam
                _variant.H_S = ConvertToDouble(parametersCSV[i][10]);// height of beam Tp1 at the top of superstructure [10]
                _variant.S_profile = parametersCSV[i][11];// profile of the beam Tp1
                _variant.H_GP = ConvertToDouble(parametersCSV[i][12]);// height of beam Tp2 at the top of superstructure [11]
                _variant.GP_profile = parametersCSV[i][13];// profile of the beam Tp2
                _variant.H_G = ConvertToDouble(parametersCSV[i][14]);// heigt of beam G1-G2 at the list of superstructure [12]
                _variant.G_profile = parametersCSV[i][15];// profile of the beam G1-G2
                _variant.H_Z = ConvertToDouble(parametersCSV[i][16]);// height of optional beam Tp3 at the top of superstructure [13]
                _variant.Z_profile = parametersCSV[i][17];// profile of the beam Tp3
                _variant.H_L = ConvertToDouble(parametersCSV[i][18]);// height of beam LT1 at the top of superstructure [14]
                _variant.L_profile = parametersCSV[i][19];// profile of the beam T1
                _variant.H_D = ConvertToDouble(parametersCSV[i][20]);// height of beam LT2 at the top of superstructure [15]
                _variant.D_profile = parametersCSV[i][21];// profile of the beam T2
                _variant.dHG = ConvertToDouble(parametersCSV[i][22]);// height of deck plate elements [16]
                _variant.DPL = ConvertToDouble(parametersCSV[i][23]);// GL distance between one side of deck and edge of curb
                // LT4 is never read from the CSV, so it keeps whatever value the data class starts
                // with.
                _variant.KeyName = Helpers.GenerateKeyName(_variant.SpansNr, new double[] { _variant.LT1, _variant.LT2, _variant.LT3, _variant.LT4 });
                Guard.IsTrue(!ImportedBridgeVariantsData.ContainsKey(_variant.KeyName),
                    "ERR_KEY_DUPLICATE",
                    $"Duplikat klucza '{_variant.KeyName}' w pliku '{DataCSVfileName}'.",
                    false);
                ImportedBridgeVariantsData.Add(_variant.KeyName, _variant);
                nr++;
            }

        }

        public void PrepareBridgeSingleVariants(double totalObstaclesOuterDistans)
        {
            if (ImportedBridgeVariantsData == null || ImportedBridgeVariantsData.Count == 0)
                return;


            CreatedSingleVariants = new Dictionary<string, IBridgeData>();
            int counter = 1;
            //I data have beem read already from csv file - so sort is not needed
            for (int i = 0; i < ImportedBridgeVariantsData.Values.Count; i++)
            {
                var tmpBridge = ImportedBridgeVariantsData.Values.ElementAt(i) as Bridge_Z6_BelZesp_data;
                string key = Helpers.GenerateKeyName(tmpBridge.SpansNr, new double[] { tmpBridge.LT1, tmpBridge.LT2, tmpBridge.LT3, tmpBridge.LT4 });
                var _newVariant = new Bridge_Z6_BelZesp_data(counter, key, tmpBridge.Kod, tmpBridge.SpansNr,
                     tmpBridge.LT1, tmpBridge.LT2, tmpBridge.LT3, tmpBridge.LT4, tmpBridge.G1, tmpBridge.G2, tmpBridge.dHG, tmpBridge.H_A, tmpBridge.H_S, tmpBridge.H_GP, tmpBridge.H_G, tmpBridge.H_Z, tmpBridge.H_L, tmpBridge.H_D, tmpBridge.DPL,
                     tmpBridge.A_profile, tmpBridge.S_profile, tmpBridge.GP_profile, tmpBridge.G_profile, tmpBridge.Z_profile, tmpBridge.L_profile, tmpBridge.D_profile);

                if (_newVariant.TotalAxisLenght > totalObstaclesOuterDistans)
                {
                // Add the new variant to the dictionary,
                CreatedSingleVariants.Add(key, _newVariant);
                counter++; // Increment the counter for each created variant
                }
                // Create intermediate variants

                double xTmp = tmpBridge.SpansNr == 3 | tmpBridge.SpansNr == 4 ? tmpBridge.LT2 : tmpBridge.LT1;
                if (i < ImportedBridgeVariantsData.Values.Count - 1)
                {
                    var tmpBridge2 = ImportedBridgeVariantsData.Values.ElementAt(i + 1) as Bridge_Z6_BelZesp_data;
                    if (tmpBridge2?.SpansNr == tmpBridge.SpansNr)
                    {
                        double dx = SettingsService.Instance.Settings.dxUN; //increment for intermediate variants
                        double x = xTmp + dx; //as a start position
                        var nextXTmpL = tmpBridge2.SpansNr == 3 | tmpBridge2.SpansNr == 4 ? tmpBridge2.LT2 : tmpBridge2.LT1;
                        string nextRowKey = Helpers.GenerateKeyName(tmpBridge2.SpansNr, new double[] { tmpBridge2.LT1, tmpBridge2.LT2, tmpBridge2.LT3, tmpBridge2.LT4 });
                        double factorSideSpans = SettingsService.Instance.Settings.factorSideSpans; // factor of the side span relative to the middle span
                        // Stops before the next row's driving span, rounded to 2 decimals, because
                        // that row adds its own variant.
                        while (Math.Round(x, 2) < Math.Round(nextXTmpL, 2))
                        {
                            var _decSize1 = 0.0;
                            var _decSize2 = 0.0;
                            var _decSize3 = 0.0;
                            var _decSize4 = 0.0;

                            int digits = 1;
                            if (tmpBridge.SpansNr == 1)
                            {
                                _decSize1 = Math.Round(x, digits);
                            }
                            if (tmpBridge.SpansNr == 2)
                            {
                                _decSize1 = Math.Round(x, digits);
                                _decSize2 = Math.Round(x, digits);
                            }
                            // For 3 spans, the side spans are factorSideSpans times x and the
                            // middle span is x. Example: x 30 with factor 0.75 gives 22.5, 30,
                            // 22.5.
                            if (tmpBridge.SpansNr == 3)
                            {
                                _decSize1 = Math.Round(factorSideSpans * x, digits);
                                _decSize2 = Math.Round(x, digits);
                                _decSize3 = Math.Round(factorSideSpans * x, digits);
                            }
                            // For 4 spans, both inner spans equal x and both outer spans are
                            // scaled.
                            if (tmpBridge.SpansNr == 4)
                            {
                                _decSize1 = Math.Round(factorSideSpans * x, digits);
                                _decSize2 = Math.Round(x, digits);
                                _decSize3 = Math.Round(x, digits);
                                _decSize4 = Math.Round(factorSideSpans * x, digits);
                            }
                            string _newKeyName = Helpers.GenerateKeyName(tmpBridge.SpansNr, new double[] { _decSize1, _decSize2, _decSize3, _decSize4 });

                            // Profiles and heights are copied from the lower row and are not
                            // interpolated.
                            Bridge_Z6_BelZesp_data _newSubVariant = new Bridge_Z6_BelZesp_data(counter, _newKeyName, tmpBridge.Kod, tmpBridge.SpansNr, _decSize1, _decSize2, _decSize3, _decSize4, tmpBridge.G1, tmpBridge.G2, tmpBridge.dHG, tmpBridge.H_A, tmpBridge.H_S, tmpBridge.H_GP, tmpBridge.H_G, tmpBridge.H_Z, tmpBridge.H_L, tmpBridge.H_D, tmpBridge.DPL,
                                 tmpBridge.A_profile, tmpBridge.S_profile, tmpBridge.GP_profile, tmpBridge.G_profile, tmpBridge.Z_profile, tmpBridge.L_profile, tmpBridge.D_profile);

                            // The length filter matches the base variants. A key already made, or
                            // the next row's own key (a step just below it rounds to it), is
                            // skipped and does not advance counter.
                            if (!CreatedSingleVariants.ContainsKey(_newKeyName) && _newKeyName != nextRowKey
                            && _newSubVariant.TotalAxisLenght > totalObstaclesOuterDistans)
                            {
                            // Add the new sub-variant to the dictionary,
                            CreatedSingleVariants.Add(_newKeyName, _newSubVariant);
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
