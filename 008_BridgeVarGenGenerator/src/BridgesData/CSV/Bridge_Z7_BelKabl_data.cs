/*
 * Holds the dimensions of one BelKabl bridge variant and derives its quantities and drawings from
 * them: total length, superstructure height, girder count, concrete volume, the bottom line of the
 * superstructure, and a long section. The span lengths LT1–LT4 and SpansNr come from the base
 * class, and the fields below add the cross-section sizes. GiveBridgeLongSectionElemsToDraw first
 * draws the support axes and supports, which also yields the road point on axis 1. It then draws
 * the inclined superstructure from that point, and can mirror the outlines and hatch into a
 * CadDocument.
 */
using LC_CDM;
using LC_DWGJson.Document;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Core.Drawing;
using LC_Szkicowniki;
using System.Windows.Media;

namespace BridgeVarGen.Generator.BridgesData.CSV;

public class Bridge_Z7_BelKabl_data : BridgeBaseData
{
	// ===========================================================
	// Data
	// ===========================================================
	public double crossBeamWidth { get; set; } = 1.2;

	public double G1 { get; set; } = 0.25;
	public double G2 { get; set; } = 0.35;
	/// <summary>
	/// Defaults to 0 and is set only by the second constructor. GiveTotalSuperstructureHeight
	/// returns it, and it is the full depth in the volume formulas and the drawings.
	/// </summary>
	public double G3 { get; set; } = 0;
	/// <summary>
	/// Subtracted together with G2 from G3 for the crossbeam term of the volume. The long section
	/// also passes it as the gap that gives a crossbeam height of G3 - G4.
	/// </summary>
	public double G4 { get; set; } = 0.15;

	/// <summary>
	/// Used only in the girder-count test, as one beam width taken off the clear width.
	/// </summary>
	double beamWidthAtSlab { get; set; } = 1.8; //dla dźwigarów prefabrykowanych belkowych
	/// <summary>
	/// The width counted per girder in the volume, both under the slab and when subtracting girders
	/// from the width between crossbeams.
	/// </summary>
	double averageBeamWidth { get; set; } = 1.55;//dla dźwigarów prefabrykowanych belkowych
	/// <summary>
	/// Applied on both sides: 2 × 2.75 = 5.5 m of the width is treated as cantilevers.
	/// </summary>
	double cantileverLength { get; set; } = 2.75;//przyjęte
	/// <summary>
	/// Threshold in GiveNrOfGirders; a clear width up to and including this value still gives two
	/// girders.
	/// </summary>
	double maxAxisBeamsSpacing { get; set; } = 7;//przyjęte
	// ===========================================================
	// Constructors
	// ===========================================================
	public Bridge_Z7_BelKabl_data() : base()
	{
		Type = BridgeType.BelKabl;
		// Property initializers have already run here, so crossBeamWidth (1.2) is included in the
		// length.
		TotalBridgeLength = GiveTotalBridgeLenght();
	}
	public Bridge_Z7_BelKabl_data(int Nr, string KeyName, string Kod, int SpansNr, double LT1, double LT2, double LT3, double LT4, double G3) : base(Nr, KeyName, Kod, SpansNr, LT1, LT2, LT3, LT4)
	{
		Type = BridgeType.BelKabl;
		// The parameter shadows the property, so `this` is needed; without it the property would
		// keep its default of 0.
		this.G3 = G3;
		// Support data is created before the axis length is computed, and the total length is set
		// last.
		CreateInitialSupportData();
		CalculateTotalAxisLenght();
		TotalBridgeLength = GiveTotalBridgeLenght();
	}
	// ===========================================================
	// Methods
	// ===========================================================

	public override double GiveTotalSuperstructureHeight() => G3;
	//nadbudowa jest bezpośrenio pod asfaltem
	//m

	public override double GiveTotalBridgeLenght() => LT1 + LT2 + LT3 + LT4 + crossBeamWidth;
	//wyznaczona długość obiektu
	//m


	public override double GiveTotalSlabVolume(double bridgeWidth)
	{
		// Returns 0 whatever the width, so for this type the concrete volume comes only from
		// GiveTotalBeamsVolume.
		return 0.0;
	}
	//metoda zwracajaca objętość całkowitą płyty
	// bridgeWidth - szerokość obiektu
	//m3

	public override double GiveTotalBeamsVolume(double bridgeWidth)
	{
		int girderCounts = GiveNrOfGirders(bridgeWidth);

		// The length includes crossBeamWidth, so every term below runs over the span sum plus 1.2
		// m.
		double bridgeLength = GiveTotalBridgeLenght();

		// A_konzol = ΣL * (2 * cantileverLength * 0.5 * (G1 + G2))
		double V_konzol = bridgeLength * (2 * cantileverLength * 0.5 * (G1 + G2));

		// A_centralne = ΣL * G2 * (bot - 2 * cantileverLength)
		double V_centralne = System.Math.Max(0.0, bridgeLength * G2 * (bridgeWidth - 2 * cantileverLength));

		// A_podz = gc * ΣL * averageBeamWidth * (G3 - G2)
		double V_podz = girderCounts * bridgeLength * averageBeamWidth * (G3 - G2);

		// H_plyta = G3 - G2 - G4
		// A_pozosle = (#spans + 1) * L_podz * crossBeamWidth * H_plyta
		double L_podz = System.Math.Max(0.0, bridgeWidth - 2 * cantileverLength - girderCounts * averageBeamWidth);
		// Counts SpansNr + 1 crossbeams, matching the drawing, which places one at the start and
		// one after each span. L_podz is clamped to 0 when cantilevers and girders already fill
		// the width.
		double V_pozosle = (SpansNr + 1) * L_podz * crossBeamWidth * (G3 - G2 - G4);

		// Example: width 12, G3 1.5, spans 15 + 15 (SpansNr 2) give length 31.2 and 2 girders. The
		// terms are then 51.48 + 70.98 + 111.228 + 3 × 3.4 × 1.2 × 1.0 = 12.24, for a total of
		// 245.928 m3.
		return V_konzol + V_centralne + V_podz + V_pozosle;
	}
	//metoda zwracajaca objętość całkowitą belek podłużnych
	// bridgeWidth - szerokość obiektu
	//m3

	public int GiveNrOfGirders(double bridgeWidth)
	{
		// Width 14.3 gives 14.3 - 5.5 - 1.8 = 7.0, so 2 girders; width 14.4 gives 7.1, so 3. No
		// width yields more than 3.
		if (bridgeWidth - 2 * cantileverLength - beamWidthAtSlab <= maxAxisBeamsSpacing)
		{
			return 2;
		}
		else
		{
			return 3;
		}

	}

	public override List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
	{
		// The asphalt thickness comes from the global settings singleton, so the bottom line moves
		// whenever that setting changes.
		double asphaltThickness = Settings.SettingsService.Instance.Settings.UNasphaltThickness;
		//left
		CDMPunkt leftPoint = new CDMPunkt(axis1_roadLinePoint.X, axis1_roadLinePoint.Y - asphaltThickness - G3);
		//right
		CDMPunkt rightPoint = leftPoint.PolarP(TotalAxisLenght, false).PolarD(TotalAxisLenght * roadLineInclination, false);
		// The right point lies TotalAxisLenght further on and is offset by TotalAxisLenght ×
		// inclination; for example 30 m at 0.02 gives an offset of 0.6 m. The line therefore
		// covers the support axes only, without the half crossbeams.
		return new List<CDMPunkt>() { leftPoint, rightPoint };
	}

	public override LC_Szkicowniki.ElementyDoNarysowania? GiveBridgeLongSectionElemsToDraw(
	int canvasH,
	int canvasW,
	double coordX,
	double coordY,
	LC_Szkicowniki.Skala scale,
	LC_Szkicowniki.Jednostki units,
	CDMKolekcjaPunktow RoadLinePoints,
	double offsetX,
	double offsetY,
	int currentDxPosition,
	CadDocument? CAD)
	{
		//BELKOWY KABLOWY
		if (BridgeSupports is null || RoadLinePoints is null)
		{
			// Callers must accept null here, and nothing is drawn.
			return null;
		}

		//utworzenie obiektu do narysowania
		LC_Szkicowniki.ElementyDoNarysowania elem = new LC_Szkicowniki.ElementyDoNarysowania(
		canvasH,
		canvasW,
		coordX,
		coordY,
		units,
		scale);

		//pkt1 na osi drogi
		CDMPunkt axis1_roadLinePoint = null;
		//inclination
		double curretnRoadLineInclination = CalculateRoadLineInclination(RoadLinePoints.listaPkt);
		//Dodanie wszystkich osi i podpór do przekroju
		AddAllBridgeAxisLinesAndSupports(elem, RoadLinePoints, currentDxPosition, offsetX, offsetY, CAD, ref axis1_roadLinePoint);
		// AddAllBridgeAxisLinesAndSupports must run first because it fills axis1_roadLinePoint by
		// ref; if the point stays null, the superstructure routine returns without drawing. The
		// asphalt thickness is passed as the distance from the road line.
		double asphaltThickness = Settings.SettingsService.Instance.Settings.UNasphaltThickness;

		//inclined version
		GiveBridgeSuperstructureElemsToDraw_inclined(elem, axis1_roadLinePoint, curretnRoadLineInclination, asphaltThickness, false, G4, CAD);

		// BELKOWY KABLOWY - czasami występują przesunięcia wysokości terenu i jest problem z tym by mosty wychodziły poza nasypy
		AddBottomTerrainPointsForSupportsHeightSet(elem, currentDxPosition, offsetX, offsetY, CAD);

		return elem;
	}



	private void GiveBridgeSuperstructureElemsToDraw_flat(LC_Szkicowniki.ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, bool crossBeamHeightLikeGirder, double crossBeamDistFromGirder, CadDocument? CAD)
	{
		if (p0 == null)
		{
			return;
		}

		//LEFT
		CDMPunkt left_p2 = p0.PolarL(0.5 * crossBeamWidth, false).PolarD(distFromRoadLine, false);
		//RIGHT
		CDMPunkt right_p2 = left_p2.PolarP(TotalAxisLenght + crossBeamWidth, false);
		//LEFT UP
		CDMPunkt left_up = left_p2.PolarD(G3, false);
		//RIGHT UP
		CDMPunkt right_up = right_p2.PolarD(G3, false);
		//CDMPoligon
		CDMKolekcjaPunktow poligon_1 = new CDMKolekcjaPunktow();
		poligon_1.Add(left_p2);
		poligon_1.Add(right_p2);
		poligon_1.Add(right_up);
		poligon_1.Add(left_up);
		//RYSOWANIE1
		elem.DodajPoligon(poligon_1, Options.brushSuperstructureDark, Brushes.Black, 0.4, 1, 3);



		//POLIGON 2 z przedotworami
		CDMKolekcjaPunktow poligon_2 = new CDMKolekcjaPunktow();
		double crossBeamHeight = crossBeamHeightLikeGirder ? G3 : G3 - crossBeamDistFromGirder;
		//LEFT
		CDMPunkt left_l_p4 = left_p2.PolarD(crossBeamHeight, false);//też left_up z poprzedniego
		//RIGHT
		CDMPunkt right_l_p4 = left_l_p4.PolarP(crossBeamWidth, false);
		//RIGHT DOWN
		CDMPunkt right_r_p4 = right_l_p4.PolarG(crossBeamHeight - G2, false);
		//dodanie do kolekcji punktów
		poligon_2.Add(left_p2);
		poligon_2.Add(left_l_p4);
		poligon_2.Add(right_l_p4);
		poligon_2.Add(right_r_p4);

		//wyznaczenie nastepnych punktów i dodanie do kolekcji
		//temporal_right_p4 będzie się zmieniał w pętli
		List<double> listLengths = new List<double> { LT1, LT2, LT3, LT4 };

		double xDistance = 0.0;

		for (int i = 0; i < SpansNr; i++)
		{
			double length = listLengths[i];
			xDistance += length;

			CDMPunkt temporal_right_p4 = right_r_p4.PolarP(xDistance, false);
			CDMPunkt temporal_left_p4 = temporal_right_p4.PolarD(crossBeamHeight - G2, false);//up
			CDMPunkt temporal_left_p3 = temporal_left_p4.PolarL(crossBeamWidth, false);//down
			CDMPunkt temporal_right_p3 = temporal_right_p4.PolarL(crossBeamWidth, false);//down

			poligon_2.Add(temporal_right_p3);
			poligon_2.Add(temporal_left_p3);
			poligon_2.Add(temporal_left_p4);
			poligon_2.Add(temporal_right_p4);
		}

		poligon_2.Add(right_p2);


		elem.DodajPoligon(poligon_2, Options.brushSuperstructureLight, Brushes.Black, 0.2, 1, 4);
	}

	/// <summary>
	/// Draws two polygons along the road inclination. The first is the full-depth band of depth G3
	/// over TotalAxisLenght + crossBeamWidth. The second is the crossbeam profile: a
	/// crossBeamWidth-wide block at the first axis and after each span, joined by a segment offset
	/// by crossBeamHeight - G2. When a CadDocument is given, both polygons are also exported to it.
	/// </summary>
	private void GiveBridgeSuperstructureElemsToDraw_inclined(
	LC_Szkicowniki.ElementyDoNarysowania elem,
	CDMPunkt? p0,            // absolute point [x, y] (w/o offsets) - nie rotowany
	double inclination,     // wyrażona w m/m
	double distFromRoadLine,

	bool crossBeamHeightLikeGirder,
	double crossBeamDistFromGirder, CadDocument? CAD)
	{
		if (p0 == null)
		{
			return;
		}

		//LEFT
		CDMPunkt left_p2 = p0.PolarL(0.5 * crossBeamWidth, false).PolarD(distFromRoadLine + 0.5 * crossBeamWidth * inclination, false);
		//RIGHT
		CDMPunkt right_p2 = left_p2.PolarP(TotalAxisLenght + crossBeamWidth, false).PolarG((TotalAxisLenght + crossBeamWidth) * inclination, false);
		//LEFT UP
		CDMPunkt left_up = left_p2.PolarD(G3, false);
		//RIGHT UP
		CDMPunkt right_up = right_p2.PolarD(G3, false);
		//CDMPoligon
		CDMKolekcjaPunktow poligon_1 = new CDMKolekcjaPunktow();
		// The corner order (bottom left, bottom right, right top, left top) gives a closed,
		// non-crossing quadrilateral.
		poligon_1.Add(left_p2);
		poligon_1.Add(right_p2);
		poligon_1.Add(right_up);
		poligon_1.Add(left_up);
		//RYSOWANIE1
		elem.DodajPoligon(poligon_1, Options.brushSuperstructureDark, Brushes.Black, 0.4, 1, 3);



		//POLIGON 2 z przedotworami
		CDMKolekcjaPunktow poligon_2 = new CDMKolekcjaPunktow();
		// Called from the long section with false and G4, so with G3 = 1.5 the height is 1.5 -
		// 0.15 = 1.35.
		double crossBeamHeight = crossBeamHeightLikeGirder ? G3 : G3 - crossBeamDistFromGirder;
		//LEFT
		CDMPunkt left_r_p4 = left_p2.PolarD(crossBeamHeight, false);//też left_up z poprzedniego
		//RIGHT
		CDMPunkt right_l_p4 = left_r_p4.PolarP(crossBeamWidth, false).PolarG(crossBeamWidth * inclination, false);
		//RIGHT DOWN
		CDMPunkt right_r_p4 = right_l_p4.PolarG(crossBeamHeight - G2, false);
		//dodanie do kolekcji punktów
		poligon_2.Add(left_p2);
		poligon_2.Add(left_r_p4);
		poligon_2.Add(right_l_p4);
		poligon_2.Add(right_r_p4);

		//wyznaczenie nastepnych punktów i dodanie do kolekcji
		//temporal_right_p4 będzie się zmieniał w pętli
		List<double> listLengths = new List<double> { LT1, LT2, LT3, LT4 };

		double xDistance = 0.0;

		// SpansNr must not exceed 4, the length of listLengths; a larger value makes the index
		// throw ArgumentOutOfRangeException.
		for (int i = 0; i < SpansNr; i++)
		{
			double length = listLengths[i];
			xDistance += length;

			// xDistance accumulates, so with spans 15 and 20 the later crossbeam blocks sit 15 and
			// 35 m beyond the first. The offset grows as xDistance × inclination.
			CDMPunkt temporal_right_p4 = right_r_p4.PolarP(xDistance, false).PolarG(xDistance * inclination, false);
			CDMPunkt temporal_left_p4 = temporal_right_p4.PolarD(crossBeamHeight - G2, false);//up
			CDMPunkt temporal_left_p3 = temporal_left_p4.PolarL(crossBeamWidth, false).PolarD(crossBeamWidth * inclination, false);//down
			CDMPunkt temporal_right_p3 = temporal_right_p4.PolarL(crossBeamWidth, false);//down

			poligon_2.Add(temporal_right_p3);
			poligon_2.Add(temporal_left_p3);
			poligon_2.Add(temporal_left_p4);
			poligon_2.Add(temporal_right_p4);
		}
		// Ending at right_p2 closes the profile back to the bottom edge of the first polygon.
		poligon_2.Add(right_p2);
		elem.DodajPoligon(poligon_2, Options.brushSuperstructureLight, Brushes.Black, 0.2, 1, 4);

		// Without a CadDocument only the on-screen elements are produced. Otherwise the second
		// polygon is hatched on the "-S" layer, and both outlines go to the "-L" layer.
		if (CAD != null)
		{
			int rgbConcrete = CADoptions.HatchRGBConcrete;
			CAD.AddHatch_fromCDM(poligon_2, true, true, $"{CADoptions.layerUN}-S", LC_DWGJson.eWidth.G018, CADoptions.HatchPatternConcrete, CADoptions.HatchScaleConcrete, rgbConcrete, rgbConcrete, rgbConcrete, 0.0, "Continuous", 0, 0.0);
			CAD.AddPolyline_fromCDM(poligon_1, true, true, CADoptions.layerUN + "-L", CADoptions.UNlineThick, "Continuous", 0, 0.0);
			CAD.AddPolyline_fromCDM(poligon_2, true, true, CADoptions.layerUN + "-L", CADoptions.UNlineThick, "Continuous", 0, 0.0);
		}
	}
}
