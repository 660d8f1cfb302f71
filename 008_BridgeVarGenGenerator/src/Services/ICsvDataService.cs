namespace BridgeVarGen.Generator.Services;

public interface ICsvDataService
{
	/// <summary>
	/// Gets the safe path for a CSV file by checking multiple environments
	/// </summary>
	/// <param name="sourceRelativePath">Relative path to the CSV file within the source tree</param>
	/// <returns>Absolute path to the file</returns>
	/// <exception cref="FileNotFoundException">Thrown when file is not found in any environment</exception>
	string GetCsvPath(string sourceRelativePath);
}
