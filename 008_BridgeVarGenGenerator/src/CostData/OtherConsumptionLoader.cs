/*
 * Reads one consumption rate per component type from a two-column CSV when constructed, keyed by
 * the component type's name.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Generator.CostData.CSV;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using System.Collections.Generic;
using System.IO;

namespace BridgeVarGen.Generator.CostData{
    public class OtherConsumptionLoader
    {
        public Dictionary<string, OtherConsumptionData> ImportedOtherConsumptionData { get; set; }
        public string DataCSVfileName { get; set; } = "OtherConsumptionData.csv";
        /// <summary>
        /// Two columns: the component type at index 0 and the rate at index 1.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 2;

        public OtherConsumptionLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            ImportedOtherConsumptionData = new Dictionary<string, OtherConsumptionData>();

            // Row 0 is the header. A component type that fails to parse is reported through Guard
            // with ERR_INVALID_VALUE.
            for (int i = 1; i < results.Count; i++)
            {
                OtherConsumptionData data = new();
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out ComponentType componentTypeEnum), "ERR_INVALID_VALUE",
                    $"OtherConsumptionData, wiersz {i + 1}. Niepoprawna wartość ComponentType: {results[i][0]}.", true);
                data.ComponentType = componentTypeEnum;
                data.Rate = HelpMet.ConvertToDouble(results[i][1]);
               
                // The key is just the enum name, such as Slab, so a second row for the same type
                // is skipped and the first rate stands.
                string key = $"{data.ComponentType}";
                if (!ImportedOtherConsumptionData.ContainsKey(key))
                    ImportedOtherConsumptionData.Add(key, data);
            }
        }
    }
}
