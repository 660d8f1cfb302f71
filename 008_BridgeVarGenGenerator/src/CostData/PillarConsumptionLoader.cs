/*
 * Reads pillar consumption rates from a CSV file as soon as the loader is constructed. Each row
 * after the header gives road class, body type and body height. Reinforcing steel rates for body
 * and foundation are copied from columns 3 and 4 into the new data object's Material objects.
 * Unlike the abutment and frame support loaders, no component type is exempt from the mapping
 * check.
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
    public class PillarConsumptionLoader
    {
        public Dictionary<string, PillarConsumptionData> ImportedPillarConsumptionData { get; set; }
        public string DataCSVfileName { get; set; } = "PillarConsumptionData.csv";
        /// <summary>
        /// Covers indices 0 to 4. Raising the highest mapped column means raising this as well.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 5;

        /// <summary>
        /// Only reinforcing steel is mapped. Every other non-concrete material in the data object's
        /// components must have an entry here, or the load throws.
        /// </summary>
        private readonly Dictionary<(ComponentType, MaterialType), int> columnMap = new()
        {
            { (ComponentType.Body, MaterialType.ReinforcingSteel), 3 },
            { (ComponentType.Foundation, MaterialType.ReinforcingSteel), 4 }
        };

        public PillarConsumptionLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            // Rebuilt on every call, so a second read discards earlier entries.
            ImportedPillarConsumptionData = new Dictionary<string, PillarConsumptionData>();

            // Index 0 is the header row.
            for (int i = 1; i < results.Count; i++)
            {
                PillarConsumptionData data = new();
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out RoadClass roadClassEnum), "ERR_INVALID_VALUE",
                    $"PillarConsumptionData, wiersz {i + 1},. Niepoprawna wartość RoadClass: {results[i][0]}.", true);
                data.RoadClass = roadClassEnum;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][1], out SupportBodyType bodyTypeEnum), "ERR_INVALID_VALUE",
                    $"PillarConsumptionData, wiersz {i + 1}. Niepoprawna wartość SupportBodyType: {results[i][1]}", true);
                data.BodyType = bodyTypeEnum;
                // Later formatted with F2 in the key, so 12 becomes 12.00 using the current
                // culture's separator.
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
                            // Any material other than None and Concrete (whose quantity comes
                            // from geometry) without a column mapping makes the whole load fail.
                            if (material.Type != MaterialType.None && material.Type != MaterialType.Concrete)
                                throw new GeneratorException(
                                "ERR_INVALID_DATA",
                                $"PillarEstimation,  wiersz {i + 1}. Dla komponentu '{component.ComponentType}' oraz materiału '{material.Type}' nie odnaleziono pasującej pozycji w słowniku mappera",
                                true);
                        }
                    }
                }
                string key = $"{data.SupportType}_{data.RoadClass}_{data.BodyType}_{data.BodyH:F2}";
                // Duplicate keys are skipped silently, keeping the earliest row.
                if (!ImportedPillarConsumptionData.ContainsKey(key))
                    ImportedPillarConsumptionData.Add(key, data);
            }
        }
    }
}
