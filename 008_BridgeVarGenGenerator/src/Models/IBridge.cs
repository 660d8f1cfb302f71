using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.BridgesData.CSV;

namespace BridgeVarGen.Generator.Models;

/// <summary>
/// One bridge type: reads its CSV and expands it into single variants.
/// </summary>
public interface IBridge
{
	BridgeType Type { get; }
	string DataCSVfileName { get; }
	int CSVfileColumnsNr { get; }
	/// <summary>
	/// Keyed by variant name as read from the CSV.
	/// </summary>
	Dictionary<string, IBridgeData> ImportedBridgeVariantsData { get; }

	//=======SINGLE VARIANTS OF BRIDGES LIST=======
	Dictionary<string, IBridgeData> CreatedSingleVariants { get; }
	//tzn inndywidualne warianty - ilosć równa ilosci permutacji tego mostu
	//za ich pomoca nastepuje konwersja do oddzielnych variantow mostow finalnych
	//przechowujemy szczegualne wysokosci, rozpietosci kazdeko mostu w owym od wariantu mostu do wariantu mostu
	void ReadDataFromCSV();

	//dziala, chociaz pierwsza wartosc w kazdej kolumnie obowiązkowo w pliku musi być ciągła albo zawierać same wartości puste NULL !!! 
	//Nie ciagla tzn taka ze wartości pustych jest mniej niż 2 nich

	//przygotowuje listę wariantów - Mediator
	void PrepareBridgeSingleVariants(double totalObstaclesOuterDistans);
}
