/*
 * Reads superstructure consumption rates from a six-column CSV when the loader is constructed.
 * Each row after the header gives bridge type, road class, span count and total length. The bridge
 * type is converted to an ElementType to construct the data object. Reinforcing and prestressing
 * steel rates for each beam or slab component are then copied into its Material objects, and rows
 * are stored under a key, first row winning.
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
    public class SuperstructureConsumptionLoader
    {
        public Dictionary<string, SuperstructureConsumptionData> ImportedSuperstructureConsumptionData { get; set; }
        public string DataCSVfileName { get; set; } = "SuperstructureConsumptionData.csv";
        public int CSVfileColumnsNr { get; set; } = 6;

        /// <summary>
        /// Reinforcing steel is read from column 4 and prestressing steel from column 5 for every
        /// beam type. A component type absent here gets no steel rate.
        /// </summary>
        private readonly Dictionary<(ComponentType, MaterialType), int> columnMap = new()
        {
            { (ComponentType.RCBeam, MaterialType.ReinforcingSteel), 4 },
            { (ComponentType.PrestressedBeam, MaterialType.ReinforcingSteel), 4 },
            { (ComponentType.PrestressedBeam, MaterialType.PrestressingSteel), 5 },
            { (ComponentType.PostTensionedBeam, MaterialType.ReinforcingSteel), 4 },
            { (ComponentType.PostTensionedBeam, MaterialType.PrestressingSteel), 5 },
            { (ComponentType.Slab, MaterialType.ReinforcingSteel), 4 }
        };

        public SuperstructureConsumptionLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            string filePath = CsvService.GetCsvPath(Path.Combine("CostData", "CSV", DataCSVfileName));
            List<List<string>> results = Helpers.GiveCSVreadingResults(filePath, CSVfileColumnsNr);
            ImportedSuperstructureConsumptionData = new Dictionary<string, SuperstructureConsumptionData>();

            for (int i = 1; i < results.Count; i++)
            {
                // The bridge type is parsed before the data object exists, because its constructor
                // takes the matching ElementType.
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][0], out BridgeType bridgeTypeEnum), "ERR_INVALID_VALUE",
                    $"SuperstructureConsumprionData, wiersz {i + 1}. Niepoprawna wartość BridgeType: {results[i][0]}.", true);
                SuperstructureConsumptionData data = new(ConvertBridgeTypeToElementType(bridgeTypeEnum));
                data.BridgeType = bridgeTypeEnum;
                Guard.IsTrue(HelpMet.TryConvertToEnum(results[i][1], out RoadClass roadClassEnum), "ERR_INVALID_VALUE",
                    $"SuperstructureConsumprionData, wiersz {i + 1}. Niepoprawna wartość RoadClass: {results[i][1]}.", true);
                data.RoadClass = roadClassEnum;
                // int.TryParse accepts only whole numbers, so a cell such as 3.0 or an empty cell
                // fails this check.
                Guard.IsTrue(int.TryParse(results[i][2], out int spansNum), "ERR_INVALID_VALUE",
                    $"SuperstructureConsumprionData, wiersz {i + 1}. Niepoprawna wartość SpansNum: {results[i][2]}.", true);
                data.SpansNum = spansNum;
                data.Ltot = HelpMet.ConvertToDouble(results[i][3]);

                foreach (var component in data.Components)
                {
                    foreach (var material in component.Materials)
                    {
                        if (columnMap.TryGetValue((component.ComponentType, material.Type), out int columnIndex))
                        {
                            material.Rate = HelpMet.ConvertToDouble(results[i][columnIndex]);
                        }
                        else if ((material.Type != MaterialType.None) && (material.Type != MaterialType.StructuralSteel) && (material.Type != MaterialType.Concrete))
                        {
                            // Concrete, StructuralSteel and None pass without a column, so a steel
                            // beam's StructuralSteel needs nothing from this file. Any other
                            // unmapped material aborts the whole load.
                            throw new GeneratorException(
                                "ERR_INVALID_DATA",
                                $"SuperstructureEstimation,  wiersz {i + 1}. Dla komponentu '{component.ComponentType}' oraz materiału '{material.Type}' nie odnaleziono pasującej pozycji w słowniku mappera",
                                true);
                        }
                    }
                }
                // For example, a BelPref row with 3 spans and Ltot 45 gives BelPref_<road
                // class>_3_45.00, using the current culture's decimal separator.
                string key = $"{data.BridgeType}_{data.RoadClass}_{data.SpansNum}_{data.Ltot:F2}";
                if (!ImportedSuperstructureConsumptionData.ContainsKey(key))
                    ImportedSuperstructureConsumptionData.Add(key, data);
            }
        }
        /// <summary>
        /// Maps each of the five supported bridge types to the ElementType of the same name. Any
        /// other value throws ERR_INVALID_TYPE.
        /// </summary>
        private ElementType ConvertBridgeTypeToElementType(BridgeType bridgeType)
        {
            return bridgeType switch
            {
                BridgeType.RamMono => ElementType.RamMono,
                BridgeType.BelPref => ElementType.BelPref,
                BridgeType.RamZesp => ElementType.RamZesp,
                BridgeType.BelZesp => ElementType.BelZesp,
                BridgeType.BelKabl => ElementType.BelKabl,
                _ => throw new GeneratorException("ERR_INVALID_TYPE", $"SuperstructureEstimation. Nieobsługiwana wartość BridgeType: {bridgeType}", false)
            };
        }
    }
}
