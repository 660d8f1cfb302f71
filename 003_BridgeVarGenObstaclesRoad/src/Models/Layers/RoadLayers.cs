using BridgeVarGen.Core;
using BridgeVarGen.Core.Models;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Windows.Media;

namespace BridgeVarGen.Obstacles.Road.Models.Layers
{
	/// <summary>
	/// Holds the loaded catalogues, which are not serialized, together with the chosen group keys
	/// and current groups, which are.
	/// </summary>
	public class RoadLayers : RoadsBase, ICopyable<RoadLayers>
	{
		// górne warstwy dla jezdni i chodnika
		//----------------------------
		/// <summary>
		/// słownik warstw górnych dla jezdni lub chodnika (dobierane zgodnie z istniejącymi danymi)
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, SingleLayersGroup> UpperLayers { set; get; }

		[JsonIgnore]
		public Dictionary<int, SingleLayerDictionary> UpperLayersDic { set; get; }

		public string CurrentUpperKR { set; get; }
		public string CurrentSurface { set; get; }
		public string CurrentSubbase { set; get; }
		public SingleLayersGroup CurrentUpperLayersGroup { set; get; }

		//Dolne warstwy dla jezdni i chodnika
		//-------------------------
		/// <summary>
		/// słownik warstw dolnych dla jezdni lub chodnika (dobierane zgodnie z istniejącymi danymi)
		/// </summary>
		[JsonIgnore]
		public Dictionary<string, SingleLayersGroup> BottomLayers { set; get; }

		[JsonIgnore]
		public Dictionary<int, SingleLayerDictionary> BottomLayersDic { set; get; }

		public string CurrentLowerKR { set; get; }
		public string CurrentG { set; get; }
		public string CurrentLowerType { set; get; }
		public SingleLayersGroup CurrentLowerLayersGroup { set; get; }

		//inne pola
		//------------------------------

		/// <summary>
		/// opowiada za to czy wszystgie wartstwy górne dla chodnika powinny zostać ustawione dla prawego chodnika jeżeli go nie ma
		/// </summary>
		public bool SetTheSameDataToSidewalkRight { set; get; }

		/// <summary>
		/// dane do zapisu w pliku Json
		/// </summary>
		public LayersDataToSave RLdataToSave { set; get; }

		/// <summary>
		/// Used by JSON deserialization. The catalogues stay null until they are loaded separately.
		/// </summary>
		public RoadLayers()
		{
			SetTheSameDataToSidewalkRight = true;
		}

		/// <summary>
		/// Loads catalogues but leaves RLdataToSave empty, so saved thicknesses read from JSON are
		/// kept until they are applied.
		/// </summary>
		public RoadLayers(bool beforeJsonReading, bool forSidewalk)
		{
			BottomLayersDic = LayersDataLoader.LoadBottomLayersDictionary();
			BottomLayers = LayersDataLoader.LoadBottomLayersData(BottomLayersDic);

			if (forSidewalk)
			{
				UpperLayersDic = LayersDataLoader.LoadUpperSidewalkLayersDictionary();
				UpperLayers = LayersDataLoader.LoadUpperSidewalkLayersData(UpperLayersDic);
			}
			else
			{
				UpperLayersDic = LayersDataLoader.LoadUpperRoadwayLayersDictionary();
				UpperLayers = LayersDataLoader.LoadUpperRoadwayLayersData(UpperLayersDic);
			}
		}

		public RoadLayers(int i, bool forSidewalk)
		{
			BottomLayersDic = LayersDataLoader.LoadBottomLayersDictionary();
			BottomLayers = LayersDataLoader.LoadBottomLayersData(BottomLayersDic);

			if (forSidewalk)
			{
				UpperLayersDic = LayersDataLoader.LoadUpperSidewalkLayersDictionary();
				UpperLayers = LayersDataLoader.LoadUpperSidewalkLayersData(UpperLayersDic);
			}
			else
			{
				UpperLayersDic = LayersDataLoader.LoadUpperRoadwayLayersDictionary();
				UpperLayers = LayersDataLoader.LoadUpperRoadwayLayersData(UpperLayersDic);
			}

			// Captures the thicknesses as loaded from the CSV files.
			RLdataToSave = new LayersDataToSave(UpperLayers, BottomLayers);

			SetTheSameDataToSidewalkRight = true;
		}

		//kopiowanie właściwości
		//------------------------------

		/// <summary>
		/// kopiuje właściwości z this do target
		/// </summary>
		/// <param name="target"></param>
		public void CopyToOriginal(RoadLayers target)
		{
			if (target == null) return;

			//inne pola
			target.CurrentUpperKR = CurrentUpperKR;
			target.CurrentSurface = CurrentSurface;
			target.CurrentSubbase = CurrentSubbase;
			target.CurrentLowerKR = CurrentLowerKR;
			target.CurrentG = CurrentG;
			target.CurrentLowerType = CurrentLowerType;
			target.SetTheSameDataToSidewalkRight = SetTheSameDataToSidewalkRight;

			//klasy głębiej
			if (CurrentUpperLayersGroup != null)
			{
				if (target.CurrentUpperLayersGroup == null) target.CurrentUpperLayersGroup = new SingleLayersGroup();
				CurrentUpperLayersGroup.CopyToOriginal(target.CurrentUpperLayersGroup);
			}
			else target.CurrentUpperLayersGroup = null;

			if (CurrentLowerLayersGroup != null)
			{
				if (target.CurrentLowerLayersGroup == null) target.CurrentLowerLayersGroup = new SingleLayersGroup();
				CurrentLowerLayersGroup.CopyToOriginal(target.CurrentLowerLayersGroup);
			}
			else target.CurrentLowerLayersGroup = null;

			// This is a shared reference, not a copy, so both objects point at the same save data.
			target.RLdataToSave = RLdataToSave;

			// The thicknesses must be restored onto the target's catalogues before colours are
			// reassigned. Both read the target's own loaded data.
			target.AssingThicknessDataFromJsonToLayers();
			target.AssignColorsToLayersAfterDeepClone();
		}

		/// <summary>
		/// usuwa properties z aktualnymi danymi na stan defaultowy
		/// </summary>
		public void ResetAndRemoveCurrentData()
		{
			CurrentUpperKR = null;
			CurrentSurface = null;
			CurrentSubbase = null;
			CurrentUpperLayersGroup = null;
			CurrentLowerKR = null;
			CurrentG = null;
			CurrentLowerType = null;
			CurrentLowerLayersGroup = null;
		}

		/// <summary>
		/// wypełnia dane do zapisu na dysk w formacie Json
		/// </summary>
		public void FillLayersDataToSave()
		{
			// Records the current thicknesses of every catalogue group so that they can be written
			// to JSON.
			if (RLdataToSave == null) RLdataToSave = new LayersDataToSave(UpperLayers, BottomLayers);
			else RLdataToSave.FillDataTosave(UpperLayers, BottomLayers);
		}

		/// <summary>
		/// dodaje do danych po deepclone właściwość ColorBrush która nie jest zapisywana w Json
		/// </summary>
		public void AssignColorsToLayersAfterDeepClone()
		{
			// Any missing catalogue aborts the method without colouring anything.
			if (BottomLayers == null || BottomLayersDic == null) return;
			if (UpperLayers == null || UpperLayersDic == null) return;

			foreach (var item1 in BottomLayers.Values)
			{
				foreach (var item2 in item1.Layers)
				{
					// A layer ID that is not in its dictionary throws here.
					item2.ColorBrush = GiveColorFromHex(BottomLayersDic[item2.ID].Hex);
				}
			}
			foreach (var item1 in UpperLayers.Values)
			{
				foreach (var item2 in item1.Layers)
				{
					item2.ColorBrush = GiveColorFromHex(UpperLayersDic[item2.ID].Hex);
				}
			}
			if (CurrentUpperLayersGroup != null)
			{
				foreach (var item in CurrentUpperLayersGroup.Layers)
				{
					item.ColorBrush = GiveColorFromHex(UpperLayersDic[item.ID].Hex);
				}
			}
			if (CurrentLowerLayersGroup != null)
			{
				foreach (var item in CurrentLowerLayersGroup.Layers)
				{
					item.ColorBrush = GiveColorFromHex(BottomLayersDic[item.ID].Hex);
				}
			}
		}

		/// <summary>
		/// aktualizuje dane grubośc wstwy z wczytanych danych z pliku Json do istnijącej warstwy 
		/// </summary>
		public void AssingThicknessDataFromJsonToLayers()
		{
			// A missing saved map for either side skips the restore for both sides.
			if (RLdataToSave == null || RLdataToSave.UpperLayersThickness == null || RLdataToSave.BottomLayersThickness == null) return;
			if (BottomLayers == null) return;
			if (UpperLayers == null) return;

			//porządkuj dolne warstwy
			foreach (var item1 in BottomLayers)
			{
				string key = item1.Key;

				int index = 0;
				foreach (var item2 in item1.Value.Layers)
				{
					// Matching goes by group key and layer position. A group or position that was
					// not saved gets thickness 0.
					if (RLdataToSave.BottomLayersThickness.ContainsKey(key) && RLdataToSave.BottomLayersThickness[key].Count > index)
						item2.Thickness = RLdataToSave.BottomLayersThickness[key][index];
					else item2.Thickness = 0;
					index++;
				}
			}

			//porządkuj górne warstwy
			foreach (var item1 in UpperLayers)
			{
				string key = item1.Key;

				int index = 0;
				foreach (var item2 in item1.Value.Layers)
				{
					if (RLdataToSave.UpperLayersThickness.ContainsKey(key) && RLdataToSave.UpperLayersThickness[key].Count > index)
						item2.Thickness = RLdataToSave.UpperLayersThickness[key][index];
					else item2.Thickness = 0;
					index++;
				}
			}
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

			return (SolidColorBrush)new BrushConverter().ConvertFromString(hex);
		}

		/// <summary>
		/// zwraca listę legendy dla CADA
		/// </summary>
		/// <returns></returns>
		public List<string> GiveLegendRoadLayersListToCAD()
		{
			// Both current groups are required. The upper layers are numbered first, and the lower
			// layers continue the same count.
			if (CurrentLowerLayersGroup == null || CurrentUpperLayersGroup == null) return null;
			List<string> result = new List<string>();

			// Long names wrap at 115 characters. Only the first line carries the "index - symbol
			// -" prefix.
			int numberOfCharInOneLine = 115;

			int index = 1;
			if (UpperLayers != null)
			{
				foreach (var item in CurrentUpperLayersGroup.Layers)
				{
					// This assumes the split returns at least one element, because temp[0] is read
					// without a check.
					List<string> temp = HelpMet.SplitByMaxLength(item.Name, numberOfCharInOneLine);
					string startLine = $"{index} - {item.Symbol} - {temp[0]}";
					result.Add(startLine);

					for (int i = 1; i < temp.Count; i++)
					{
						result.Add(temp[i]);
					}

					index++;
				}
			}

			if (BottomLayers != null)
			{
				foreach (var item in CurrentLowerLayersGroup.Layers)
				{
					List<string> temp = HelpMet.SplitByMaxLength(item.Name, numberOfCharInOneLine);
					string startLine = $"{index} - {item.Symbol} - {temp[0]}";
					result.Add(startLine);

					for (int i = 1; i < temp.Count; i++)
					{
						result.Add(temp[i]);
					}

					index++;
				}
			}

			return result;
		}

		/// <summary>
		/// sprawdza czy aktualne dane warstw zostały już wypełnione
		/// </summary>
		/// <returns></returns>
		public bool CheckIfToFillFromExistingDataAtStart()
		{
			// This counts as filled only when both a surface and a lower traffic class are chosen.
			if (string.IsNullOrEmpty(CurrentSurface) || string.IsNullOrEmpty(CurrentLowerKR)) return false;
			else return true;
		}
	}
}
