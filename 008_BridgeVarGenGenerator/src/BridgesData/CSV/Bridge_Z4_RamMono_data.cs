/*
 * Models a monolithic frame bridge of one or two spans from its geometric parameters. It derives
 * missing span lengths, computes length and concrete volume, and builds long-section outlines for
 * the canvas and, when a CAD document is given, for CAD. Each full constructor sets the parameters
 * first, then creates the support data, then the axis length, and finally the total length.
 * Drawing begins in GiveBridgeLongSectionElemsToDraw. The superstructure is then closed from a
 * left and a right corner point list. Both corner builders and GiveBottomSuperstructureLinePoints
 * share the corner slope grade from GiveCornerSlopeGrade.
 */
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Generator.Settings;
using System.Windows.Media;

namespace BridgeVarGen.Generator.BridgesData.CSV
{
	public class Bridge_Z4_RamMono_data : BridgeBaseData
	{
		public double Ls { get; set; }
		public double G1 { get; set; }
		public double G2 { get; set; }
		public double G3 { get; set; }
		public double G4 { get; set; }
		public double G5 { get; set; }
		public double G6 { get; set; }
		public double B { get; set; }


		/// <summary>
		/// TotalBridgeLength is computed before any property here is assigned. Later assignments to
		/// LT or G3 do not update it.
		/// </summary>
		public Bridge_Z4_RamMono_data() 
		{
			Type = BridgeType.RamMono;
			TotalBridgeLength = GiveTotalBridgeLenght();
		}
		/// <summary>
		/// Takes the file form without LT and G6 and passes an empty KeyName to the base. All three
		/// are derived before the support and length calls, so those calls see the derived values.
		/// </summary>
		public Bridge_Z4_RamMono_data(int Nr, string Kod, int SpansNr, double Ls, double G1, double G2, double G3, double G4, double G5, double B) 
		:base(Nr, string.Empty, Kod, SpansNr)
		{
			Type = BridgeType.RamMono;

			this.Ls = Ls;
			this.G1 = G1;
			this.G2 = G2;
			this.G3 = G3;
			this.G4 = G4;
			this.G5 = G5;
			this.B = B;

			//brakujące parametry LT1, LT2, G6 i KeyName wyliczane z wartości odczytanych z pliku
			CalculateMissingParameters_LT1_LT2_G6_KeyName(skip_G6_and_KeyName:false);


			CreateInitialSupportData();
			CalculateTotalAxisLenght();
			TotalBridgeLength = GiveTotalBridgeLenght();
		}

		/// <summary>
		/// Takes the complete parameter set, so nothing is derived.
		/// </summary>
		public Bridge_Z4_RamMono_data(int Nr, string KeyName, string Kod, int SpansNr, double LT1, double LT2, double LT3, double LT4, double Ls, double G1, double G2, double G3, double G4, double G5, double G6, double B) 
		: base(Nr, KeyName, Kod, SpansNr, LT1, LT2, LT3, LT4)
		{
			Type = BridgeType.RamMono;

			this.Ls = Ls;
			this.G1 = G1;
			this.G2 = G2;
			this.G3 = G3;
			this.G4 = G4;
			this.G5 = G5;
			this.G6 = G6;
			this.B = B;

			CreateInitialSupportData();
			CalculateTotalAxisLenght();
			TotalBridgeLength = GiveTotalBridgeLenght();
		}



		public override double GiveTotalSuperstructureHeight()
		{
			return G2;
		}

		public override double GiveTotalBridgeLenght()
		{
			// Adds half of G3 beyond each end axis, which matches the corner points placed 0.5 *
			// G3 outside the end axes. For example, LT1 = 12, the other LT values 0 and G3 = 0.8
			// give 12.8.
			return LT1 + LT2 + LT3 + LT4 + G3;
		}

		public override double GiveTotalSlabVolume(double bridgeWidth)
		{
			// Always zero, because the deck concrete (ExtraW * L * G1) is counted in
			// GiveTotalBeamsVolume instead.
			return 0;
		}

		public override double GiveTotalBeamsVolume(double bridgeWidth)
		{
			double L = GiveTotalBridgeLenght();
			
			double A_przęsła = 0.5 * L; //pole wycinka
			double ExtraW = bridgeWidth - 2.0; //szerokość płyty poza podporami mostu
			double BConcrete = ExtraW * L * G1; //koncrete

			//końcówki zakrzywione ( = trapez x 2)
			double Beams_arcs = 2 * (ExtraW * G4 * (G2 - G1)
									 + ExtraW * 0.5 * (G2 - G1) * G6);

			// Example: width 10, L = 12.8, G1 = 0.5, G2 = 1.2, G4 = 1.0 and G6 = 2 give 6.4 + 51.2
			// + 2 * (5.6 + 5.6) = 80.0.
			return A_przęsła + BConcrete + Beams_arcs;
		}

		/// <summary>
		/// p1 lies on the slab underside at the first axis and is used only as a line reference.
		/// The returned order p2, p3, p5, p4 runs from the bottom of the left corner up its slope,
		/// along the underside, and down to the bottom of the right corner.
		/// </summary>
		public override List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
		{
			double cornerSlopeGrade = GiveCornerSlopeGrade();
			
			//odległość od niwelety = grubość nawierzchni
			double DistanceFromRoad = Settings.SettingsService.Instance.Settings.UNasphaltThickness;

			CDMPunkt p1 = axis1_roadLinePoint.PolarG(DistanceFromRoad + G1, false);

			//Bridge profile static points
			CDMPunkt p2 = new CDMPunkt(
				axis1_roadLinePoint.X + 0.5 * G3 + (G4 - G3),
				axis1_roadLinePoint.Y - DistanceFromRoad - G2
				);

			//Bridge profile dynamic points (driven by roadline's inclination)
			CDMPunkt p3 = CDM.PunktPrzecieciaDwochProstych(
				p1,
				p1.PolarP(5, false).PolarD(5 * roadLineInclination),
				p2,
				p2.PolarP(5, false).PolarD(5 * cornerSlopeGrade),
				3
				);

			//Powtarzam to samo dla drugiej podpory
			double pTotalAxisLeng = TotalAxisLenght;

			// The end-axis road point is found by moving TotalAxisLenght along the road
			// inclination.
			CDMPunkt p0 = axis1_roadLinePoint.PolarP(pTotalAxisLeng, false).PolarD(pTotalAxisLeng * roadLineInclination);

			CDMPunkt p4 = new CDMPunkt(
							   p0.X - 0.5 * G3 - (G4 - G3),
							   p0.Y - DistanceFromRoad - G2
						   );

			CDMPunkt p5 = CDM.PunktPrzecieciaDwochProstych(
				p1,
				p1.PolarP(50, false).PolarD(50 * roadLineInclination),
				p4,
				p4.PolarL(5, false).PolarD(5 * cornerSlopeGrade),
				3
			);
			
			//zwrot listy wszystkich punktów
			return new List<CDMPunkt> { p2, p3, p5, p4 };
		}

		/// <summary>
		/// For one span with Ls = 10, G4 = 1.0 and G3 = 0.8, LT1 = 10 + 2 * 0.6 = 11.2. For two
		/// spans, LT1 = LT2 = 10.6. Any other span count leaves LT unchanged.
		/// </summary>
		public void CalculateMissingParameters_LT1_LT2_G6_KeyName(bool skip_G6_and_KeyName) 
		{
			if(SpansNr == 1) //jednoprzęsłowy
			{
				LT1 = Ls + 2 * (G4 - 0.5 * G3);
			}
			if(SpansNr == 2) //dwuprzęsłowy
			{
				double LT12 = Ls + (G4 - 0.5 * G3);
				LT1 = LT12;
				LT2 = LT12;
			}

			if (!skip_G6_and_KeyName)
			{
				G6 = 0.2 * Ls;

				//key-name, tj. klucz nazwy - format mostu
				KeyName = Helpers.GenerateKeyName(SpansNr, [LT1, LT2]);

			}
		}

		/// <summary>
		/// The axis and support call must run first, because it fills axis_1_RoadLinePoint by ref.
		/// If that point stays null, the superstructure is skipped but the terrain points are still
		/// added.
		/// </summary>
		public override ElementyDoNarysowania? GiveBridgeLongSectionElemsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, CDMKolekcjaPunktow RoadLinePoints, double offsetX, double offsetY, int currentDxPosition, CadDocument? CAD)
		{
			if (BridgeSupports == null || RoadLinePoints == null)
				return null;
			
			ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);
			CDMPunkt? axis_1_RoadLinePoint = null;
			double roadInclination = CalculateRoadLineInclination(RoadLinePoints.listaPkt);

			AddAllBridgeAxisLinesAndSupports(elem, RoadLinePoints, currentDxPosition, offsetX, offsetY, CAD, ref axis_1_RoadLinePoint);

			double DistanceFromRoad = Settings.SettingsService.Instance.Settings.UNasphaltThickness;


			GiveBridgeSuperstructureElemsToDraw(elem, axis_1_RoadLinePoint, DistanceFromRoad, roadInclination, CAD);

			AddBottomTerrainPointsForSupportsHeightSet(elem, currentDxPosition, offsetX, offsetY, CAD);

			return elem;
		}

		private void GiveBridgeSuperstructureElemsToDraw(ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, double inclination, CadDocument CAD)
		{
			if(p0 == null)
				return;

			List<CDMPunkt> cornerLeftPointsList = GiveCornerFramePointsCollectionInLongSection(p0, true, distFromRoadLine, inclination);
			
			double totalAxisLeng = TotalAxisLenght;
			CDMPunkt p5 = p0.PolarP(totalAxisLeng, false).PolarG(totalAxisLeng * inclination);
			
			List<CDMPunkt> cornerRightPointsList = GiveCornerFramePointsCollectionInLongSection(p5, false, distFromRoadLine, inclination);

			// This is the same list object as cornerLeftPointsList, so AddRange extends the left
			// list itself.
			List<CDMPunkt> cornerAppointedPointsList = cornerLeftPointsList;
			cornerAppointedPointsList.AddRange(cornerRightPointsList); //musi być cornerLeft -> cornerRight (i nie odwrotnie),
																	   //by zachować kolejność punktów obrysu

			CDMKolekcjaPunktow frame = new CDMKolekcjaPunktow()
			{
				listaPkt = cornerAppointedPointsList
			};


			// The polygon is always drawn on the canvas. CAD hatch and polyline are added only
			// when a document exists.
			elem.DodajPoligon(frame, Options.brushSuperstructureDark, System.Windows.Media.Brushes.Black, 0.4, 1);

			if (CAD != null)
			{
				int HatchRGB = CADoptions.HatchRGBConcrete;
				CAD.AddHatch_fromCDM(frame, true, true,
					CADoptions.layerUN + "-S", eWidth.G035, CADoptions.HatchPatternConcrete, CADoptions.HatchScaleConcrete, HatchRGB, HatchRGB, HatchRGB, 0.0);

				CAD.AddPolyline_fromCDM(frame, true, true,
					CADoptions.layerUN + "-L", CADoptions.UNlineThick);
			}

		}


		/// <summary>
		/// Left points run from the top down, then inward. Right points are returned in reverse so
		/// that concatenating left and right traces one continuous outline.
		/// </summary>
		private List<CDMPunkt> GiveCornerFramePointsCollectionInLongSection(CDMPunkt? p0, bool left, double distFromRoadLine, double inclination)
		{
			if(p0 == null)
				return null;
			
			List<CDMPunkt> pointsCollection = new List<CDMPunkt>();
			CDMPunkt? p1=null, p2=null, p3=null, p4=null;
			
			CDMPunkt p1_0 = p0.PolarD(distFromRoadLine + G1, false);
			double cornerSlopeGrade = GiveCornerSlopeGrade();


			if(left)
			{
				p1 = p0.PolarL(0.5 * G3, false).PolarD(distFromRoadLine + 0.5 * G3 * inclination);

				p2 = p1.PolarD(G2 - 0.5 * G3 * inclination, false);

				p3 = p2.PolarP(G4, false);

				p4 = CDM.PunktPrzecieciaDwochProstych(p1_0, p1_0.PolarP(5, false).PolarG(5 * inclination),
									   p3, p3.PolarP(5, false).PolarG(5 * cornerSlopeGrade),
									   3);


				pointsCollection.Add(p1);
				pointsCollection.Add(p2);
				pointsCollection.Add(p3);
				pointsCollection.Add(p4);
			}
			else //left == false
			{
				p1 = p0.PolarP(0.5 * G3, false).PolarG(0.5 * G3 * inclination).PolarD(distFromRoadLine);

				p2 = p1.PolarD(G2 + 0.5 * G3 * inclination, false);

				p3 = p2.PolarL(G4, false);

				p4 = CDM.PunktPrzecieciaDwochProstych(p1_0, p1_0.PolarP(50, false).PolarG(50 * inclination),
									   p3, p3.PolarL(5, false).PolarG(5 * cornerSlopeGrade),
									   3);

				pointsCollection.Add(p4);
				pointsCollection.Add(p3);
				pointsCollection.Add(p2);
				pointsCollection.Add(p1);
			}

			return pointsCollection;
		}

		
		/// <summary>
		/// Example: G2 = 1.2, G1 = 0.5 and G6 = 2 give 0.35. When G6 is zero or negative, the fixed
		/// grade 0.15 avoids dividing by it.
		/// </summary>
		private double GiveCornerSlopeGrade()
		{
			if (G6 > 0)
			{
				return (G2 - G1) / G6;
			}
			return 0.15;
		}
	}
}
