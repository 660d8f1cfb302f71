/*
 * Reads road layer definitions from CSV files and turns them into keyed groups of layers. Each
 * dictionary loader builds an ID-keyed table of layer properties: symbol, name, hatch, colour and
 * edge data. Each data loader then reads a group file whose rows refer to those IDs, so the
 * matching dictionary must be loaded first and passed in. Dictionary files can be redirected to,
 * and copied into, the folder in CSVfileDirectoryFromResources, but group files are always read
 * from the application's Models/Layers subfolder. LayersDataToSave reduces loaded groups to
 * per-key thickness lists for JSON storage.
 */
using BridgeVarGen.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace BridgeVarGen.Obstacles.Road.Models.Layers
{
	/// <summary>
	/// Its only state is the static directory setting. Each loader returns null when its file is
	/// missing, cannot be read, or has the wrong column count in its first data row.
	/// </summary>
	public class LayersDataLoader
	{
		/// <summary>
		/// ścieżka do folderu gdzie będzie zapisywany plik CSV z daniwmi w słownikach jeżeli użytkownik sam nie ustawi innego
		/// </summary>
		public static string CSVfileDirectoryFromResources { set; get; }

		/// <summary>
		/// załadowuje listę definicji warst dolnych jakie mają się stworzyć dla każdo 
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, SingleLayersGroup> LoadBottomLayersData(Dictionary<int, SingleLayerDictionary> Dic)
		{
			Dictionary<string, SingleLayersGroup> result = new Dictionary<string, SingleLayersGroup>();

			// A null dictionary gives an empty result, not the null that signals a file problem,
			// because no layer could be resolved without it.
			if (Dic == null) return result;

			// The group file is always taken from the application subfolder and is never routed
			// through GivePathToDictionaryFile.
			string path = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Models", "Layers", "LowerLayersData.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			// Only row 1, the first row after the header, is checked. It must hold 10 columns:
			// four group columns followed by three ID/thickness pairs.
			if (ladResult[1].Count != 10) return null;

			// Starting at 1 skips the header row.
			for (int i = 1; i < ladResult.Count; i++)
			{
				string ruch = ladResult[i][0];
				string surface = ladResult[i][1];
				string subBase = ladResult[i][2];
				string g = ladResult[i][3];
				// The ruch, surface, subBase and g columns identify the group, and the group's Key
				// becomes the key in the result.
				SingleLayersGroup tt = new SingleLayersGroup(ruch, surface, subBase, g);
				//warstwa 1
				if (!string.IsNullOrEmpty(ladResult[i][4]))
				{
					// Each slot is an ID column followed by its thickness column. An empty ID cell
					// skips the slot, so a group keeps zero to three layers in column order. Name,
					// symbol and brush are copied from the dictionary entry for that ID. An ID
					// missing from Dic throws KeyNotFoundException, and non-numeric text makes
					// Convert.ToInt32 throw.
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][4]);
					t.Thickness = Convert.ToInt32(ladResult[i][5]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 2
				if (!string.IsNullOrEmpty(ladResult[i][6]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][6]);
					t.Thickness = Convert.ToInt32(ladResult[i][7]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 3
				if (!string.IsNullOrEmpty(ladResult[i][8]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][8]);
					t.Thickness = Convert.ToInt32(ladResult[i][9]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}
				// Dictionary.Add throws ArgumentException if two rows produce the same Key.
				result.Add(tt.Key, tt);
			}

			return result;
		}

		/// <summary>
		/// wczytuje z CVS plik słownik gotowych warstw który póników służy do wygenereowania danych
		/// </summary>
		/// <returns></returns>
		public static Dictionary<int, SingleLayerDictionary> LoadBottomLayersDictionary()
		{
			Dictionary<int, SingleLayerDictionary> result = new Dictionary<int, SingleLayerDictionary>();

			string path = GivePathToDictionaryFile("LowerLayersDictionary.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			// A dictionary row needs 13 columns: id, symbol, name, hatch pattern, hatch scale,
			// hatch angle, colour text, hex, R, G, B, edge slope and edge offset.
			if (ladResult[1].Count != 13) return null;

			for (int i = 1; i < ladResult.Count; i++)
			{
				int id = Convert.ToInt32(ladResult[i][0]);
				string symbol = ladResult[i][1];
				string name = ladResult[i][2];
				string hathP = ladResult[i][3];
				double hathS = HelpMet.ConvertToDouble(ladResult[i][4]);
				// An empty hatch angle cell becomes 0. The id, R, G, B and edge offset cells have
				// no such default and must hold integers.
				int hathA = string.IsNullOrEmpty(ladResult[i][5]) ? 0 : Convert.ToInt32(ladResult[i][5]);
				string color = ladResult[i][6];
				string hex = ladResult[i][7];
				int r = Convert.ToInt32(ladResult[i][8]);
				int g = Convert.ToInt32(ladResult[i][9]);
				int b = Convert.ToInt32(ladResult[i][10]);
				double edgeSlope = HelpMet.ConvertToDouble(ladResult[i][11]);
				int edgeOffset = Convert.ToInt32(ladResult[i][12]);
				SingleLayerDictionary res = new SingleLayerDictionary(id, symbol, name, hathP, hathS, hathA, color, hex, r, g, b, edgeSlope, edgeOffset);
				// A repeated ID throws ArgumentException, so every ID in the file must be unique.
				result.Add(id, res);
			}

			return result;
		}

		/// <summary>
		/// załadowuje warstwy górne dla jezdni 
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, SingleLayersGroup> LoadUpperRoadwayLayersData(Dictionary<int, SingleLayerDictionary> Dic)
		{
			Dictionary<string, SingleLayersGroup> result = new Dictionary<string, SingleLayersGroup>();

			if (Dic == null) return result;

			string path = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Models", "Layers", "UpperRoadwayLayersData.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			// Roadway groups use seven group columns (ruch, subgrade, embankment, fRoad, surface,
			// subBase, g) plus four ID/thickness pairs, which makes 15 columns.
			if (ladResult[1].Count != 15) return null;

			for (int i = 1; i < ladResult.Count; i++)
			{
				string ruch = ladResult[i][0];
				string subgrade = ladResult[i][1];
				string embankment = ladResult[i][2];
				string fRoad = ladResult[i][3];
				string surface = ladResult[i][4];
				string subBase = ladResult[i][5];
				string g = ladResult[i][6];
				// This seven-argument constructor differs from the four-argument one used for
				// bottom layers, so the Key is built from all seven columns.
				SingleLayersGroup tt = new SingleLayersGroup(ruch, subgrade, embankment, fRoad, surface, subBase, g);
				//warstwa 1
				if (!string.IsNullOrEmpty(ladResult[i][7]))
				{
					// Slots sit at column pairs 7/8, 9/10, 11/12 and 13/14, giving up to four
					// layers. Empty ID cells are skipped just as in the bottom-layer loader.
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][7]);
					t.Thickness = Convert.ToInt32(ladResult[i][8]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}


				//warstwa 2
				if (!string.IsNullOrEmpty(ladResult[i][9]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][9]);
					t.Thickness = Convert.ToInt32(ladResult[i][10]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 3
				if (!string.IsNullOrEmpty(ladResult[i][11]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][11]);
					t.Thickness = Convert.ToInt32(ladResult[i][12]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 4
				if (!string.IsNullOrEmpty(ladResult[i][13]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][13]);
					t.Thickness = Convert.ToInt32(ladResult[i][14]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				// Duplicate keys throw here as well.
				result.Add(tt.Key, tt);
			}

			return result;
		}

		/// <summary>
		/// Parsing matches LoadBottomLayersDictionary column for column. Only the file name
		/// differs, and the path also goes through the custom directory lookup.
		/// </summary>
		public static Dictionary<int, SingleLayerDictionary> LoadUpperRoadwayLayersDictionary()
		{
			Dictionary<int, SingleLayerDictionary> result = new Dictionary<int, SingleLayerDictionary>();

			string path = GivePathToDictionaryFile("UpperRoadwayLayersDictionary.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			if (ladResult[1].Count != 13) return null;

			for (int i = 1; i < ladResult.Count; i++)
			{
				int id = Convert.ToInt32(ladResult[i][0]);
				string symbol = ladResult[i][1];
				string name = ladResult[i][2];
				string hathP = ladResult[i][3];
				double hathS = HelpMet.ConvertToDouble(ladResult[i][4]);
				int hathA = string.IsNullOrEmpty(ladResult[i][5]) ? 0 : Convert.ToInt32(ladResult[i][5]);
				string color = ladResult[i][6];
				string hex = ladResult[i][7];
				int r = Convert.ToInt32(ladResult[i][8]);
				int g = Convert.ToInt32(ladResult[i][9]);
				int b = Convert.ToInt32(ladResult[i][10]);
				double edgeSlope = HelpMet.ConvertToDouble(ladResult[i][11]);
				int edgeOffset = Convert.ToInt32(ladResult[i][12]);
				SingleLayerDictionary res = new SingleLayerDictionary(id, symbol, name, hathP, hathS, hathA, color, hex, r, g, b, edgeSlope, edgeOffset);
				result.Add(id, res);
			}

			return result;
		}

		/// <summary>
		/// załadowuje warstwy gorne dla chodnika do słownika 
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, SingleLayersGroup> LoadUpperSidewalkLayersData(Dictionary<int, SingleLayerDictionary> Dic)
		{
			Dictionary<string, SingleLayersGroup> result = new Dictionary<string, SingleLayersGroup>();

			if (Dic == null) return result;

			string path = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Models", "Layers", "UpperSidewalkLayersData.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			// Sidewalk groups use five group columns (ruch, subgrade, embankment, surface, g) and
			// three ID/thickness pairs, so 5 + 6 = 11 columns.
			if (ladResult[1].Count != 11) return null;

			for (int i = 1; i < ladResult.Count; i++)
			{
				string ruch = ladResult[i][0];
				string subgrade = ladResult[i][1];
				string embankment = ladResult[i][2];
				string surface = ladResult[i][3];
				string g = ladResult[i][4];
				// This five-argument constructor gives sidewalk groups their own Key form.
				SingleLayersGroup tt = new SingleLayersGroup(ruch, subgrade, embankment, surface, g);
				//warstwa 1
				if (!string.IsNullOrEmpty(ladResult[i][5]))
				{
					// Slots sit at column pairs 5/6, 7/8 and 9/10.
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][5]);
					t.Thickness = Convert.ToInt32(ladResult[i][6]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 2
				if (!string.IsNullOrEmpty(ladResult[i][7]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][7]);
					t.Thickness = Convert.ToInt32(ladResult[i][8]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}

				//warstwa 3
				if (!string.IsNullOrEmpty(ladResult[i][9]))
				{
					SingleLayerData t = new SingleLayerData();
					t.ID = Convert.ToInt32(ladResult[i][9]);
					t.Thickness = Convert.ToInt32(ladResult[i][10]);
					t.Name = Dic[t.ID].LayerName;
					t.Symbol = Dic[t.ID].LayerSymbol;
					t.ColorBrush = GiveColorFromHex(Dic[t.ID].Hex);
					tt.Layers.Add(t);
				}
				result.Add(tt.Key, tt);
			}

			return result;
		}

		/// <summary>
		/// Same 13-column layout and rules as the other two dictionary loaders.
		/// </summary>
		public static Dictionary<int, SingleLayerDictionary> LoadUpperSidewalkLayersDictionary()
		{
			Dictionary<int, SingleLayerDictionary> result = new Dictionary<int, SingleLayerDictionary>();

			string path = GivePathToDictionaryFile("UpperSidewalkLayersDictionary.csv");
			if (!File.Exists(path)) return null;

			var ladResult = FilesOper.ReadCSVfile(path);
			if (ladResult == null) return null;
			if (ladResult[1].Count != 13) return null;

			for (int i = 1; i < ladResult.Count; i++)
			{
				int id = Convert.ToInt32(ladResult[i][0]);
				string symbol = ladResult[i][1];
				string name = ladResult[i][2];
				string hathP = ladResult[i][3];
				double hathS = HelpMet.ConvertToDouble(ladResult[i][4]);
				int hathA = string.IsNullOrEmpty(ladResult[i][5]) ? 0 : Convert.ToInt32(ladResult[i][5]);
				string color = ladResult[i][6];
				string hex = ladResult[i][7];
				int r = Convert.ToInt32(ladResult[i][8]);
				int g = Convert.ToInt32(ladResult[i][9]);
				int b = Convert.ToInt32(ladResult[i][10]);
				double edgeSlope = HelpMet.ConvertToDouble(ladResult[i][11]);
				int edgeOffset = Convert.ToInt32(ladResult[i][12]);
				SingleLayerDictionary res = new SingleLayerDictionary(id, symbol, name, hathP, hathS, hathA, color, hex, r, g, b, edgeSlope, edgeOffset);
				result.Add(id, res);
			}

			return result;
		}

		/// <summary>
		/// podaje kolor z pliku w postaci heksadecymanej
		/// </summary>
		/// <param name="hex"></param>
		/// <returns></returns>
		private static SolidColorBrush GiveColorFromHex(string hex)
		{
			// Zwraca kolor z tekstu w postaci HEXA
			if (string.IsNullOrWhiteSpace(hex))
				return null;

			// BrushConverter parses strings such as "#FF8000" into a brush, which is cast to
			// SolidColorBrush. Text it cannot parse makes the converter throw. A blank value
			// returns null before any conversion.
			return (SolidColorBrush)new BrushConverter().ConvertFromString(hex);
		}

		/// <summary>
		/// zwraca ścieżkę do pliku CSV ze słownikiem rodzaj warst 
		/// </summary>
		/// <param name="CSVfileName"></param>
		/// <returns></returns>
		private static string GivePathToDictionaryFile(string CSVfileName)
		{
			// Default location is the application subfolder. It is used as-is when no custom
			// directory is set or that directory does not exist.
			string path = Path.Combine(FilesOper.DajSciezkeDoPodfolderuAplikacji(), "Models", "Layers", CSVfileName);
			if (string.IsNullOrEmpty(CSVfileDirectoryFromResources)) return path;
			if (!Directory.Exists(CSVfileDirectoryFromResources)) return path;

			string pathToTheSameDirCSV = Path.Combine(CSVfileDirectoryFromResources, CSVfileName);
			// A file already in the custom directory wins, so changes made to that copy are read
			// instead of the bundled file.
			if (File.Exists(pathToTheSameDirCSV)) return pathToTheSameDirCSV;

			// Otherwise the bundled file is copied there and the copy is returned. File.Copy
			// throws if the bundled file is missing. The default path is returned only if the copy
			// cannot be found afterwards.
			File.Copy(path, pathToTheSameDirCSV);
			if (File.Exists(pathToTheSameDirCSV)) return pathToTheSameDirCSV;
			return path;
		}
	}

	/// <summary>
	/// Holds only thicknesses, keyed like the loaded groups. RoadLayers matches them back to layers
	/// by key and list position.
	/// </summary>
	public class LayersDataToSave
	{
		public Dictionary<string, List<int>> BottomLayersThickness { get; set; }
		public Dictionary<string, List<int>> UpperLayersThickness { get; set; }

		/// <summary>
		/// Leaves both maps null.
		/// </summary>
		public LayersDataToSave()
		{
		}

		public LayersDataToSave(Dictionary<string, SingleLayersGroup> upper, Dictionary<string, SingleLayersGroup> bottom)
		{
			FillDataTosave(upper, bottom);
		}

		public void FillDataTosave(Dictionary<string, SingleLayersGroup> upper, Dictionary<string, SingleLayersGroup> bottom)
		{
			// For example, a group with layers 4, 8 and 20 cm thick is stored as the list [4, 8,
			// 20] under its key.
			BottomLayersThickness = GiveSingleDataToSave(bottom);
			UpperLayersThickness = GiveSingleDataToSave(upper);
		}

		private Dictionary<string, List<int>> GiveSingleDataToSave(Dictionary<string, SingleLayersGroup> dic)
		{
			// A null input dictionary gives a null map instead of an empty one.
			if (dic == null) return null;

			Dictionary<string, List<int>> result = new Dictionary<string, List<int>>();

			foreach (var item in dic)
			{
				string key = item.Key;
				List<int> list = new List<int>();

				// The order of the list follows the order of Layers, which matches the column
				// order in the CSV file. That index order is what lets the thicknesses be matched
				// back later.
				foreach (var item2 in item.Value.Layers)
				{
					list.Add(item2.Thickness);
				}

				// Keys come from the source dictionary, so they are already unique and Add cannot
				// throw.
				result.Add(key, list);
			}

			return result;
		}
	}
}
