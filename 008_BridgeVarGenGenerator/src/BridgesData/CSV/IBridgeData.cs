using BridgeVarGen.Generator.Estimation;
using LC_CDM;
using LC_Szkicowniki;
using LC_DWGJson.Document;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Services;

namespace BridgeVarGen.Generator.BridgesData.CSV;

public interface IBridgeData
{
	// ========================================================================================
	// ROZPISKA DANYCH Z CSV
	// ========================================================================================
	BridgeType Type { get; set; }   // Typ mostu, ustawiany automatycznie w konstruktorze bazowym obiektów typowanych po BridgeType - Bridge_RamMono_data, Bridge_BelPref_data, Bridge_RamZesp_data, Bridge_BelZesp_data, Bridge_BelKabl_data
	/// <summary>
	/// Headers must start at this column; later rows may leave it empty.
	/// </summary>
	int Nr { get; set; } // Numer mostu w pliku CSV. Może nie być konsekwentnie wpisany i wymuszony. Nagłówki muszą od niego zaczynać, ale później dopuszczalne są komórki puste (przez to są też dalej)
	string KeyName { get; set; } // Nazwa / Id wariantu używana m.in. umieszczona w ścieżce zapisu. Może mieć znaki numeryczne na początku, ale nie mogą być to cyfry kolejne, w przeciwnym wypadku PROGRAM WŁĄCZYSIĘ ASYNCHRONICZNY!!!
	string Kod { get; set; } // Klasyfikacja obiektu, może służyć ułatwieniu przekształcenia w pliki DXF z warstwami nazwanymi wg Kodu
	Guid UniqueID { get; set; } // Unikalne ID wariantu, generowane automatycznie przez metodę GiveUniqueID(). Może służyć jako klucz w słownikach oraz do identyfikacji wariantów w procesie generacji. Nie powinno być zmieniane po wygenerowaniu wariantów, 
								// ponieważ może to prowadzić do niekonsekwencji w danych i referencjach do tych wariantów w innych obiektach (np. BridgeSingleVariant przechowuje ID wariantu, do którego nawiązuje).
	int SpansNr { get; set; } // Liczba przęseł
	double LT1 { get; set; } // Długość przęsła 1
	double LT2 { get; set; } // Długość przęsła 2
	double LT3 { get; set; } // Długość przęsła 3
	double LT4 { get; set; } // Długość przęsła 4
							 // ========================================================================================
							 // OBLICZENIOWE WŁASNOŚCI GENEROWANE AUTOMATYCZNIE ORAZ POCHODNE Z PLIKU CSV
							 // ========================================================================================
	double TotalAxisLenght { get; set; } //rozpiętość między osiami podpór LT1 + LT2....
	double TotalBridgeLength { get; set; }// długość skrajna z uwzględnieniem wylotów zewnętrznych - dojazdów /operations depending on Bridge types/
	/// <summary>
	/// Holds SpansNr + 1 supports, end supports included.
	/// </summary>
	List<Support>? BridgeSupports { get; set; } // Lista podpór - realizowana jako obiekty Support, które przechowują dane o typie, wymiarach i materiałach podpory. Obiekty te tworzone są w konstruktorze bazowym obiektów typowanych po BridgeType, na podstawie danych z pliku CSV.
												// Liczba podpór w tej liście jest o jedną większa niż SpansNr, ponieważ lista ta przechowuje również dane o podporach brzegowych (przyczółki lub ramowe).
	List<double> SupportsPositionsScore { get; set; } // Lista ocen pozycji podpór, wypełniana w metodzie FillSupportsPositionsScoreList_1meter(). Oceny są wyznaczane na podstawie analizy terenu i obecności obiektów (drogi pod mostem, rzeki, podmokłości) w strefie pod przewidywaną położeniem podpory. Oceny te są używane do wyboru najlepszej pozycji podpory w procesie optymalizacji rozmieszczenia podpór. Długość tej listy powinna być równa pierwotnej liczbie przewidywanych pozycji podpór - 1.
	/// <summary>
	/// Keyed by variant; the points feed support height setting.
	/// </summary>
	Dictionary<string, List<CDMPunkt>> BottomTerrainPointsDic { get; set; } //Służy do przechowywania punktów terenowych dla każdego wariantu mostu. 
	// Punkty te są następnie używane do obliczenia wysokości podpory. Punkty terenowe przechowywane w tym słowniku są wykorzystywane do analizy i określenia optymalnej 
	// pozycji podpory lub ich wysokości
	List<BridgeEstimate> Estimates { get; set; } // Lista oszacowań kosztów dla każdego wariantu mostu, wypełniana w metodzie CalculateEstimate() w klasie 
	//BridgesData, która jest wykorzystywana do porównania i wyboru najlepszego wariantu pod względem kosztów
	double MinDist_UN_Obs { get; set; } //minimalny dystans pomiędzy konstrukcją mostu a najbliższą przeszkodą termiczna/liniową wariantu mostu (pierwsze oszacowanie)
	List<double> Dist_UN_Obs_InPositions { get; set; } // Lista odległości pomiędzy podporami a najbliższymi przeszkodami dla każdej pozycji podpory, używana do 
	// określenia, czy podpory są umieszczone w bezpiecznej odległości od przeszkód, co jest kluczowe dla bezpieczeństwa i stabilności mostu.
	// ========================================================================================


	string GiveUniqueName();
	void SetInitialAbsoluteSupportsData(double initialKm, double bridgeWidth, double bridgeAngleDeg);
	//bridgeWidth i bridgeAngleDeg to parametry aktualnie rozpatrywanego gotowego mostu, które są potrzebne do wyliczenia geometrii 
	//Na tym etapie same podpory służą jeszcze do obliczenia rozstawu przęseł - rozstawienie ośi podpór jest obliczane na podstawie objętości podpór
	public void CreatePossibleSupportsPositionsInPlane(
		double maxDx,
		CDMKolekcjaPunktow Obstacles_pc_Upper,
		CDMKolekcjaPunktow Obstacles_pc_Down,
		double MaxObstaclesRightBorderKM,
		List<CDMPunkt> ObstaclesBottomTerrainPointsForSupports,  //służy do przy wyborze punktu wstawienia podpory tam gdzie tereny, które znajdują w obszarze wstawienia są najniżej (najkorzystniej do podparcia)
		GenDTO genDTO,
		bool isRiverAsObstacle,
		double UNtotalHeight);

	/// <summary>
	/// An empty score list marks the mode without support positions.
	/// </summary>
	void FillSupportsPositionsScoreList();
	//lista pusta wskazuje na tryb UNParalel - interfejs implementuje to jak bridgety z podporami

	bool BridgeHasAnySupportPositionVariants();


	/// <summary>
	/// Measured from the lowest girder face up to the road surface, in m.
	/// </summary>
	double GiveTotalSuperstructureHeight();
	//nadbudowa - mierzona od dołu do góra, od dolnej belki przez płytę (dotyczy belkowych), drogę jezdną itd. 
	//Należy wziąć pod uwagę, że będzie kształtek 20cm, oraz że jakieś bariery itp. mogą wystawać poza tą liczbę
	//m

	double GiveTotalBridgeLenght();
	//wyznaczona długość obiektu
	//m

	CDMPunkt GiveCurrentAxis1RoadLinePointInBridgeRealPositionAndRealAltitude(int currentDxPosition, CDMKolekcjaPunktow RoadLinePoints);

	/// <summary>
	/// Result in m per m, applied to horizontal distances for vertical drops.
	/// </summary>
	double CalculateRoadLineInclination(List<CDMPunkt> RoadPoints);

	void CalculateDist_UN_Obs_InPositions(List<CDMPunkt> ObstaclesPoints, CDMKolekcjaPunktow RoadLinePoints, double inclination);



	/// <summary>
	/// First point is below axis 1 and second at the far support axis along the road slope.
	/// </summary>
	List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination);
	//CDMPunkt axis1_roadLinePoint - jest dobrany zeby pas ruchu w obu przypadkach mial minimalne przekroczenie i byl z tysiaca
	//Dla obu możliwych oddziaływań mostu używanych w programie i charakteryzujących się tym, że dźwigary są prostopadłe w przekroju podłużnym do osi drogi
	//nie jest uwzględniana rotacja - odchylenie dźwigarów musi być prostopadłe do osi mostu a nie do linii odniesienia - w przypadku mostów skośnych doprecyzowana
	//Dla mostów prostych i mostow skosnych dlugosci i pozycje wzgledem osi drogi sa wyznaczane prostopadle do niej (loczac jesli istnieje rotacja w plnaie) - na potrzeby walidacji poprawności mostów
	//Dla mostów rozziernych reprezentacja przekroju wzdłuż podawana jest prostopadłe tylko względem pierwszej osi, pozostałe rozpiętości są liczone wzdłuż osi drogi
	//gdy istnieje odchylenie mostu od drogi
	public ElementyDoNarysowania GiveBridgeLongSectionElemsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, CDMKolekcjaPunktow RoadLinePoints,
	double offsetX, double offsetY, int currentDxPosition, CadDocument? CAD);



	/// <summary>
	/// Types that fold the slab into the beams return zero here.
	/// </summary>
	double GiveTotalSlabVolume(double bridgeWidth);
	//metoda zwracajaca objętość całkowitą płyty podłużnej
	//m3
	double GiveTotalBeamsVolume(double bridgeWidth);
	//metoda zwracajaca objętość całkowitą belek podłużnych
	//m3
	int GiveTotalNrOfBearingsForTheBridge(double bridgeWidth);

	double GiveAverageTotalCostPLNFromAllPositions();
}
