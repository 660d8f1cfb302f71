/*
 * Contract for support data loaded by ReadDataFromCSV from a named CSV file with a stated column
 * count.
 */
namespace BridgeVarGen.Generator.Models;


public interface ISupport
{
	string DataCSVfileName { get; }
	int CSVfileColumnsNr { get; }

	public void ReadDataFromCSV();
}
