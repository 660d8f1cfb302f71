/*
 * Loads pillar geometry from a CSV file into a dictionary keyed by road class, body type and body
 * height. The constructor reads the file at once through Helpers.GiveCSVreadingResults, with the
 * path resolved by CsvService. The enum columns are checked with Guard, and the five numeric
 * columns are read as doubles. Unlike abutment keys, these keys carry no cantilever flags and no
 * trailing underscore.
 */
using System.Collections.Generic;
using System.IO;
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Generator.Models;
using static BridgeVarGen.Generator.Services.CsvServiceManager;
using BridgeVarGen.Generator.SupportsData.CSV;

namespace BridgeVarGen.Generator.SupportsData
{
    public class PillarGeometryLoader : ISupport
    {
        /// <summary>
        /// Key = RoadClass_BodyType_BodyH; Value = dane geometrii filara
        /// </summary>
        public Dictionary<string, PillarGeometryData> ImportedPillarGeometryData { get; set; }
        public string DataCSVfileName { get; set; } = "PillarGeometryData.csv";
        /// <summary>
        /// Seven columns: two enum names and then five numbers, in the order the loop reads them.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 7;

        public PillarGeometryLoader()
        {
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {
            List<List<string>> csvDataLines = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("SupportsData", "CSV", DataCSVfileName)), CSVfileColumnsNr);

            ImportedPillarGeometryData = new Dictionary<string, PillarGeometryData>();
            // Row 0 is the header and is skipped.
            for (int i = 1; i < csvDataLines.Count; i++)
            {

                PillarGeometryData pillarGeometryData = new PillarGeometryData();

                Guard.IsTrue(HelpMet.TryConvertToEnum(csvDataLines[i][0], out RoadClass currentRoadClass), "ERR_INVALID_VALUE",
                    $"PillarGeometry, wiersz {i + 1}. Niepoprawna wartość RoadClass: {csvDataLines[i][0]}");
                pillarGeometryData.RoadClass = currentRoadClass;
                Guard.IsTrue(HelpMet.TryConvertToEnum(csvDataLines[i][1], out SupportBodyType currentSupportBodyType), "ERR_INVALID_VALUE",
                    $"PillarGeometry, wiersz {i + 1}. Niepoprawna wartość SupportBodyType: {csvDataLines[i][1]}");
                pillarGeometryData.BodyType = currentSupportBodyType;

                pillarGeometryData.BodyH = HelpMet.ConvertToDouble(csvDataLines[i][2]);
                pillarGeometryData.StemB = HelpMet.ConvertToDouble(csvDataLines[i][3]);
                pillarGeometryData.FundB1 = HelpMet.ConvertToDouble(csvDataLines[i][4]);
                pillarGeometryData.FundB2 = HelpMet.ConvertToDouble(csvDataLines[i][5]);
                pillarGeometryData.FundH = HelpMet.ConvertToDouble(csvDataLines[i][6]);

                // For BodyH 8 the key ends in "_8.00", so a lookup must format the height with two
                // decimals too.
                string _key = $"{pillarGeometryData.RoadClass}_{pillarGeometryData.BodyType}_{pillarGeometryData.BodyH:F2}";
                // A duplicate key makes Add throw and stops the load.
                ImportedPillarGeometryData.Add(_key, pillarGeometryData);
            }
        }
    }
}
