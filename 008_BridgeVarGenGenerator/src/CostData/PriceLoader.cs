/*
 * Reads unit prices from an eight-column CSV when constructed, one PriceData per row. Each row is
 * keyed by element type, subtype, component type and material type. Five columns are parsed as
 * enums and checked through Guard, and the price is parsed as a double. Description and source are
 * kept as raw text.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Generator.CostData.CSV;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using System.Collections.Generic;
using System.IO;

namespace BridgeVarGen.Generator.CostData{
    public class PriceLoader
    {
        public Dictionary<string, PriceData> ImportedPriceData { get; set; }
        public string DataCSVfileName { get; set; } = "PriceData.csv";
        /// <summary>
        /// Columns 0 to 7 hold element type, subtype, component, material, description, source,
        /// price and unit.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 8;

        public PriceLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            ImportedPriceData = new Dictionary<string, PriceData>();

            // Starts at 2, so the first two rows are skipped, whereas the consumption loaders skip
            // one.
            for (int i = 2; i < results.Count; i++)
            {
                PriceData data = new();
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out ElementType elTypeEnum), "ERR_INVALID_VALUE",
                    $"PriceData, wiersz {i + 1},. Niepoprawna wartość ElementType: {results[i][0]}.", true);
                data.ElementType = elTypeEnum;
                // The subtype column is parsed into the same ElementType enum as column 0.
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][1], out ElementType elSubTypeEnum), "ERR_INVALID_VALUE",
                    $"PriceData, wiersz {i + 1}. Niepoprawna wartość ElementSubtype: {results[i][1]}", true);
                data.ElementSubtype = elSubTypeEnum;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][2], out ComponentType component), "ERR_INVALID_VALUE",
                    $"PriceData, wiersz {i + 1}. Niepoprawna wartość ComponentType: {results[i][2]}", true);
                data.ComponentType = component;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][3], out MaterialType material), "ERR_INVALID_VALUE",
                    $"PriceData, wiersz {i + 1}. Niepoprawna wartość MaterialType: {results[i][3]}", true);
                data.MaterialType = material;
                data.Description = results[i][4];
                data.PriceSource = results[i][5];
                data.PriceValue = HelpMet.ConvertToDouble(results[i][6]);
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][7], out ConsumptionUnit consumptionUnitEnum), "ERR_INVALID_VALUE",
                    $"PriceData, wiersz {i + 1}. Niepoprawna wartość ConsumptionUnit: {results[i][7]}", true);
                data.ConsumptionUnit = consumptionUnitEnum;

                // For example, RamMono, RamMono, Slab and Concrete give
                // RamMono_RamMono_Slab_Concrete. The first row with a key wins, and later ones are
                // dropped.
                string key = $"{data.ElementType}_{data.ElementSubtype}_{data.ComponentType}_{data.MaterialType}";
                if (!ImportedPriceData.ContainsKey(key))
                    ImportedPriceData.Add(key, data);
            }
        }
    }
}
