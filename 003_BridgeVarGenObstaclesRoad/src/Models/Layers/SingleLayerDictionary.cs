using BridgeVarGen.Core.Models;

namespace BridgeVarGen.Obstacles.Road.Models.Layers
{
	/// <summary>
	/// klasa przechowuje informacje na temat pojedyńczej warstwy(folii) w konwencji rysunku CAD
	/// </summary>
	public class SingleLayerDictionary
	{
		/// <summary>
		/// numer ID warstwy/folii; -1 to warstwa nr 1, 0 to rezerwacja dla bazy nieodmarzającej
		/// </summary>
		public int LayerID { set; get; }

		/// <summary>
		/// symbol znajdyjący się na przekroju
		/// </summary>
		public string LayerSymbol { set; get; }

		/// <summary>
		/// nazwa pilku/rodzaju mieszanki/rodzaju materiału
		/// </summary>
		public string LayerName { set; get; }

		/// <summary>
		/// nazwy HATCH do narysowania warstwy w CAD
		/// </summary>
		public string HatchPatterns { set; get; }

		/// <summary>
		/// skala HATCH
		/// </summary>
		public double HatchScale { set; get; }

		/// <summary>
		/// kąt obrócania HATCH do narysowania w CAD
		/// </summary>
		public int HatchAngle { set; get; }

		/// <summary>
		/// kolor redukcyjny do kominacji Reg_Color + R, G, B
		/// Daje liczby całkwowite bez nawiasów, kropek ani spacji np.11021100
		/// </summary>
		public string Color { set; get; }

		/// <summary>
		/// kolor wystepujący w konwecnji HEXA czyli odwołoaniu się do pliku json palette
		/// </summary>
		public string Hex { set; get; }

		/// <summary>
		///Wartość komponentu Czerwony zakres od 0 - 255 
		/// </summary>
		public int R { set; get; }

		/// <summary>
		/// 	Wartość komponentu Zielony zakres od 0 - 255  
		/// </summary>
		public int G { set; get; }

		/// <summary>
		/// 	Wartość komponentu Niebieski zakres od 0 - 255
		/// </summary>
		public int B { set; get; }

		/// <summary>
		///Stopień nachylenia skosu warstwy
		/// </summary>
		public double EdgeSlope { set; get; }

		/// <summary>
		/// numer odsunięcia warstw
		/// </summary>
		public int EdgeOffset { set; get; }


		public SingleLayerDictionary()
		{
		}

		/// <summary>
		/// The parameter order matches the CSV column order of the dictionary files, from ID
		/// through to the edge offset.
		/// </summary>
		public SingleLayerDictionary(int Id, string symbol, string name, string hatchPattern, double hatchScale, int hatchAngle,
		string color, string hex, int r, int g, int b, double edgeSlope, int edgeOffset)
		{
			LayerID = Id;
			LayerSymbol = symbol;
			LayerName = name;
			HatchPatterns = hatchPattern;
			HatchScale = hatchScale;
			HatchAngle = hatchAngle;
			Color = color;
			Hex = hex;
			R = r;
			G = g;
			B = b;
			EdgeSlope = edgeSlope;
			EdgeOffset = edgeOffset;
		}
	}
}
