/*
 * Loads abutment geometry from a CSV file into a dictionary, so other code can look up one
 * abutment by road class, body type, body height and its two cantilever flags. The constructor
 * calls ReadDataFromCSV at once, so building an instance reads the file. The path is resolved
 * through CsvService, and the file and its column count are checked by
 * Helpers.GiveCSVreadingResults. Each value is then checked with Guard before the row is stored.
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
    public class AbutmentGeometryLoader : ISupport
    {
        /// <summary>
        /// Key = RoadClass_BodyType_BodyH_BWCantilever_ASCantilever_; Value = dane geometrii przyczółka
        /// </summary>
        public Dictionary<string, AbutmentGeometryData> ImportedAbutmentGeometryData { get; set; }
        public string DataCSVfileName { get; set; } = "AbutmentGeometryData.csv";
        /// <summary>
        /// Helpers compares this count only with the first data row of the file.
        /// </summary>
        public int CSVfileColumnsNr { get; set; } = 9;

        public AbutmentGeometryLoader()
        {
            // Property values set in an object initializer apply after this call, so a changed
            // file name or column count needs a second ReadDataFromCSV call.
            ReadDataFromCSV();
        }

        public void ReadDataFromCSV()
        {

            List<List<string>> csvDataLines = Helpers.GiveCSVreadingResults(CsvService.GetCsvPath(Path.Combine("SupportsData", "CSV", DataCSVfileName)), CSVfileColumnsNr);

            ImportedAbutmentGeometryData = new Dictionary<string, AbutmentGeometryData>();
            // Starts at 1 because row 0 is the header; i + 1 in the messages gives the 1-based
            // line in the file.
            for (int i = 1; i < csvDataLines.Count; i++)
            {
                AbutmentGeometryData abutmentGeometryData = new AbutmentGeometryData();

                Guard.IsTrue(HelpMet.TryConvertToEnum(csvDataLines[i][0], out RoadClass currentRoadClass), "ERR_INVALID_VALUE",
                    $"AbutmentGeometry, wiersz {i + 1}. Niepoprawna wartość RoadClass: {csvDataLines[i][0]}");
                abutmentGeometryData.RoadClass = currentRoadClass;

                Guard.IsTrue(HelpMet.TryConvertToEnum(csvDataLines[i][1], out SupportBodyType currentSupportBodyType), "ERR_INVALID_VALUE",
                    $"AbutmentGeometry, wiersz {i + 1}. Niepoprawna wartość SupportBodyType: {csvDataLines[i][1]}");
                abutmentGeometryData.BodyType = currentSupportBodyType;

                abutmentGeometryData.BodyH = HelpMet.ConvertToDouble(csvDataLines[i][2]);
                abutmentGeometryData.StemB = HelpMet.ConvertToDouble(csvDataLines[i][3]);
                abutmentGeometryData.FundB1 = HelpMet.ConvertToDouble(csvDataLines[i][4]);
                abutmentGeometryData.FundB2 = HelpMet.ConvertToDouble(csvDataLines[i][5]);
                abutmentGeometryData.FundH = HelpMet.ConvertToDouble(csvDataLines[i][6]);

                // bool.TryParse accepts "True" or "False" in any letter case, so the cantilever
                // columns must hold one of these words.
                Guard.IsTrue(bool.TryParse(csvDataLines[i][7], out bool currentBWCantilever), "ERR_INVALID_VALUE",
                    $"AbutmentGeometry, wiersz {i + 1}. Niepoprawna wartość BWCantilever: {csvDataLines[i][7]}");
                abutmentGeometryData.BWCantilever = currentBWCantilever;

                Guard.IsTrue(bool.TryParse(csvDataLines[i][8], out bool currentASCantilever), "ERR_INVALID_VALUE",
                    $"AbutmentGeometry, wiersz {i + 1}. Niepoprawna wartość ASCantilever: {csvDataLines[i][8]}");
                abutmentGeometryData.ASCantilever = currentASCantilever;

                // For BodyH 6.5 and the flags true and false, the key ends in "_6.50_True_False_".
                // A lookup must build the same text, including the two-decimal height and the
                // trailing underscore.
                string _key = $"{abutmentGeometryData.RoadClass}_{abutmentGeometryData.BodyType}_{abutmentGeometryData.BodyH:F2}_{abutmentGeometryData.BWCantilever}_{abutmentGeometryData.ASCantilever}_";
                // Dictionary.Add throws on a duplicate key, so two rows with the same five key
                // values stop the load.
                ImportedAbutmentGeometryData.Add(_key, abutmentGeometryData);
            }
        }
    }
}
