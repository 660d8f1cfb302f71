/*
 * Reads frame support consumption rates from a five-column CSV file when the loader is
 * constructed. Each row after the header is parsed into road class, body type and body height.
 * Reinforcing steel rates for body and foundation are then copied into the matching Material
 * objects of the new data object. Entries are keyed by support type, road class, body type and
 * height, and the first row for a key is kept.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Errors;
using BridgeVarGen.Generator.CostData.CSV;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using System;
using System.Collections.Generic;
using System.IO;

namespace BridgeVarGen.Generator.CostData
{
    public class FrameSupportConsumptionLoader
    {
        public Dictionary<string, FrameSupportConsumptionData> ImportedFrameSupportConsumptionData { get; set; }
        public string DataCSVfileName { get; set; } = "FrameSupportConsumptionData.csv";
        /// <summary>
        /// Covers indices 0 to 4. Adding a mapped column beyond 4 requires raising this too.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 5;

        /// <summary>
        /// Reinforcing steel for the body is read from column 3 and for the foundation from column
        /// 4. Columns 0 to 2 hold the row's identifying values.
        /// </summary>
        private readonly Dictionary<(ComponentType, MaterialType), int> columnMap = new()
        {
            { (ComponentType.Body, MaterialType.ReinforcingSteel), 3 },
            { (ComponentType.Foundation, MaterialType.ReinforcingSteel), 4 }
        };

        /// <summary>
        /// The constructor performs the read, so a row that fails validation stops creation of the
        /// loader.
        /// </summary>
        public FrameSupportConsumptionLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            // A fresh dictionary per call, so re-reading drops earlier entries.
            ImportedFrameSupportConsumptionData = new Dictionary<string, FrameSupportConsumptionData>();

            // Row 0 is the header. The row number in messages is i + 1.
            for (int i = 1; i < results.Count; i++)
            {
                FrameSupportConsumptionData data = new();
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out RoadClass roadClassEnum), "ERR_INVALID_VALUE",
                    $"FrameSupportConsumptionData, wiersz {i + 1},. Niepoprawna wartość RoadClass: {results[i][0]}.", true);
                data.RoadClass = roadClassEnum;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][1], out SupportBodyType bodyTypeEnum), "ERR_INVALID_VALUE",
                    $"FrameSupportConsumptionData, wiersz {i + 1}. Niepoprawna wartość SupportBodyType: {results[i][1]}", true);
                data.BodyType = bodyTypeEnum;
                // Height is later formatted with F2 in the key, so 12 becomes 12.00 in the current
                // culture.
                data.BodyH = HelpMet.ConvertToDouble(results[i][2]);

                foreach (var component in data.Components)
                {
                    foreach (var material in component.Materials)
                    {
                        if (columnMap.TryGetValue((component.ComponentType, material.Type), out int columnIndex))
                        {
                            material.Rate = HelpMet.ConvertToDouble(results[i][columnIndex]);
                        }
                        else
                        {
                            // Wing wall and approach slab materials are exempt from needing a
                            // column; every other unmapped material except None and Concrete throws.
                            if ((material.Type != MaterialType.None) && (material.Type != MaterialType.Concrete) && (component.ComponentType != ComponentType.WingWall) && (component.ComponentType != ComponentType.ApproachSlab))
                                throw new GeneratorException(
                                "ERR_INVALID_DATA",
                                $"FrameSupportEstimation,  wiersz {i + 1}. Dla komponentu '{component.ComponentType}' oraz materiału '{material.Type}' nie odnaleziono pasującej pozycji w słowniku mappera",
                                true);
                        }
                    }
                }
                // SupportType is not set by this loader and comes from the data object. Two rows
                // that differ only past the second decimal of BodyH produce the same key.
                string key = $"{data.SupportType}_{data.RoadClass}_{data.BodyType}_{data.BodyH:F2}";
                // Duplicates are dropped silently, keeping the first row in file order.
                if (!ImportedFrameSupportConsumptionData.ContainsKey(key))
                    ImportedFrameSupportConsumptionData.Add(key, data);
            }
        }
    }
}
