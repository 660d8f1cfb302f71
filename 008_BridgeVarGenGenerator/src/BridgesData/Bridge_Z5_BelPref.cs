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
  /// Prestressed beam bridge. Spans LT1 to LT4 are read directly from the CSV.
  /// </summary>
  public class Bridge_Z5_BelPref:BridgeBase, IBridge
    {
        public int CSVfileColumnsNr => 16;

        public string DataCSVfileName { get; set; } = "Bridge_Z5_BelPref.csv";

        /// <summary>
        /// While this is false, only the rows from the CSV are used and no interpolated variants
        /// are made.
        /// </summary>
        private bool CreateIntermediateVariants = false;//nie ma wariantów pośrednich!

        public Bridge_Z5_BelPref()
        {
            Type = BridgeType.BelPref;
        }

        public void ReadDataFromCSV()
        {
            List<List<string>> parametersCSV = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("BridgesData", "CSV", DataCSVfileName)), CSVfileColumnsNr);//Omit heder but read next rows when heder (first line) exists
            ImportedBridgeVariantsData = new Dictionary<string, IBridgeData>();
            int nr = 1;

            for (int i = 1; i < parametersCSV.Count; i++)
            {
                var _variant = new Bridge_Z5_BelPref_data();
                _variant.Nr = nr;
                _variant.Kod = parametersCSV[i][1];

                Guard.IsTrue(int.TryParse(parametersCSV[i][2], out int spansNr),
                    "ERR_CSV_VALUE",
                    $"Plik '{DataCSVfileName}', wiersz {i + 1}, kolumna 'LPR' zawiera niepoprawną wartość.");
                _variant.SpansNr = spansNr; //Number of spans
                _variant.LT1 = ConvertToDouble(parametersCSV[i][3]);//Tp1 offset of the first T1 beam
                _variant.LT2 = ConvertToDouble(parametersCSV[i][4]);//Tp2 offset of the second T2 beam
                _variant.LT3 = ConvertToDouble(parametersCSV[i][5]);//Tp3 offset of the third T3 beam
                _variant.LT4 = ConvertToDouble(parametersCSV[i][6]);//Tp4 offset of the fourth T4 beam
                _variant.BTS = parametersCSV[i][7]; //BBS prestressed beam width at top of super
                _variant.BTW = parametersCSV[i][8]; //BBW prestresed beam width at the bottom
                // Called after BTS and BTW are set, which are the values it can read.
                _variant.SetIfBelkiT();
                _variant.H1S = ConvertToDouble(parametersCSV[i][9]);//H1S heights of the preestressed beam at the top of super
                _variant.H1W = ConvertToDouble(parametersCSV[i][10]);//H1W heights of the preestressed beam at the top of wall
                _variant.DPL = ConvertToDouble(parametersCSV[i][11]);//GL distance between one side of deck and edge of curb
                _variant.H2S = ConvertToDouble(parametersCSV[i][12]);//height of the deck plate at the top of super (il-React)
                _variant.H2W = ConvertToDouble(parametersCSV[i][13]);//height of the deck plate elements at the top of wall (il-React)
                _variant.G1 = ConvertToDouble(parametersCSV[i][14]);
                _variant.G2 = ConvertToDouble(parametersCSV[i][15]);
                _variant.KeyName = Helpers.GenerateKeyName(_variant.SpansNr, new double[] { _variant.LT1, _variant.LT2, _variant.LT3, _variant.LT4 });
                // With false passed here, the handling of duplicates may differ from
                // Bridge_Z4_RamMono.
                Guard.IsTrue(!ImportedBridgeVariantsData.ContainsKey(_variant.KeyName),
                    "ERR_KEY_DUPLICATE",
                    $"Duplikat klucza '{_variant.KeyName}' w pliku '{DataCSVfileName}'.",
                    false);
                ImportedBridgeVariantsData.Add(_variant.KeyName, _variant);
                nr++;
            }
            
        }

        /// <summary>
        /// Same filtering and numbering rules as in the frame bridge. The intermediate branch is
        /// guarded by CreateIntermediateVariants.
        /// </summary>
        public void PrepareBridgeSingleVariants(double totalObstaclesOuterDistans)
        {
            if (ImportedBridgeVariantsData == null || ImportedBridgeVariantsData.Count == 0)
            {
                return;
            }
            {
                CreatedSingleVariants = new Dictionary<string, IBridgeData>();
                int counter = 1;
                //I data have beem read already from csv file - so sort is not needed
                for (int i = 0; i < ImportedBridgeVariantsData.Values.Count; i++)
                {
                    var tmp_bridge = ImportedBridgeVariantsData.Values.ElementAt(i) as Bridge_Z5_BelPref_data;
                    string _keyName = Helpers.GenerateKeyName(tmp_bridge.SpansNr, new double[] { tmp_bridge.LT1, tmp_bridge.LT2, tmp_bridge.LT3, tmp_bridge.LT4 });
                    var _newVariant = new Bridge_Z5_BelPref_data(counter, _keyName, tmp_bridge.Kod, tmp_bridge.SpansNr, tmp_bridge.LT1, tmp_bridge.LT2, tmp_bridge.LT3, tmp_bridge.LT4,
                        tmp_bridge.BTS, tmp_bridge.BTW, tmp_bridge.H1S, tmp_bridge.H1W, tmp_bridge.DPL,
                        tmp_bridge.H2S, tmp_bridge.H2W, tmp_bridge.G1, tmp_bridge.G2);


                    if (_newVariant.TotalAxisLenght > totalObstaclesOuterDistans)
                    {
                    // Add the new variant to the dictionary,
                    CreatedSingleVariants.Add(_keyName, _newVariant);
                    counter++; // Increment the counter for each created variant
                    }

                    if (CreateIntermediateVariants)
                    { //------------  CreateIntermediateVariants------------------------------------
                     //in case when spans number 3 or 4 side span T2, L2 are used, otherwise T1, L1 
                        double xTmp = tmp_bridge.SpansNr == 3 | tmp_bridge.SpansNr == 4 ? tmp_bridge.LT2 : tmp_bridge.LT1;//Lp - length or CSV record (size parameter - field)
                        if (i < ImportedBridgeVariantsData.Values.Count - 1)
                        {
                            var tmp_bridge2 = ImportedBridgeVariantsData.Values.ElementAt(i + 1) as Bridge_Z5_BelPref_data;
                            if (tmp_bridge2?.SpansNr == tmp_bridge.SpansNr)
                            {
                                double dx = SettingsService.Instance.Settings.dxUN; // increment for intermediate variants
                                double x = xTmp + dx; // as a start position
                                double nextXTmpL = tmp_bridge2.SpansNr == 3 | tmp_bridge2.SpansNr == 4 ? tmp_bridge2.LT2 : tmp_bridge2.LT1;
                                double factorSideSpans = SettingsService.Instance.Settings.factorSideSpans; // factor of the side span relative to the middle span
                                while (Math.Round(x, 2) < Math.Round(nextXTmpL, 2))
                                {
                                    var _decSize1 = 0.0;
                                    var _decSize2 = 0.0;
                                    var _decSize3 = 0.0;
                                    var _decSize4 = 0.0;

                                    // Span lengths are rounded to 1 decimal, so a dx smaller than
                                    // 0.1 can produce repeated keys, and those are skipped.
                                    int digits = 1;
                                    if (tmp_bridge.SpansNr == 1)
                                    {
                                        _decSize1 = Math.Round(x, digits);
                                    }
                                    if (tmp_bridge.SpansNr == 2)
                                    {
                                        _decSize1 = Math.Round(x, digits);
                                        _decSize2 = Math.Round(x, digits);
                                    }
                                    if (tmp_bridge.SpansNr == 3)
                                    {
                                        // Example: x 20 with factorSideSpans 0.8 gives spans 16,
                                        // 20, 16.
                                        _decSize1 = Math.Round(factorSideSpans * x, digits);
                                        _decSize2 = Math.Round(x, digits);
                                        _decSize3 = Math.Round(factorSideSpans * x, digits);
                                    }
                                    if (tmp_bridge.SpansNr == 4)
                                    {
                                        _decSize1 = Math.Round(factorSideSpans * x, digits);
                                        _decSize2 = Math.Round(x, digits);
                                        _decSize3 = Math.Round(x, digits);
                                        _decSize4 = Math.Round(factorSideSpans * x, digits);
                                    }
                                    string _newKeyName = Helpers.GenerateKeyName(tmp_bridge.SpansNr, new double[] { _decSize1, _decSize2, _decSize3, _decSize4 });
                                    // Apart from the spans, every value is copied from the lower
                                    // row and none is interpolated.
                                    Bridge_Z5_BelPref_data _newSubVariant = new Bridge_Z5_BelPref_data(counter, _newKeyName, tmp_bridge.Kod, tmp_bridge.SpansNr, _decSize1, _decSize2, _decSize3, _decSize4,
                                                                 tmp_bridge.BTS, tmp_bridge.BTW, tmp_bridge.H1S, tmp_bridge.H1W, tmp_bridge.DPL,
                                                                 tmp_bridge.H2S, tmp_bridge.H2W, tmp_bridge.G1, tmp_bridge.G2);

                                    if (!CreatedSingleVariants.ContainsKey(_newKeyName)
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
                    } // ^^^^^^^^^^^^^^^^^  intermiediate variants
                }
            }
        }

    }

}
