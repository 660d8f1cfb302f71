/*
 * Reads abutment consumption rates from a CSV file into a dictionary as soon as the loader is
 * constructed. Each row after the header is parsed into road class, body type and body height. The
 * loader then walks the components and materials that the new data object already holds, and
 * copies the reinforcing steel rates for body and foundation from fixed columns. Rows are stored
 * under a text key, and the first row for a key wins.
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
    public class AbutmentConsumptionLoader
    {
        public Dictionary<string, AbutmentConsumptionData> ImportedAbutmentConsumptionData { get; set; }
        public string DataCSVfileName { get; set; } = "AbutmentConsumptionData.csv";
        /// <summary>
        /// Column count passed to the CSV reader. It must cover the highest index read below, which
        /// is 4 from columnMap.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 5;

        /// <summary>
        /// Maps a (component, material) pair to the CSV column holding its rate. Pairs not listed
        /// get no rate from this file.
        /// </summary>
        private readonly Dictionary<(ComponentType, MaterialType), int> columnMap = new()
        {
            { (ComponentType.Body, MaterialType.ReinforcingSteel), 3 },
            { (ComponentType.Foundation, MaterialType.ReinforcingSteel), 4 }
        };

        /// <summary>
        /// Reading runs in the constructor, so any failure while reading surfaces at creation, and
        /// ImportedAbutmentConsumptionData is ready right after.
        /// </summary>
        public AbutmentConsumptionLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            // Recreated on every call, so calling ReadDataFromCSV again replaces earlier results
            // instead of merging with them.
            ImportedAbutmentConsumptionData = new Dictionary<string, AbutmentConsumptionData>();

            // Starts at 1 to skip the header row. In messages, i + 1 is the row's one-based
            // position.
            for (int i = 1; i < results.Count; i++)
            {
                AbutmentConsumptionData data = new();
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out RoadClass roadClassEnum), "ERR_INVALID_VALUE",
                    $"AbutmentEstimation, wiersz {i + 1}. Niepoprawna wartość RoadClass: {results[i][0]}", true);
                data.RoadClass = roadClassEnum;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][1], out SupportBodyType bodyTypeEnum), "ERR_INVALID_VALUE",
                    $"AbutmaentEstimation, wiersz {i + 1}. Niepoprawna wartość SupportBodyType: {results[i][1]}", true);
                data.BodyType = bodyTypeEnum;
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
                            // Wing walls and approach slabs get no rate from this file, and None
                            // and Concrete (its quantity comes from geometry) need none; any other
                            // pair missing from the map fails the load.
                            if ((material.Type != MaterialType.None) && (material.Type != MaterialType.Concrete) && (component.ComponentType != ComponentType.WingWall) && (component.ComponentType != ComponentType.ApproachSlab))
                                throw new GeneratorException(
                                "ERR_INVALID_DATA",
                                $"AbutmentEstimation, wiersz {i + 1}. Dla komponentu '{component.ComponentType}' oraz materiału '{material.Type}' nie odnaleziono pasującej pozycji w słowniku mappera",
                                true);
                        }
                    }
                }
                // A BodyH of 6.5 becomes 6.50 with the current culture's decimal separator, so
                // lookups must build the key the same way. SupportType is not assigned here, so it
                // comes from the data object.
                string key = $"{data.SupportType}_{data.RoadClass}_{data.BodyType}_{data.BodyH:F2}";
                // A later row with the same key is skipped without error, so the earliest row
                // stays.
                if (!ImportedAbutmentConsumptionData.ContainsKey(key))
                    ImportedAbutmentConsumptionData.Add(key, data);
            }
        }
    }
}
