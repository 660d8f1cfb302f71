using BridgeVarGen.Core.Models;
using FastDeepCloner;
using System.Text.Json.Serialization;
using System.Windows.Media;

namespace BridgeVarGen.Obstacles.Road.Models.Layers
{
	/// <summary>
	/// klasa przechowuje informacje na temat pojedyńczej warstwy(folii)
	/// </summary>
	public class SingleLayerData : ICopyable<SingleLayerData>
	{
		/// <summary>
		/// numer ID warstwy/folii; -1 to warstwa nr 1
		/// </summary>
		public int ID { set; get; }

		/// <summary>
		/// grubość warstwy; zawsze przechowywane są w cm
		/// </summary>
		public int Thickness { set; get; }

		/// <summary>
		/// nazwa pilku/rodzaju mieszanki/rodzaju materiału
		/// </summary>
		public string Name { set; get; }

		/// <summary>
		/// kolor warstwy aby rozróżnić warstwy na widoku warstw. Nie jest serializowany do JSON ani kopiowany przez DeepClone
		/// </summary>
		[FastDeepClonerIgnore]
		[JsonIgnore]
		public Brush ColorBrush { set; get; }

		/// <summary>
		/// symbol dodawany by rozpoznawać warstwę w na przekroju
		/// </summary>
		public string Symbol { set; get; }

		public SingleLayerData()
		{

		}

		public SingleLayerData(int id, int thickness)
		{
			ID = id;
			Thickness = thickness;
		}

		public SingleLayerData(int id, int thickness, string name, string symbol, Brush colorBrush)
		{
			ID = id;
			Thickness = thickness;
			Name = name;
			Symbol = symbol;
			ColorBrush = colorBrush;
		}

		public void CopyToOriginal(SingleLayerData target)
		{
			if (target == null) return;

			target.ID = ID;
			target.Thickness = Thickness;
			target.Name = Name;
			target.Symbol = Symbol;
			// A frozen brush is cloned so that the target gets its own brush. Unfrozen brushes are
			// shared by reference.
			target.ColorBrush = ColorBrush?.IsFrozen ?? false ? ColorBrush.Clone() : ColorBrush;
		}

		/// <summary>
		/// For example, symbol "A" with thickness 4 gives "A - gr. 4 cm".
		/// </summary>
		public string GiveLadderDescription() => $"{Symbol} - gr. {Thickness} cm";
	}
}
