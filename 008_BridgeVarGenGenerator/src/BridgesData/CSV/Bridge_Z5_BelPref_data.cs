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
	public class Bridge_Z5_BelPref_data : BridgeBaseData
	{
		public string BTS { get; set; }
		public string BTW { get; set; }
		public bool ifBelkiT { get; set; }  //czy prefabrykaty to belki T? bool=true => (belki T), bool=false => (nie belki T)
		
		public double H1S { get; set; }
		public double H1W { get; set; }
		public double DPL { get; set; }
		public double H2S { get; set; }
		public double H2W { get; set; }
		public double G1 { get; set; }
		public double G2 { get; set; }
		public double DxPopSeat { get; set; } = 0.3; //dystans linii krawędzi przyczółka i prefabrykatu prostopadłego nad przyczółkiem
	

		public Bridge_Z5_BelPref_data()
		{
			Type = BridgeType.BelPref;
			TotalBridgeLength = GiveTotalBridgeLenght();
		}
		
		public Bridge_Z5_BelPref_data(int Nr, string KeyName, string Kod, int SpansNr, double LT1, double LT2, double LT3, double LT4, 
									  string BTS, string BTW, double H1S, double H1W, double DPL, double H2S, double H2W, double G1, double G2) 
		: base (Nr, KeyName, Kod, SpansNr, LT1, LT2, LT3, LT4)
		{
			Type = BridgeType.BelPref;

			this.BTS = BTS;
			this.BTW = BTW;
			SetIfBelkiT(); //ustawi ifBelkiT
			this.H1S = H1S;
			this.H1W = H1W;
			this.DPL = DPL;
			this.H2S = H2S;
			this.H2W = H2W;
			this.G1 = G1;
			this.G2 = G2;


			CreateInitialSupportData();
			CalculateTotalAxisLenght();
			TotalBridgeLength = GiveTotalBridgeLenght();
		}


		public void SetIfBelkiT()
		{
			// Any BTS containing 'T' counts as a T beam, so this must run after BTS is assigned,
			// since beam lengths and spacing depend on it.
			ifBelkiT = BTS != null && BTS.Contains('T') ? true : false;
		}

		public override double GiveTotalSuperstructureHeight()
		{
			// The deeper of the end crossbeam (H2S) and the inner crossbeam (H2W) sets the depth
			// of the superstructure.
			return Math.Max(H2S, H2W);
		}

		public override double GiveTotalBridgeLenght()
		{
			// Each end crossbeam reaches G1 - DxPopSeat past its end axis, as drawn.
			return LT1 + LT2 + LT3 + LT4 + 2 * (G1 - DxPopSeat);
		}

		public override double GiveTotalSlabVolume(double bridgeWidth)
		{
			/*płyta prostokątna 
			 * + belki poprzeczne nad przyczółkami
			 * + belki poprzeczne między przęsłami
			 * Wszystko w założeniu: grubość płyty DPL * (szerokość mostu)
			 */
			double A_prostokąt = GiveTotalBridgeLenght() * bridgeWidth * DPL;
			// Two end crossbeams, each G1 long and standing H2S - DPL below the slab, so the slab
			// depth is not counted twice.
			double B_naPrzyczółku = 2 * (H2S - DPL) * G1 * bridgeWidth;
			// One dividing crossbeam for each inner support, so there are SpansNr - 1 of them. A
			// single span has none.
			double C_dzielaceBelki = SpansNr > 1 ? 
									(SpansNr - 1) * ((H2W -  DPL) * G2 * bridgeWidth) : 
									0;									 

			return A_prostokąt + B_naPrzyczółku + C_dzielaceBelki;
		}

		public override double GiveTotalBeamsVolume(double bridgeWidth)
		{
			// Beams are laid from 0.2 inside each edge. A 10 m deck leaves a working width of 9.6.
			double dx = bridgeWidth - 2*0.2; //dystans pomiędzy dwoma belkami (od 0,2 przed krawędzią ustroju z jednej strony, do 0,2 przed krawędzią ustroju z drugiej strony)
			double belt = ifBelkiT ? BridgeVarGen.Generator.Settings.SettingsService.Instance.Settings.BeamsTSpacing : 0.9; //rozstaw belek: dla belek T z ustawień, dla pozostałych 0,9
			
			//WYZNACZANIE LICZBY BELEK
			int QoB = GetBeamCount(dx, belt, 0.9); //QoB => Quantity of Beams

			double beamsVolume = 0;

			/*SpansNr <3: czyli dla jedno lub dwuprzęsłowych:
				QoB belek o długości z BTS w każdym przęśle
			 */

			if (SpansNr < 3)
			{
				// A K12 beam on a span shorter than 11.3 is cut to LT1 + 0.4 instead of the
				// catalogue length. Only LT1 is checked, even when the bridge has two spans.
				double length = (!ifBelkiT && BTS == "K12" && LT1 < 11.3) ?
								LT1 + 0.4 : //dla krótkiego przęsła z belką K12
								Give_Beam_L(BTS); //długość belki z oznaczenia BTS
				
				double beamCSArea = Give_beamCSArea(BTS); //BTS / BTW - to samo, bo jeden ustrój

				beamsVolume = QoB * beamCSArea * length;

				//dla dwóch przęseł - podwójna objętość
				if(SpansNr == 2)
				{
					// Both spans of a two-span bridge use the same BTS beam, so the volume of one
					// span is doubled.
					beamsVolume *= 2;
				}
			}
			else
			{
				/* Dla 3 i więcej przęseł: 
					=> dwa przęsła skrajne: QoB prefabrykatów wg BTS
					=> przęsła pośrednie (SpansNr - 2): QoB prefabrykatów wg BTW
			 */
			
			//przęsła-brzegowe
			double beamOuterBeamLength = Give_Beam_L(BTS);
			double outerBeamCS = Give_beamCSArea(BTS);

			//przęsła-wewnątrz (prefabrykaty przęsłowe)
			double beamInnerBeamLength = Give_Beam_L(BTW);
			double innerBeamCS = Give_beamCSArea(BTW);

			beamsVolume = 
					(2 * (QoB * outerBeamCS * beamOuterBeamLength)) 
					+ 
					((SpansNr - 2) * (QoB * innerBeamCS * beamInnerBeamLength))
					;
		}

			return beamsVolume;
		}

		double Give_beamCSArea(string BT)
		{
			// Cross-section areas by beam code. Any code not listed gives 0, which makes the beam
			// volume zero without raising an error.
			return BT switch
			{
				"K12" => 0.2382,
				"K15" => 0.2691,
				"K18" => 0.3029,
				"T12" => 0.2258,
				"T15" => 0.2777,
				"T18" => 0.2777,
				"T21" => 0.3362,
				"T24" => 0.379,
				"T27" => 0.4247,
				_ => 0,
			};
		}

		public static int GetBeamCount(double workingWidth, double spacing, double beamWidth)
		{
			if (workingWidth < beamWidth)
			{
				return 0;
			}

			// The first beam uses one beam width and each further beam adds one spacing. With a
			// width of 9.6, a beam width of 0.9 and a spacing of 0.9, this gives floor(8.7 / 0.9)
			// + 1 = 10. If the width is narrower than one beam, the count is 0.
			return (int)Math.Floor((workingWidth - beamWidth) / spacing) + 1;
		}

		public override List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
		{
			List<CDMPunkt> pointList = new List<CDMPunkt>();

			//odległość od niwelety = grubość nawierzchni
			double DistanceFromRoad = Settings.SettingsService.Instance.Settings.UNasphaltThickness;



			// Bottom line at the first axis, H1S below the surfacing. Span counts other than 1 to
			// 4 return only this point.
			CDMPunkt p10 = new CDMPunkt(axis1_roadLinePoint.X,
										axis1_roadLinePoint.Y - DistanceFromRoad - H1S);
			pointList.Add(p10);


			if(SpansNr == 1 || SpansNr == 2)
			{
				// One or two spans have a constant depth, so a straight line to the far axis is
				// enough.
				CDMPunkt p20 = p10.PolarP(TotalAxisLenght, false).PolarD(TotalAxisLenght * roadLineInclination, false);
				pointList.Add(p20);
				
				return pointList;
			}

			if(SpansNr == 3 || SpansNr == 4)
			{
				CDMPunkt p11 = p10.PolarP(LT1, false).PolarD(LT1 * roadLineInclination, false);
				// At the end of the first span the depth changes from H1S to H1W, so the line
				// steps vertically.
				CDMPunkt p12 = p11.PolarG(H1W - H1S); //pod przęsłem LT1 wyskokość belki zmienia się na inną H1W

				pointList.Add(p11);
				pointList.Add(p12);
				
				//cd. p12, dla przęsła LT2
				CDMPunkt p13 = p12.PolarP(LT2, false).PolarD(LT2 * roadLineInclination, false); //wyskokość dla przęseł pośrednich na H1W
				pointList.Add(p13);


				//dla 3-przęsłowego (LT2, a potem LT3)
				if(SpansNr==3)
				{
					// Back to H1S for the last span, stepping back up by the same difference.
					CDMPunkt p14 = p13.PolarD(H1W - H1S); //pod przęsłem LT3 wyskokość belki zmienia się na inną H1S
					CDMPunkt p20 = p14.PolarP(LT3, false).PolarD(LT3 * roadLineInclination, false);

					pointList.Add(p14);
					pointList.Add(p20);

					return pointList;
				}

				//dla 4-przęsłowego (LT2, LT3, a potem jeszcze LT4)
				else if (SpansNr == 4)
				{
					CDMPunkt p14 = p13.PolarP(LT3, false).PolarD(LT3 * roadLineInclination, false);
					CDMPunkt p15 = p14.PolarD(H1W - H1S);
					CDMPunkt p20 = p15.PolarP(LT4, false).PolarD(LT4 * roadLineInclination, false);

					pointList.Add(p14);
					pointList.Add(p15);
					pointList.Add(p20);

					return pointList;
				}

				return pointList;
			}

			return pointList;
		}

		public override ElementyDoNarysowania? GiveBridgeLongSectionElemsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, CDMKolekcjaPunktow RoadLinePoints, double offsetX, double offsetY, int currentDxPosition, CadDocument? CAD)
		{
			if (BridgeSupports == null || RoadLinePoints == null)
				return null;
			
			ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);
			CDMPunkt? axis1_RoadLinePoints = null;
			double roadInclination = CalculateRoadLineInclination(RoadLinePoints.listaPkt);
			
			AddAllBridgeAxisLinesAndSupports (elem, RoadLinePoints, currentDxPosition, offsetX, offsetY, CAD, ref axis1_RoadLinePoints);
			
			double DistanceFromRoad = Settings.SettingsService.Instance.Settings.UNasphaltThickness;


			GiveBridgeSuperstructureElemsToDraw(elem, axis1_RoadLinePoints, DistanceFromRoad, roadInclination, CAD);

			AddBottomTerrainPointsForSupportsHeightSet(elem, currentDxPosition, offsetX, offsetY, CAD);

			return elem;
		}

		private void GiveBridgeSuperstructureElemsToDraw(ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, double inclination, CadDocument CAD)
		{
			if (p0 == null)
				return;

			if (SpansNr == 1)
			{
				AddBeamsDrawing_1span(elem, p0, distFromRoadLine, inclination, CAD);
			}
			else if( SpansNr == 2)
			{
				AddBeamsDrawing_2spans(elem, p0, distFromRoadLine, inclination, CAD);
			}
			else if(SpansNr > 2)
			{
				AddBeamsDrawing_3andMoreSpans(elem, p0, distFromRoadLine, inclination, CAD);
			}


			//cross beams over the supports (side beams at both ends, dividing beams over the inner supports), starting from axis1
			List<double> LT_list = new List<double> { LT1, LT2, LT3, LT4 };
			List<CDMPunkt> p0_crossBeam_collection = new List<CDMPunkt>();
			CDMPunkt? p = p0; //partial p, we start from axis1
			double LT_total_to_current_end_point = 0;

			// There are SpansNr + 1 supports. Index 0 and the last index get end crossbeams, and
			// the others get dividing crossbeams.
			for (int LTidx = 0; LTidx < SpansNr + 1; LTidx++)
			{
				bool sideCollection = LTidx != 0 && LTidx != SpansNr ? false : true;
				bool leftSide = LTidx == 0 ? true : false;

				List <CDMPunkt> new_prefBeamPC = GiveCrossBeamPoints_withoutSlab(sideCollection, leftSide, p, distFromRoadLine, inclination);
				
				p0_crossBeam_collection.AddRange(new_prefBeamPC);

				// After the last support there is no next span, so the step is 0. LT_list holds
				// four spans, so more than four spans reach past the list.
				double currentLenght_LT = LTidx < LT_list.Count ? LT_list[LTidx] : 0; //poza listą przęseł LT - 0
				
				LT_total_to_current_end_point += currentLenght_LT;
				p = p0.PolarP(LT_total_to_current_end_point, false).PolarG(LT_total_to_current_end_point * inclination);
			}



			//zamknięcie obrysu punktami na poziomie niwelety nad skrajnymi belkami poprzecznymi
			CDMPunkt pR1 = p0.PolarP(TotalAxisLenght + G1 - DxPopSeat, false).PolarG((TotalAxisLenght + G1 - DxPopSeat) * inclination, false).PolarD(distFromRoadLine, false);
			CDMPunkt pL1 = p0.PolarL(G1 - DxPopSeat, false).PolarD(distFromRoadLine + (G1 - DxPopSeat) * inclination, false);

			p0_crossBeam_collection.Add(pR1);
			p0_crossBeam_collection.Add(pL1);



			CDMKolekcjaPunktow crossFrame = new CDMKolekcjaPunktow()
			{
				listaPkt = p0_crossBeam_collection
			};


			elem.DodajPoligon(crossFrame, Options.brushSuperstructureLight, System.Windows.Media.Brushes.Black, 0.2, 0.85, 4);

			if (CAD != null)
			{
				int HatchRGB = CADoptions.HatchRGBConcrete;
				CAD.AddHatch_fromCDM(crossFrame, true, true,
					CADoptions.layerUN + "-S", eWidth.G035, CADoptions.HatchPatternConcrete, CADoptions.HatchScaleConcrete, HatchRGB, HatchRGB, HatchRGB, 0.0);

				CAD.AddPolyline_fromCDM(crossFrame, true, true,
					CADoptions.layerUN + "-L", CADoptions.UNlineThick);
			}

		}

		private void AddBeamsDrawing_1span(ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, double inclination, CadDocument CAD)
		{
			CDMPunkt p1 = p0.PolarP(0.5 * LT1, false).PolarG(0.5 * LT1 * inclination, false).PolarD(distFromRoadLine + DPL, false);

			double beamHeight = H1S - DPL;
			
			// Zero means no forced length, so GivePrefBeamPointsCollectionInLongSection falls back
			// to the catalogue length.
			double beamLengthIf1spanFirstK12 = (!ifBelkiT && BTS == "K12" && LT1 < 11.3) ? LT1 + 0.4 : 0;
			CDMKolekcjaPunktow pBeam = GivePrefBeamPointsCollectionInLongSection(BTS, beamHeight, p1, PrefBeamInsertPoint.middleUP, inclination, beamLengthIf1spanFirstK12);
		
			elem.DodajPoligon(pBeam, Options.brushSuperstructureDark, System.Windows.Media.Brushes.Black, 0.4, 1);

			if (CAD != null)
			{
				CAD.AddPolyline_fromCDM(pBeam, true, true,
					CADoptions.layerUN + "-L", CADoptions.UNlineThin);
			}
		}

		private void AddBeamsDrawing_2spans(ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, double inclination, CadDocument CAD)
		{
			// The end beams extend past the end axes by this overhang: 0.05 for T beams and 0.2
			// for other beams.
			double overhang = ifBelkiT ? 0.05 : 0.2; //prefabrykaty K12-K18 na wysunięciu 0.2; prefabrykaty T12-T27 na wysunięciu 0.05
			double beamHeight = H1S - DPL;

			//1st first beam:
			CDMPunkt p1 = p0.PolarL(overhang, false).PolarD(distFromRoadLine + DPL + overhang * inclination, false);
			
			CDMKolekcjaPunktow pBeamLeft = GivePrefBeamPointsCollectionInLongSection(BTS, beamHeight, p1, PrefBeamInsertPoint.leftUP, inclination);
			elem.DodajPoligon(pBeamLeft, Options.brushSuperstructureDark, System.Windows.Media.Brushes.Black, 0.4, 1);


			//2nd right beam:
			CDMPunkt p2 = p0.PolarP(TotalAxisLenght + overhang, false).PolarG((TotalAxisLenght + overhang) * inclination, false).PolarD(distFromRoadLine + DPL, false); ;

			CDMKolekcjaPunktow pBeamRight = GivePrefBeamPointsCollectionInLongSection(BTS, beamHeight, p2, PrefBeamInsertPoint.rightUP, inclination);
			elem.DodajPoligon(pBeamRight, Options.brushSuperstructureDark, System.Windows.Media.Brushes.Black, 0.4, 1);
		
			if (CAD != null)
			{
				CAD.AddPolyline_fromCDM(pBeamLeft, true, true,
					CADoptions.layerUN + "-L", CADoptions.UNlineThin);
				CAD.AddPolyline_fromCDM(pBeamRight, true, true,
					CADoptions.layerUN + "-L", CADoptions.UNlineThin);
			}
		}

		private void AddBeamsDrawing_3andMoreSpans(ElementyDoNarysowania elem, CDMPunkt? p0, double distFromRoadLine, double inclination, CadDocument CAD)
		{
			double overhang = ifBelkiT ? 0.05 : 0.2; //prefabrykaty K12-K18 na wysunięciu 0.2; prefabrykaty T12-T27 na wysunięciu 0.05
			List<double> LT_list = new List<double> { LT1, LT2, LT3, LT4 };

			double beamHeight = 0;
			CDMPunkt? p1 = null;
			CDMKolekcjaPunktow? pBeam = null;
			double LT_total_to_start_point = 0;

			for (int Didx = 0; Didx < SpansNr; Didx++)
			{
				// LT_list has four entries, so more than four spans would index past the end.
				double currentLenght_LT = LT_list[Didx];

				if(Didx == 0)
				{
					beamHeight = H1S - DPL;
					p1 = p0.PolarL(overhang, false).PolarD(distFromRoadLine + DPL + overhang * inclination, false);
					pBeam = GivePrefBeamPointsCollectionInLongSection(BTS, beamHeight, p1, PrefBeamInsertPoint.leftUP, inclination);
				}
				else if(Didx == SpansNr - 1)
				{
					beamHeight = H1S - DPL;
					p1 = p0.PolarP(TotalAxisLenght + overhang, false).PolarG((TotalAxisLenght + overhang) * inclination, false).PolarD(distFromRoadLine + DPL, false); ;
					pBeam = GivePrefBeamPointsCollectionInLongSection(BTS, beamHeight, p1, PrefBeamInsertPoint.rightUP, inclination);
				}
				else //in between
				{
					beamHeight = H1W - DPL;
					p1 = p0.PolarP(LT_total_to_start_point + 0.5 * currentLenght_LT, false).PolarG((LT_total_to_start_point + 0.5 * currentLenght_LT) * inclination, false).PolarD(distFromRoadLine + DPL);

					pBeam = GivePrefBeamPointsCollectionInLongSection(BTW, beamHeight, p1, PrefBeamInsertPoint.middleUP, inclination);
				}
				LT_total_to_start_point += currentLenght_LT;

				elem.DodajPoligon(pBeam, Options.brushSuperstructureDark, System.Windows.Media.Brushes.Black, 0.4, 1);

				if (CAD != null)
				{
					CAD.AddPolyline_fromCDM(pBeam, true, true,
						CADoptions.layerUN + "-L", CADoptions.UNlineThin);
				}
			}
		}


		private CDMKolekcjaPunktow? GivePrefBeamPointsCollectionInLongSection(string BTS_BTW, double beamHeight, CDMPunkt p0, PrefBeamInsertPoint insertPoint, double inclination, double forcedLength = 0)
		{
			if(p0 == null)
				return null;
			
			// A forcedLength above zero overrides the catalogue length taken from the code.
			double beamLeng = forcedLength > 0 ? forcedLength : Give_Beam_L(BTS_BTW);
			CDMPunkt? p1 = null;

			switch (insertPoint)
			{
				case PrefBeamInsertPoint.leftUP:
					p1 = p0;
					break;
				case PrefBeamInsertPoint.rightUP:
					// With rightUP, p0 is the right top corner. The beam runs back by its length
					// and drops along the road slope.
					p1 = p0.PolarL(beamLeng, false).PolarD(beamLeng * inclination, false);
					break;
				case PrefBeamInsertPoint.middleUP:
					p1 = p0.PolarL(0.5 * beamLeng, false).PolarD(0.5 * beamLeng * inclination, false);
					break;
				default:
					p1 = p0;
					break;
			}


			CDMPunkt p2 = p1.PolarP(beamLeng, false).PolarG(beamLeng * inclination, false);

			CDMPunkt p3 = p2.PolarD(beamHeight, false);
			CDMPunkt p4 = p1.PolarD(beamHeight, false);

			return new CDMKolekcjaPunktow()
			{
				listaPkt = new List<CDMPunkt>()
				{
					p1, p2, p3, p4
				}
			};
		}

		private double Give_Beam_L(string BTS_BTW)
		{
			if (string.IsNullOrEmpty(BTS_BTW))
				return 0;

			if (BTS_BTW.Length != 3)
				return 0;

			// Usuń pierwszą literę i konwertuj do liczby całkowitej
			int beamNr = Convert.ToInt32(BTS_BTW.Substring(1, 2));

			// The beam family comes from ifBelkiT, which is set from BTS, so a BTW code is also
			// shortened according to the BTS family.
			if(ifBelkiT)
			{
				return beamNr - 0.7; // T12 = 11.3, T15 = 14.3, T18 = 17.3
			}
			else
			{
				return beamNr - 0.3; // K12 = 11.7, K15 = 14.7, K18 = 17.7
			}
		}
		
		private List<CDMPunkt> GiveCrossBeamPoints_withoutSlab(bool sideCrossBeam, bool left, CDMPunkt p0, double distFromRoadLine, double inclination)
		{
			if(p0 == null)
				return null;
			
			List<CDMPunkt> pointsCollection = new List<CDMPunkt>();
			double tmpDX = sideCrossBeam ? G1 : G2; //boczna belka RC lub przęslowa belka prefabrykowana
			double tmpHeight = sideCrossBeam ? H2S : H2W;



			CDMPunkt? p11 = null, p12 = null, p13 = null, p14 = null;

			if(sideCrossBeam)
			{
				double xPopSeat = DxPopSeat; //dystans linii krawędzi przyczółka i prefabrykatu prostopadłego nad przyczółkiem

				if (left)
				{
					// The left end crossbeam starts G1 - DxPopSeat before the axis. With G1 = 1.0
					// it starts 0.7 before.
					p11 = p0.PolarL(tmpDX - xPopSeat, false).PolarD(distFromRoadLine + DPL + (tmpDX - xPopSeat) * inclination, false);
				}
				else //prawa belka - znajduje się od strony prawej podpory
				{
					// The right end crossbeam starts DxPopSeat before the end axis, which is the
					// mirror image of the left one.
					p11 = p0.PolarL(xPopSeat, false).PolarD(distFromRoadLine + DPL + xPopSeat * inclination, false);
				}
			}
			else
			{
				// A dividing crossbeam is centred on its support axis.
				p11 = p0.PolarL(0.5 * tmpDX, false).PolarD(distFromRoadLine + DPL + 0.5 * tmpDX * inclination, false);
			}

			p12 = p11.PolarD(tmpHeight - DPL, false); //DPL - grubość płyty ustroju
			p13 = p12.PolarP(tmpDX, false);
			p14 = p11.PolarP(tmpDX, false).PolarG(tmpDX * inclination, false);

			pointsCollection.Add(p11);
			pointsCollection.Add(p12);
			pointsCollection.Add(p13);
			pointsCollection.Add(p14);

			return pointsCollection;
		}
	}
}
