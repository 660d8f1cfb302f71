/*
 * Describes two bridge variants built on BridgeBaseData and computes their lengths, slab and steel
 * volumes and long-section drawings. The first has steel beams between cross-beam blocks at every
 * support, and the second has one beam between two corner blocks. Each constructor stores beam
 * heights and profile names for each road class. Quantity and drawing code both pick among them
 * through the shared static Variables.currentRoadClass, falling back to the A values. Drawing
 * first places axis lines and supports through base-class helpers, which yield the first axis
 * point, then builds superstructure polygons from it along the road inclination for the WPF figure
 * and, when a CadDocument is given, for CAD layers.
 */
using BridgeVarGen.Generator.Estimation.SteelBeams;
using BridgeVarGen.Generator.Settings;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Windows.Media;
using BridgeVarGen.Core; 
using BridgeVarGen.Core.Drawing; 
using CoreValidation = BridgeVarGen.Core.CoreValidation;

namespace BridgeVarGen.Generator.BridgesData.CSV
{
    /// <summary>
    /// Multi-span variant. G1 is the length of the two end cross-beam blocks and G2 of each
    /// interior one, as GiveCrossBeamPoints_withoutSlab and the volume formulas use them.
    /// </summary>
    public class Bridge_Z6_BelZesp_data : BridgeBaseData
    {

        /// <summary>
        /// Length of each end cross-beam block; it is also added once to the total bridge length.
        /// </summary>
        public double G1 { get; set; }
        /// <summary>
        /// Length of each interior cross-beam block; middle-span beams lose all of it and end-span
        /// beams lose half.
        /// </summary>
        public double G2 { get; set; }
        /// <summary>
        /// Extra height added to the beam height for the cross-beam blocks, the slab volume and the
        /// total superstructure height.
        /// </summary>
        public double dHG { get; set; }
        /// <summary>
        /// Beam heights per road class; H_A is also the fallback when the class is empty, not
        /// convertible or has no case.
        /// </summary>
        public double H_A { get; set; }
        public double H_S { get; set; }
        public double H_GP { get; set; }
        public double H_G { get; set; }
        public double H_Z { get; set; }
        public double H_L { get; set; }
        public double H_D { get; set; }
        /// <summary>
        /// Slab thickness term: multiplies length and width in the slab volume and offsets beams
        /// and blocks below the road-line offset in drawings.
        /// </summary>
        public double DPL { get; set; }
        /// <summary>
        /// Profile names per road class, used as keys into SteelBeamDatabase.Beams; A_profile is
        /// the fallback in the same cases as H_A.
        /// </summary>
        public string A_profile { get; set; }
        public string S_profile { get; set; }
        public string GP_profile { get; set; }
        public string G_profile { get; set; }
        public string Z_profile { get; set; }
        public string L_profile { get; set; }
        public string D_profile { get; set; }

        /// <summary>
        /// Distance each end-span beam runs past its end axis: GiveBeamLenght adds it, and the
        /// drawing starts the left beam and ends the right beam this far outside the axes.
        /// </summary>
        public double BeamSupOverAxis = 0.2;

        /// <summary>
        /// Only sets the type; unlike the full constructor it computes no support data, axis length
        /// or total length.
        /// </summary>
        public Bridge_Z6_BelZesp_data() : base()
        {

			Type = BridgeType.BelZesp;
		}

        public Bridge_Z6_BelZesp_data(int Nr,
                           string KeyName,
    					   string Kod,
                           int SpansNr,
                           double LT1,
                           double LT2,
                           double LT3,
                           double LT4,
                           double G1,
                           double G2,
                           double dHG,
                           double H_A,
                           double H_S,
                           double H_GP,
                           double H_G,
                           double H_Z,
                           double H_L,
                           double H_D,
                           double DPL,
                           string A_profile,
                           string S_profile,
                           string GP_profile,
                           string G_profile,
                           string Z_profile,
                           string L_profile,
                           string D_profile

                           ):base(Nr, KeyName, Kod, SpansNr, LT1, LT2, LT3, LT4)

        {
			this.Type = BridgeType.BelZesp;

			this.G1 = G1;
            this.G2 = G2;
            this.dHG = dHG;
            this.H_A = H_A;
            this.H_S = H_S;
            this.H_GP = H_GP;
            this.H_G = H_G;
            this.H_Z = H_Z;
            this.H_L = H_L;
            this.H_D = H_D;
            this.DPL = DPL;
            this.A_profile = A_profile;
            this.S_profile = S_profile;
            this.GP_profile = GP_profile;
            this.G_profile = G_profile;
            this.Z_profile = Z_profile;
            this.L_profile = L_profile;
            this.D_profile = D_profile;

            // These run after every property is set; GiveTotalBridgeLenght reads G1, so the total
            // is only right once G1 is assigned above.
            CreateInitialSupportData();
            CalculateTotalAxisLenght();
            TotalBridgeLength = GiveTotalBridgeLenght();
		}


        /// <summary>
        /// All four LT values are added whatever SpansNr is, plus one G1. Example: spans 20, 25,
        /// 20, 0 and G1 = 1.0 give 66.0.
        /// </summary>
        public override double GiveTotalBridgeLenght()
        {
            var result = LT1 + LT2 + LT3 + LT4 + G1;
            return result;
        }


        /// <summary>
        /// An end span loses half of G2 at its interior support and gains BeamSupOverAxis past the
        /// end axis; a middle span loses half of G2 at each end. Example: Lt = 20 and G2 = 1.0 give
        /// 19.7 for an end span and 19.0 for a middle span.
        /// </summary>
        private double GiveBeamLenght(double Lt, bool middleSpan)
        {
            double result;
            if (!middleSpan)
            {
                result = Lt - 0.5 * G2 + BeamSupOverAxis;
            }
            else
            {
                result = Lt - G2;
            }

            return result;
        }


        /// <summary>
        /// Slab volume is a full-length plate plus the cross-beam blocks under it, whose height is
        /// beam height plus dHG and whose width leaves slabG1 free on each side.
        /// </summary>
        public override double GiveTotalSlabVolume(double bridgeWidth)
        {
            double slabWithoutSlasts = GiveTotalBridgeLenght() * bridgeWidth * DPL;


            double UN_SC_steelBeamH_A = GiveCurrentSteelBeamHeightByRoadClass();
            // Width left out on each side of the blocks; with bridgeWidth = 10 the blocks are 9
            // wide.
            double slabG1 = 0.5;

            // Two end blocks of length G1. Example: width 10, G1 = 1.0, beam height 0.6 and dHG =
            // 0.1 give 2 × 9 × 1.0 × 0.7 = 12.6.
            double slabG1_volume = 2 * (bridgeWidth - 2 * slabG1) * G1 * (UN_SC_steelBeamH_A + dHG);
            // One interior block per interior support, SpansNr - 1 of them. A single span has
            // none, so this term is 0.
            double slabG2_volume = SpansNr > 1 ?
                                    (SpansNr - 1) * ((UN_SC_steelBeamH_A + dHG) * G2 * (bridgeWidth - 2 * slabG1))
                                    : 0;

            return slabWithoutSlasts + slabG1_volume + slabG2_volume;
        }


        /// <summary>
        /// Steel volume is beam count × profile area × summed beam lengths. The lengths come from
        /// the spans LT1, LT2 and LT3, with LT2 taken as a middle span and the other two as end
        /// spans.
        /// </summary>
        public override double GiveTotalBeamsVolume(double bridgeWidth)
        {

            double BeamsSpacing = BridgeVarGen.Generator.Settings.SettingsService.Instance.Settings.SteelBeamsSpacing;
            // Working width is the bridge width less 2.0.
            int BeamsCount = GetBeamCount(bridgeWidth - 2.0, BeamsSpacing);
            string profile = GiveCurrentSteelBeamProfileByRoadClass();
            // The profile for the current road class must be a key of SteelBeamDatabase.Beams
            // before its Area is read below.
            CoreValidation.Guard.IsTrue(
                SteelBeamDatabase.Beams.ContainsKey(profile),
                "ERR_INVALID_DATA",
                "Tabela danych profili stalowych nie zawiera aktualnej nazwy profilu");
            double beamArea = SteelBeamDatabase.Beams[profile].Area;
            // The table area is scaled by 0.0001 before it is multiplied by lengths and the beam
            // count.
            beamArea *= 0.0001;
            double l1 = GiveBeamLenght(LT1, false);
            double l2 = GiveBeamLenght(LT2, true);
            double l3 = GiveBeamLenght(LT3, false);
            double result = (l1 + l2 + l3) * beamArea * BeamsCount;
            return result;
        }

        /// <summary>
        /// Counts beams placed at the given spacing across the working width, both edges included,
        /// with a floor of 2. Example: 8.0 / 1.5 floors to 5, plus 1 gives 6, while 1.0 / 1.5 gives
        /// 1, which is raised to 2. A negative width also ends at 2.
        /// </summary>
        public static int GetBeamCount(double workingWidth, double spacing)
        {
            int rawCount = (int)Math.Floor(workingWidth / spacing) + 1;
            return Math.Max(2, rawCount);
        }


        /// <summary>
        /// Returns null without supports or road-line points. Otherwise it fills one figure in a
        /// fixed order: axes and supports, then the superstructure, then terrain points.
        /// </summary>
        public override ElementyDoNarysowania GiveBridgeLongSectionElemsToDraw(int canvasH,
                                                                               int canvasW,
                                                                               double coordX,
                                                                               double coordY,
                                                                               Skala scale,
                                                                               Jednostki units,
                                                                               CDMKolekcjaPunktow RoadLinePoints,
                                                                               double offsetX,
                                                                               double offsetY,
                                                                               int currentDxPosition,
																			   CadDocument CAD)
        {

            if (BridgeSupports == null || RoadLinePoints == null)
                return null;

            //fill figures:
            ElementyDoNarysowania fig = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            //Create first axis and first support point ayis1point: (axis1point == bridgePoint)
            //Create first line Ax-1-:
            CDMPunkt axis1point = null;
            // The inclination from the road-line points goes to the superstructure so that beams
            // and blocks follow the road slope.
            double roadLineInclination = CalculateRoadLineInclination(RoadLinePoints.listaPkt);
            // axis1point is passed by ref, and the superstructure starts from whatever value it
            // holds afterwards. If it is still null, no superstructure is drawn.
            AddAllBridgeAxisLinesAndSupports(fig,
                                             RoadLinePoints,
                                             currentDxPosition,
                                             offsetX,
                                             offsetY,
                                             CAD,
                                             ref axis1point);


            //add superstructure:
            double distFromRoadLine = Settings.SettingsService.Instance.Settings.UNasphaltThickness;
            // distFromRoadLine, the asphalt thickness from settings, is the first offset below the
            // road line for every superstructure part.
            GiveBridgeSuperstructureElemsToDraw(fig, axis1point, distFromRoadLine, roadLineInclination, CAD);


            //add terrain points of supports heightset:
            AddBottomTerrainPointsForSupportsHeightSet(fig, currentDxPosition, offsetX, offsetY, CAD);




            return fig;
        }

        /// <summary>
        /// Draws beams only for 2 to 4 spans, then one polygon built from a cross-beam block at
        /// every support plus two closing points. The same point list goes to the WPF figure and,
        /// if CAD is given, to a hatch and an outline.
        /// </summary>
        private void GiveBridgeSuperstructureElemsToDraw(ElementyDoNarysowania elem,
                                                         CDMPunkt p0,
                                                         double distFromRoadLine,
                                                         double inclination,
                                                         CadDocument CAD)

        {
            if (p0 == null)
                return;


            // One height, chosen by road class, is shared by beams and cross-beam blocks so that
            // both line up.
            double steelBeamHeight = GiveCurrentSteelBeamHeightByRoadClass();

            //rysuj belki podłużne:
            if (SpansNr >= 2 && SpansNr <= 4)
                AddBeamsDrawing_3andMoreSpans(elem, p0, distFromRoadLine, steelBeamHeight, inclination, CAD);


            //rysuj poprzeczki:
            List<double> lenghts = new List<double>() { LT1, LT2, LT3, LT4 };
            // Takes four points per support in support order, so the list runs along the slab
            // underside with each block hanging from it; p9 and p10 then close it along the top.
            List<CDMPunkt> crossBeams = new List<CDMPunkt>();
            CDMPunkt pTmp = p0;
            double currentLenght = 0;
            double heightUpBeam = steelBeamHeight + dHG;
            // Runs SpansNr + 1 times, once per support. Example: SpansNr = 3 with spans 20, 25 and
            // 20 places supports at 0, 20, 45 and 65 along the axis.
            for (int dx = 0; dx < SpansNr + 1; dx++)
            {
                // The first and last supports get blocks of length G1, and the interior ones get
                // blocks of length G2.
                bool side = (dx == 0 || dx == SpansNr) ? true : false; //support == side of bridge
                List<CDMPunkt> crossBeam_global = GiveCrossBeamPoints_withoutSlab(side, pTmp, heightUpBeam, distFromRoadLine, inclination);
                crossBeams.AddRange(crossBeam_global);

                // Positions past the four LT values count as 0, so the index never leaves the
                // list.
                double nextLenght = dx < lenghts.Count ? lenghts[dx] : 0;
                currentLenght += nextLenght;
                // Each support point is measured from p0 by the running length, not from the
                // previous point, with a vertical shift of length × inclination.
                pTmp = p0.PolarP(currentLenght).PolarG(currentLenght * inclination);
            }

            //add beams:
            CDMPunkt p9 = p0.PolarP(TotalAxisLenght + 0.5 * G1).PolarG((TotalAxisLenght + 0.5 * G1) * inclination).PolarD(distFromRoadLine);
            CDMPunkt p10 = p0.PolarL(0.5 * G1).PolarD(distFromRoadLine + 0.5 * G1 * inclination);
            crossBeams.Add(p9);
            crossBeams.Add(p10);

            CDMKolekcjaPunktow allcrossBeams = new CDMKolekcjaPunktow() { listaPkt = crossBeams };

            elem.DodajPoligon(allcrossBeams, Options.brushSuperstructureLight, Brushes.Black, 0.2, 0.85, 4);
            // CAD output is optional; with CAD null only the WPF figure gets the polygon.
            if (CAD != null)
            {
                int HatchRGB = CADoptions.HatchRGBConcrete;
                CAD.AddHatch_fromCDM(allcrossBeams, true, true, layer: CADoptions.layerUN + "-S", lineWidth: eWidth.G018,
                                     sPatern: CADoptions.HatchPatternConcrete, rScale: CADoptions.HatchScaleConcrete,
                                     iColorR: HatchRGB, iColorG: HatchRGB, iColorB: HatchRGB, angleDeg: 0);
                CAD.AddPolyline_fromCDM(allcrossBeams, true, true, layer: CADoptions.layerUN + "-L", lineWidth: CADoptions.UNlineThick);
            }
        }

        /// <summary>
        /// Draws one beam polygon per span. The first starts BeamSupOverAxis outside the first
        /// axis, the last ends BeamSupOverAxis outside the last axis, and any other starts half a
        /// G2 after its left support. The caller limits SpansNr to 2..4, the size of lenghts.
        /// </summary>
        private void AddBeamsDrawing_3andMoreSpans(ElementyDoNarysowania elem,
                                                  CDMPunkt p0,
                                                  double distFromRoadLine,
                                                  double beamHeight,
                                                  double inclination,
                                                  CadDocument CAD)
        {

            double beamGap = BeamSupOverAxis;
            List<double> lenghts = new List<double>() { LT1, LT2, LT3, LT4 };
            CDMPunkt beamStartPoint = null;
            CDMKolekcjaPunktow beam = null;
            double nextLenght = 0;

            //create beams without points from support:
            for (int dx = 0; dx < SpansNr; dx++)
            {
                double currentLenght = lenghts[dx];
                if (dx == 0)
                { //left beam:
                    // The beamGap × inclination term keeps the vertical position in step with the
                    // slope over the beamGap shift. Example: LT1 = 20 and G2 = 1.0 give a beam
                    // starting 0.2 before the first axis, 19.7 long and ending 0.5 before the next
                    // support.
                    beamStartPoint = p0.PolarL(beamGap).PolarD(distFromRoadLine + DPL + beamGap * inclination);
                    beam = GiveSteelBeamPointsCollectionInLongSection(beamStartPoint,
                                                                      PrefBeamInsertPoint.leftUP,
                                                                      currentLenght,
                                                                      false,
                                                                      beamHeight,
                                                                      inclination);
                }
                else if (dx == SpansNr - 1)
                { //right beam:
                    // With rightUP the point builder shifts this point back by the beam length, so
                    // the point given here becomes the beam's right end.
                    beamStartPoint = p0.PolarP(TotalAxisLenght + beamGap).PolarG((TotalAxisLenght + beamGap) * inclination).PolarD(distFromRoadLine + DPL);
                    beam = GiveSteelBeamPointsCollectionInLongSection(beamStartPoint,
                                                                      PrefBeamInsertPoint.rightUP,
                                                                      currentLenght,
                                                                      false,
                                                                      beamHeight,
                                                                      inclination);
                }
                else
                { //middle beam:
                    // nextLenght holds the sum of the earlier spans. Example: LT1 = 20, LT2 = 25
                    // and G2 = 1.0 give a start at 20.5 and a length of 24, ending at 44.5, half a
                    // G2 before the support at 45.
                    beamStartPoint = p0.PolarP(nextLenght + 0.5 * G2).PolarG((nextLenght + 0.5 * G2) * inclination).PolarD(distFromRoadLine + DPL);
                    beam = GiveSteelBeamPointsCollectionInLongSection(beamStartPoint,
                                                                      PrefBeamInsertPoint.leftUP,
                                                                      currentLenght,
                                                                      true,
                                                                      beamHeight,
                                                                      inclination);
                }

                // Advanced after the beam is built, so it always equals the start axis of the
                // following span.
                nextLenght += currentLenght;

                elem.DodajPoligon(beam, Options.brushSuperstructureDark, Brushes.Black, 0.4, 1, 3);
                if (CAD != null)
                {
                    CAD.AddPolyline_fromCDM(beam, true, true, layer: CADoptions.layerUN + "-L", lineWidth: CADoptions.UNlineThin);

                }
            }

        }


        /// <summary>
        /// Builds the four corners of one beam outline: the top edge runs along the slope from p1,
        /// and both ends are then offset Hbeam by PolarD. rightUP moves the insertion point to the
        /// right end; leftUP and any other value keep it at the left end. Returns null for null p0.
        /// </summary>
        private CDMKolekcjaPunktow GiveSteelBeamPointsCollectionInLongSection(CDMPunkt p0,  //p0 to punkt wstawienia belki
                                                                PrefBeamInsertPoint insertPoint,
                                                                   double Lt,
                                                                   bool middleSpan,
                                                                   double Hbeam,
                                                                   double inclination)
        {

            if (p0 == null)
                return null;

            double beamLength = GiveBeamLenght(Lt, middleSpan);
            CDMPunkt p1 = null;
            switch (insertPoint)
            {
                case PrefBeamInsertPoint.leftUP:
                    p1 = p0;
                    break;
                case PrefBeamInsertPoint.rightUP:
                    p1 = p0.PolarL(beamLength).PolarD(beamLength * inclination);
                    break;
                default:
                    p1 = p0;
                    break;
            }

            //beam points:
            CDMPunkt ph1 = p1.PolarP(beamLength).PolarG(beamLength * inclination);
            CDMPunkt ph2 = ph1.PolarD(Hbeam);
            CDMPunkt ph3 = p1.PolarD(Hbeam);

            CDMKolekcjaPunktow result = new CDMKolekcjaPunktow()
            {
                listaPkt = new List<CDMPunkt>() { p1, ph1, ph2, ph3 }
            };

            return result;
        }

        /// <summary>
        /// Reads the shared static Variables.currentRoadClass. A null or empty class, one not
        /// convertible to RoadClass, or an enum value without a case all give H_A. The mapping
        /// matches GiveCurrentSteelBeamProfileByRoadClass, so height and profile always come from
        /// the same class.
        /// </summary>
        public double GiveCurrentSteelBeamHeightByRoadClass()
        {
            if (String.IsNullOrEmpty(Variables.currentRoadClass))
                return H_A; //default value
            else
            {
                RoadClass crc;
                if (HelpMet.TryConvertToEnum<RoadClass>(Variables.currentRoadClass, out crc))
                {
                    switch (crc)
                    {
                        case RoadClass.A:
                            return H_A;
                        case RoadClass.S:
                            return H_S;
                        case RoadClass.GP:
                            return H_GP;
                        case RoadClass.G:
                            return H_G;
                        case RoadClass.Z:
                            return H_Z;
                        case RoadClass.L:
                            return H_L;
                        case RoadClass.D:
                            return H_D;
                        default:
                            return H_A;
                    }
                }
                else
                {
                    return H_A; //default value
                }
            }
        }

        /// <summary>
        /// Same mapping as the height method, returning the profile name used as the key into
        /// SteelBeamDatabase.Beams.
        /// </summary>
        public string GiveCurrentSteelBeamProfileByRoadClass()
        {
            if (String.IsNullOrEmpty(Variables.currentRoadClass))
                return A_profile; //default value
            else
            {
                RoadClass crc;
                if (HelpMet.TryConvertToEnum<RoadClass>(Variables.currentRoadClass, out crc))
                {
                    switch (crc)
                    {
                        case RoadClass.A:
                            return A_profile;
                        case RoadClass.S:
                            return S_profile;
                        case RoadClass.GP:
                            return GP_profile;
                        case RoadClass.G:
                            return G_profile;
                        case RoadClass.Z:
                            return Z_profile;
                        case RoadClass.L:
                            return L_profile;
                        case RoadClass.D:
                            return D_profile;
                        default:
                            return A_profile;
                    }
                }
                else
                {
                    return A_profile; //default value
                }
            }
        }

        /// <summary>
        /// Example: height 0.6, dHG = 0.1 and DPL = 0.25 give 0.95.
        /// </summary>
        public override double GiveTotalSuperstructureHeight()
        {
            return GiveCurrentSteelBeamHeightByRoadClass() + dHG + DPL;
        }

        /// <summary>
        /// Builds a two-point line at the beam bottom. The first point is the road-line point
        /// lowered by asphalt thickness, DPL and beam height (no dHG), and the second is carried
        /// TotalAxisLenght along the slope. Its X and Y are read directly, so a null point throws.
        /// </summary>
        public override List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
        {
            double UN_SC_slabH = Settings.SettingsService.Instance.Settings.UNasphaltThickness;
            double UN_SC_steelBeamH = GiveCurrentSteelBeamHeightByRoadClass();

            CDMPunkt p1 = new CDMPunkt(axis1_roadLinePoint.X, axis1_roadLinePoint.Y - UN_SC_slabH - DPL - UN_SC_steelBeamH);
            CDMPunkt p2 = p1.PolarP(TotalAxisLenght).PolarD(TotalAxisLenght * roadLineInclination);

            return new List<CDMPunkt>() { p1, p2 };
        }

        /// <summary>
        /// Builds one block. s0 is half a block length before p0 at slab-underside depth, with
        /// slope correction, and s1 is heightWithoutSlab further by PolarD. s2 runs the block
        /// length from s1 with no slope term, while s3 runs it from s0 along the slope.
        /// </summary>
        private List<CDMPunkt> GiveCrossBeamPoints_withoutSlab(bool sideCrossBeam, CDMPunkt p0, double heightWithoutSlab, double distFromRoadLine, double inclination)
        {
            if (p0 == null)
                return null;

            List<CDMPunkt> corssBeamPolyline = new List<CDMPunkt>();
            double lenght = sideCrossBeam ? G1 : G2;
            CDMPunkt s0 = null;
            CDMPunkt s1 = null;
            CDMPunkt s2 = null;
            CDMPunkt s3 = null;



            s0 = p0.PolarL(0.5 * lenght).PolarD(distFromRoadLine + DPL + 0.5 * lenght * inclination);
            s1 = s0.PolarD(heightWithoutSlab);
            s2 = s1.PolarP(lenght);
            s3 = s0.PolarP(lenght).PolarG(lenght * inclination);

            corssBeamPolyline.Add(s0);
            corssBeamPolyline.Add(s1);
            corssBeamPolyline.Add(s2);
            corssBeamPolyline.Add(s3);


            return corssBeamPolyline;
        }
    }






    /// <summary>
    /// Frame variant with one beam whose length comes from LT1 alone, placed between two corner
    /// blocks: one at the first axis point and one TotalAxisLenght along the slope from it. Beam
    /// heights and profiles follow the road class as in Bridge_Z6_BelZesp_data.
    /// </summary>
    public class Bridge_Z6_RamZesp_data : BridgeBaseData
    {
        /// <summary>
        /// Added once to the total length, sets the corner block's offset outside each axis and
        /// enters cornerDx.
        /// </summary>
        public double G1 { get; set; }
        /// <summary>
        /// Corner block width, used both in drawing and in the slab volume.
        /// </summary>
        public double G2 { get; set; }
        public double G3 { get; set; }
        public double B1 { get; set; }
        public double B2 { get; set; }
        public double H_A { get; set; }
        public double H_S { get; set; }
        public double H_GP { get; set; }
        public double H_G { get; set; }
        public double H_Z { get; set; }
        public double H_L { get; set; }
        public double H_D { get; set; }
        public double DPL { get; set; }
        public string A_profile { get; set; }
        public string S_profile { get; set; }
        public string GP_profile { get; set; }
        public string G_profile { get; set; }
        public string Z_profile { get; set; }
        public string L_profile { get; set; }
        public string D_profile { get; set; }

        /// <summary>
        /// Overhang of the beam past each end axis; the beam is LT1 + 2 × 0.2 long.
        /// </summary>
        public double BeamSupOverAxis = 0.2;
        /// <summary>
        /// Extra corner depth under the beam, added to the superstructure height, the slab volume
        /// and the corner height.
        /// </summary>
        public double cornerDyUnderBeamSup = 0.1;

        public Bridge_Z6_RamZesp_data() : base()
        {
            Type = BridgeType.RamZesp;

            // Unlike the other parameterless constructor, this one computes TotalBridgeLength,
            // using whatever LT values the base constructor leaves and G1 still at its default 0.
            TotalBridgeLength = GiveTotalBridgeLenght();
        }

        public Bridge_Z6_RamZesp_data(int Nr,
                                     string KeyName,
                                     string Kod,
                                     int SpansNr,
                                     double LT1,
                                     double LT2,
                                     double LT3,
                                     double LT4,
                                     double G1,
                                     double G2,
                                     double G3,
                                     double B1,
                                     double B2,
                                     double H_A,
                                     double H_S,
                                     double H_GP,
                                     double H_G,
                                     double H_Z,
                                     double H_L,
                                     double H_D,
                                     double DPL,
                                     string A_profile,
                                     string S_profile,
                                     string GP_profile,
                                     string G_profile,
                                     string Z_profile,
                                     string L_profile,
                                     string D_profile
                                   ) : base(Nr, KeyName, Kod, SpansNr, LT1, LT2, LT3, LT4)
        {
            Type = BridgeType.RamZesp;
            this.G1 = G1;
            this.G2 = G2;
            this.G3 = G3;
            this.B1 = B1;
            this.B2 = B2;
            this.H_A = H_A;
            this.H_S = H_S;
            this.H_GP = H_GP;
            this.H_G = H_G;
            this.H_Z = H_Z;
            this.H_L = H_L;
            this.H_D = H_D;
            this.DPL = DPL;
            this.A_profile = A_profile;
            this.S_profile = S_profile;
            this.GP_profile = GP_profile;
            this.G_profile = G_profile;
            this.Z_profile = Z_profile;
            this.L_profile = L_profile;
            this.D_profile = D_profile;

            CreateInitialSupportData();
            CalculateTotalAxisLenght();
            TotalBridgeLength = GiveTotalBridgeLenght();
        }

        /// <summary>
        /// This class has no dHG; the corner depth takes its place. Example: height 0.6 and DPL =
        /// 0.25 give 0.95.
        /// </summary>
        public override double GiveTotalSuperstructureHeight()
        {
            return GiveCurrentSteelBeamHeightByRoadClass() + DPL + cornerDyUnderBeamSup;
        }


        public override double GiveTotalBridgeLenght()
        {
            var result = LT1 + LT2 + LT3 + LT4 + G1;
            return result;
        }

        /// <summary>
        /// Slab plate plus two corner blocks across the full width. Each block is a rectangle G2 by
        /// (beam height + cornerDyUnderBeamSup) plus a triangle whose legs both equal the beam
        /// height. Example: width 10, G2 = 1.5 and height 0.6 give 2 × (10.5 + 1.8) = 24.6 on top
        /// of the plate.
        /// </summary>
        public override double GiveTotalSlabVolume(double bridgeWidth)
        {
            double slabWithoutSlasts = GiveTotalBridgeLenght() * bridgeWidth * DPL;

            double steelBeamHeight = GiveCurrentSteelBeamHeightByRoadClass();
            double cornerFrameSurfaceArea = 2 * (bridgeWidth * G2 * (steelBeamHeight + cornerDyUnderBeamSup) + 0.5 * steelBeamHeight * steelBeamHeight * bridgeWidth);

            return slabWithoutSlasts + cornerFrameSurfaceArea;
        }

        /// <summary>
        /// Uses a single beam length for the whole bridge, taken from LT1 and BeamSupOverAxis,
        /// times profile area and beam count; LT2 to LT4 are not read here.
        /// </summary>
        public override double GiveTotalBeamsVolume(double bridgeWidth)
        {
            double BeamsSpacing = BridgeVarGen.Generator.Settings.SettingsService.Instance.Settings.SteelBeamsSpacing;
            int BeamsCount = GetBeamCount(bridgeWidth - 2.0, BeamsSpacing);
            string profile = GiveCurrentSteelBeamProfileByRoadClass();
            CoreValidation.Guard.IsTrue(
                SteelBeamDatabase.Beams.ContainsKey(profile),
                "ERR_INVALID_DATA",
                "Tabela danych profili stalowych nie zawiera aktualnej nazwy profilu");
            double beamArea = SteelBeamDatabase.Beams[profile].Area;
            beamArea *= 0.0001;
            // Example: LT1 = 20 gives 20.4.
            double beamLenght = GiveBeamLenght(BeamSupOverAxis);

            double result = beamLenght * beamArea * BeamsCount;
            return result;
        }

        public static int GetBeamCount(double workingWidth, double spacing)
        {
            int rawCount = (int)Math.Floor(workingWidth / spacing) + 1;
            return Math.Max(2, rawCount);
        }

        /// <summary>
        /// dx is added at both ends of LT1.
        /// </summary>
        private double GiveBeamLenght(double dx)
        {
            double result = LT1 + 2 * dx;
            return result;
        }

        /// <summary>
        /// Same line as the beam bridge builds; cornerDyUnderBeamSup is not included in the depth.
        /// </summary>
        public override List<CDMPunkt> GiveBottomSuperstructureLinePoints(CDMPunkt axis1_roadLinePoint, double roadLineInclination)
        {
            double UN_SC_steelBeamH = GiveCurrentSteelBeamHeightByRoadClass();
            double UN_SC_slabH = Settings.SettingsService.Instance.Settings.UNasphaltThickness;

            CDMPunkt p1 = new CDMPunkt(axis1_roadLinePoint.X, axis1_roadLinePoint.Y - UN_SC_slabH - DPL - UN_SC_steelBeamH);
            CDMPunkt p2 = p1.PolarP(TotalAxisLenght).PolarD(TotalAxisLenght * roadLineInclination);

            return new List<CDMPunkt>() { p1, p2 };
        }

        /// <summary>
        /// Same order as the beam bridge: null without supports or road-line points, otherwise axes
        /// and supports first so that axis1point is set, then this class's superstructure, then
        /// terrain points.
        /// </summary>
        public override ElementyDoNarysowania GiveBridgeLongSectionElemsToDraw(int canvasH,
                                                                               int canvasW,
                                                                               double coordX,
                                                                               double coordY,
                                                                               Skala scale,
                                                                               Jednostki units,
                                                                               CDMKolekcjaPunktow RoadLinePoints,
                                                                               double offsetX,
                                                                               double offsetY,
                                                                               int currentDxPosition,
                                                                               CadDocument CAD)

        {

            if (BridgeSupports == null || RoadLinePoints == null)
                return null;

            //fill figures:
            ElementyDoNarysowania fig = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            //Create first axis and first support point ayis1point: (axis1point == bridgePoint)
            //Create first line Ax-1-:
            CDMPunkt axis1point = null;
            double roadLineInclination = CalculateRoadLineInclination(RoadLinePoints.listaPkt);
            AddAllBridgeAxisLinesAndSupports(fig,
                             RoadLinePoints,
                             currentDxPosition,
                             offsetX,
                             offsetY,
                             CAD,
                             ref axis1point);


            //Add first line from support points 1 to 2 plus add beam to draw
            double distFromRoadLine = Settings.SettingsService.Instance.Settings.UNasphaltThickness;
            GiveBridgeSuperstructureElemsToDraw(fig, axis1point, distFromRoadLine, roadLineInclination, CAD);


            //add terrain points of supports heightset:
            AddBottomTerrainPointsForSupportsHeightSet(fig, currentDxPosition, offsetX, offsetY, CAD);


            return fig;
        }

        /// <summary>
        /// Draws the beam on its own, then one closed polygon of the left corner points followed by
        /// the right corner points. The right group is built at p0 moved TotalAxisLenght along the
        /// slope.
        /// </summary>
        private void GiveBridgeSuperstructureElemsToDraw(ElementyDoNarysowania elem,
                                                         CDMPunkt p0,
                                                         double distFromRoadLine,
                                                         double inclination,
                                                         CadDocument CAD)
        {
            if (p0 == null)
                return;

            double steelBeamHeight = GiveCurrentSteelBeamHeightByRoadClass();

            //add central beam:
            CDMKolekcjaPunktow beam = GiveSteelBeamPointsCollectionInLongSection(p0, distFromRoadLine, steelBeamHeight, inclination);
            elem.DodajPoligon(beam, Options.brushSuperstructureDark, Brushes.Black, 0.6, 1, 3);
            if (CAD != null)
            {
                CAD.AddPolyline_fromCDM(beam, true, true, layer: CADoptions.layerUN + "-L", lineWidth: CADoptions.UNlineThin);

            }


            //add framecorner:
            List<CDMPunkt> cornerFrameLeft = GiveCornerFramePointsCollectionInLongSection(p0, true, distFromRoadLine, steelBeamHeight, inclination);


            double currentLenght = TotalAxisLenght;
            CDMPunkt p1 = p0.PolarP(currentLenght).PolarG(currentLenght * inclination);
            List<CDMPunkt> cornerFrameRight = GiveCornerFramePointsCollectionInLongSection(p1, false, distFromRoadLine, steelBeamHeight, inclination);

            //important to add right points in reverse to properly draw as polyline
            List<CDMPunkt> total = cornerFrameLeft;
            // total is the same list object as cornerFrameLeft, so AddRange extends that list in
            // place.
            total.AddRange(cornerFrameRight);


            CDMKolekcjaPunktow cornerFrame = new CDMKolekcjaPunktow() { listaPkt = total };
            elem.DodajPoligon(cornerFrame, Options.brushSuperstructureLight, Brushes.Black, 0.4, 0.85, 3);

            if (CAD != null)
            {
                int HatchRGB = CADoptions.HatchRGBConcrete;
                CAD.AddHatch_fromCDM(cornerFrame, true, true, layer: CADoptions.layerUN + "-S", lineWidth: eWidth.G018, 
                                    sPatern: CADoptions.HatchPatternConcrete, rScale: CADoptions.HatchScaleConcrete, iColorR: HatchRGB, iColorG: HatchRGB, iColorB: HatchRGB, angleDeg: 0);
                CAD.AddPolyline_fromCDM(cornerFrame, true, true, layer: CADoptions.layerUN + "-L", lineWidth: CADoptions.UNlineThick);
            }



        }

        /// <summary>
        /// Builds a beam outline starting BeamSupOverAxis before p0 and DPL below the road-line
        /// offset, with the slope term for that shift. It has four corners as in the other class's
        /// beam, always inserted at the left end.
        /// </summary>
        private CDMKolekcjaPunktow GiveSteelBeamPointsCollectionInLongSection(CDMPunkt p0,  //p0 to początek podpory na wysokosci przekroju ramy
                                                   double distFromRoadLine,
                                                   double Hbeam,
                                                   double inclination)
        {

            if (p0 == null)
                return null;
            double dx = BeamSupOverAxis;
            double beamLength = GiveBeamLenght(dx);
            CDMPunkt p1 = p0.PolarL(dx).PolarD(distFromRoadLine + DPL + dx * inclination);

            //beam points:
            CDMPunkt p2 = p1.PolarP(beamLength).PolarG(beamLength * inclination);
            CDMPunkt p3 = p2.PolarD(Hbeam);
            CDMPunkt p4 = p1.PolarD(Hbeam);

            CDMKolekcjaPunktow result = new CDMKolekcjaPunktow()
            {
                listaPkt = new List<CDMPunkt>() { p1, p2, p3, p4 }
            };
            return result;
        }

        public double GiveCurrentSteelBeamHeightByRoadClass()
        {
            if (String.IsNullOrEmpty(Variables.currentRoadClass))
                return H_A; //default value
            else
            {
                RoadClass crc;
                if (HelpMet.TryConvertToEnum<RoadClass>(Variables.currentRoadClass, out crc))
                {
                    switch (crc)
                    {
                        case RoadClass.A:
                            return H_A;
                        case RoadClass.S:
                            return H_S;
                        case RoadClass.GP:
                            return H_GP;
                        case RoadClass.G:
                            return H_G;
                        case RoadClass.Z:
                            return H_Z;
                        case RoadClass.L:
                            return H_L;
                        case RoadClass.D:
                            return H_D;
                        default:
                            return H_A;
                    }
                }
                else
                {
                    return H_A; //default value
                }
            }
        }

        public string GiveCurrentSteelBeamProfileByRoadClass()
        {
            if (String.IsNullOrEmpty(Variables.currentRoadClass))
                return A_profile; //default value
            else
            {
                RoadClass crc;
                if (HelpMet.TryConvertToEnum<RoadClass>(Variables.currentRoadClass, out crc))
                {
                    switch (crc)
                    {
                        case RoadClass.A:
                            return A_profile;
                        case RoadClass.S:
                            return S_profile;
                        case RoadClass.GP:
                            return GP_profile;
                        case RoadClass.G:
                            return G_profile;
                        case RoadClass.Z:
                            return Z_profile;
                        case RoadClass.L:
                            return L_profile;
                        case RoadClass.D:
                            return D_profile;
                        default:
                            return A_profile;
                    }
                }
                else
                {
                    return A_profile; //default value
                }
            }
        }

        /// <summary>
        /// Builds five points of one corner block. On the left, p1 lies half a G1 outside the axis
        /// at the road-line offset and p2 is cornerH further by PolarD. p3 is G2 across, p4 is at
        /// beam-bottom depth cornerDx from the axis, and p5 is where a line through p4 meets the
        /// sloping line through temPunkt. The right side swaps PolarP and PolarL and lists p5 to
        /// p1, so left-then-right forms one outline.
        /// </summary>
        private List<CDMPunkt> GiveCornerFramePointsCollectionInLongSection(CDMPunkt p0,  //p0 to początek podpory na wysokosci przekroju ramy
                                                                    bool left,
                                                                    double distFromRoadLine,
                                                                    double Hbeam,
                                                                    double inclination)
        {

            if (p0 == null)
                return null;
            List<CDMPunkt> corner0 = new List<CDMPunkt>();

            CDMPunkt p1 = null;
            CDMPunkt p2 = null;
            CDMPunkt p3 = null;
            CDMPunkt p4 = null;
            CDMPunkt p5 = null;

            // cornerDx equals G2 - 0.5 × G1. Example: G1 = 1.0 and G2 = 1.5 give 1.0; with DPL =
            // 0.25 and height 0.6, cornerH = 0.95.
            double cornerH = DPL + Hbeam + cornerDyUnderBeamSup;
            double cornerDx = 0.5*G1 + (G2-G1);
            // temPunkt lies on the slab underside at the axis; the first line for p5 passes
            // through it with the road slope.
            CDMPunkt temPunkt = p0.PolarD(distFromRoadLine + DPL);

            if (left)
            {
                p1 = p0.PolarL(0.5 * G1).PolarD(distFromRoadLine + 0.5 * G1 * inclination);
                // The slope term cancels the one applied to p1, so p2 ends at distFromRoadLine +
                // cornerH from p0's height; the right side adds it for the same reason.
                p2 = p1.PolarD(cornerH - 0.5 * G1 * inclination);
                p3 = p2.PolarP(G2);
                p4 = p0.PolarD(distFromRoadLine + DPL + Hbeam).PolarG(cornerDx * inclination).PolarP(cornerDx);

                // The length 2.0 only places a second point on each line. The second pair is p4
                // and p3 shifted 2 by PolarG and 2 by PolarP.
                p5 = CDM.PunktPrzecieciaDwochProstych(temPunkt, temPunkt.PolarP(2.0).PolarG(2.0 * inclination), p4, p3.PolarG(2).PolarP(2));

                corner0.Add(p1);
                corner0.Add(p2);
                corner0.Add(p3);
                corner0.Add(p4);
                corner0.Add(p5);

            }
            else
            {
                p1 = p0.PolarP(0.5 * G1).PolarG(0.5 * G1 * inclination).PolarD(distFromRoadLine);
                p2 = p1.PolarD(cornerH + 0.5 * G1 * inclination);
                p3 = p2.PolarL(G2);
                p4 = p0.PolarD(distFromRoadLine + DPL + Hbeam).PolarD(cornerDx * inclination).PolarL(cornerDx);

                p5 = CDM.PunktPrzecieciaDwochProstych(temPunkt, temPunkt.PolarL(2).PolarD(2*inclination), p4, p3.PolarG(2).PolarL(2));

                // Reverse order, so this group continues the outline from the left group's p5 and
                // ends at the outer p1.
                corner0.Add(p5);   
                corner0.Add(p4);
                corner0.Add(p3);
                corner0.Add(p2);
                corner0.Add(p1);

            }

            return corner0;
        }
    }

}
