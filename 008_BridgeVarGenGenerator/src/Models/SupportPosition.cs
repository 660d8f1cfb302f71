/*
 * Holds the position of one bridge support in its _km fields and turns its section geometry into
 * drawing output. Positions come from the pillar constructor, from the copy constructor that
 * offsets another support, or from MoveSupports. GenerateSection hands this object and a
 * foundation type to the assigned ISupportSectionBuilder. GiveElementsToDraw reads each non-empty
 * outline group of GeomData and shifts it by the given offsets. It adds each group to the preview
 * collection through OdwrocZnakWspY. When a CadDocument is given, it also sends the shifted points
 * to the AddCAD_ helpers, which add polylines, grades, dimensions and labels.
 */
using System;
using BridgeVarGen.Generator.SupportsData.SectionBuilders;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using LC_CDM;
using LC_DWGJson.Document;
using LC_DWGJson;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;
using BridgeVarGen.Generator.Settings;

namespace BridgeVarGen.Generator.Models
{
    public class SupportPosition
    {
        // wymiary w metrach


        public ISupportSectionBuilder SectionBuilder { get; set; }



        /// <summary>
        /// Only the value 1 is tested. It selects one side for grade signs, dimension offsets and
        /// wing dimension direction, and any other value selects the opposite side.
        /// </summary>
        public int SupportNum { get; set; } // 1 - pierwszy, 2- ostatni

        // pozycja podłużna osi filaru

        public double? X_axis_km { get; set; } // = null oznacza, że przyczółek

        // wymiary dolnego wioska filaru

        public double? X_up_L_km { get; set; }
        public double? X_up_R_km { get; set; }

        public double? X_down_L_km { get; set; }
        public double? X_down_R_km { get; set; }

        public double squaredDistansToObst { get; set; }



        /// <summary>
        /// Starts as a fresh instance, so the null checks in GenerateSection and GiveElementsToDraw
        /// only matter if a caller assigns null.
        /// </summary>
        public SupportGeomData GeomData { get; set; } = new SupportGeomData();
        /// <summary>
        /// Leaves every position null and SupportNum at 0.
        /// </summary>
        public SupportPosition() { }
        
        /// <summary>
        /// Konstruktor dla filarów
        /// </summary>
        /// <param name="X_axis_km"></param>
        /// <param name="X_up_L_km"></param>
        /// <param name="X_up_R_km"></param>
        /// <param name="X_down_L_km"></param>
        /// <param name="X_down_R_km"></param>
        public SupportPosition(double X_axis_km, double? X_up_L_km, double? X_up_R_km, double? X_down_L_km, double? X_down_R_km)
        {
            // SupportNum stays 0 here, so the checks for SupportNum == 1 treat such a pillar as
            // the non-first side until a caller sets it.
            this.X_axis_km = X_axis_km;
            this.X_up_L_km = X_up_L_km;
            this.X_up_R_km = X_up_R_km;
            this.X_down_L_km = X_down_L_km;
            this.X_down_R_km = X_down_R_km;
        }

        /// <summary>
        /// metoda wyznacza pozycję podłużną podpory (filar lub przyczółek) na podstawie inneych podpór I, II, III, IV,....
        /// </summary>
        /// <param name="dataToCopy"></param>
        /// <param name="currentDx"></param>
        /// <param name="supWidth">szerokość podpory (filara)</param>
        public SupportPosition(SupportPosition dataToCopy, double currentDx, double supWidth, int supportNum)
        {
            // With no source, every position stays null and SupportNum stays 0. SectionBuilder is
            // never copied, and GeomData is a fresh instance in every case.
            if (dataToCopy == null) return;

            // dodajemy pozycję bieżącej kolejki
            X_axis_km = dataToCopy.X_axis_km + currentDx; // currentDx > 0 na prawo, <0 na lewo
            // Lifted nullable arithmetic, so a null source edge stays null. Each edge is widened
            // by half of supWidth away from the axis, then shifted. For example, X_up_L 10.0,
            // X_up_R 12.0, supWidth 2 and currentDx 30 give 39.0 and 43.0, and an axis of 11.0
            // becomes 41.0.
            X_up_L_km = dataToCopy.X_up_L_km - 0.5 * supWidth + currentDx; // do lewej
            X_up_R_km = dataToCopy.X_up_R_km + 0.5 * supWidth + currentDx; ; // do prawej

            // Same widening and shift as the upper edges, applied to the lower pair.
            X_down_L_km = dataToCopy.X_down_L_km - 0.5 * supWidth + currentDx; // do lewej
            X_down_R_km = dataToCopy.X_down_R_km + 0.5 * supWidth + currentDx; ; // do prawej

            SupportNum = supportNum;

        }

        /// <summary>
        /// Shifts all five positions by the same deltaX and leaves null ones null. GeomData and its
        /// points are not shifted here.
        /// </summary>
        public void MoveSupports(double deltaX)
        {
            // dodajemy pozycję bieżącej kolejki
            if (X_axis_km != null) X_axis_km += deltaX; // currentDx > 0 na prawo, <0 na lewo
            if (X_up_L_km != null) X_up_L_km += deltaX; // do lewej
            if (X_up_R_km != null) X_up_R_km += deltaX; // do prawej

            if (X_down_L_km != null) X_down_L_km += deltaX; // do lewej
            if (X_down_R_km != null) X_down_R_km += deltaX; // do prawej

        }

        public void GenerateSection(FoundationType fundType)
        {
            // The builder call is skipped when GeomData is null or no builder is set. The builder
            // receives this object, so it sees the current positions and SupportNum.
            if (GeomData is not null)
            {
                SectionBuilder?.GenerateSection(this, fundType);
            }
        }
        public void GiveElementsToDraw (ElementyDoNarysowania elem, double offsetX, double offsetY, CadDocument CAD, bool definingObstacleDrawingMode = false)
        {
            // geometria
            if (elem is null || GeomData is null) return;

            // Preview line widths are divided by this scale; the obstacle-defining mode flag
            // selects it through Options.
            double lineScale = Options.GiveLineScale(definingObstacleDrawingMode);
            // Forwarded to every AddCAD_ helper and CAD polyline call as their revertY argument.
            // CAD output receives the shifted points directly, while the preview receives them
            // through OdwrocZnakWspY.
            const bool wektorZlozony = false;
            eWidth supLineThick = CADoptions.SuplineThick;
            string supLayerName = CADoptions.layerSup;

            // AddCAD_fundData writes this through ref, and AddCAD_bodyData reads it, so the
            // foundation block must run before the body block. It stays 0 when there are no
            // foundation points or no CAD document.
            double odsadzkaFund = 0; // publiczna dla AddCAD_fundData i (Body, Wing)

            var geom = this.GeomData;

            // Obrys fundamentu - powierzchniowego, palowego - lub stal + słupy nośne
            if (geom.FoundationPoints.listaPkt.Count > 0)
            {
                // Every group is shifted the same way before drawing: by offsetX through PolarL
                // and by the negated offsetY through PolarD. The CAD helpers receive these same
                // shifted points.
                var fundPointsWithSoilMarginOffset = geom.FoundationPoints
                    .PolarL(offsetX, wektorZlozony: true, "")
                    .PolarD(-offsetY, wektorZlozony: true, "");

                // The preview gets only a filled polygon; dimensions, grades and labels go to CAD
                // output alone.
                elem.DodajPoligon(fundPointsWithSoilMarginOffset.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                if (CAD is not null)
                    AddCAD_fundData(CAD, geom, fundPointsWithSoilMarginOffset, wektorZlozony, supLayerName, supLineThick, ref odsadzkaFund);
            }

            // Obrys trzpienia

            if (geom.BodyPoints.listaPkt.Count > 0)
            {
                var bodyPoints = geom.BodyPoints
                    .PolarL(offsetX, wektorZlozony: true, "")
                    .PolarD(-offsetY, wektorZlozony: true, "");
                elem.DodajPoligon(bodyPoints.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                // Passes the odsadzkaFund set by the foundation block, which widens the offset of
                // the body height dimension.
                if (CAD is not null)
                    AddCAD_bodyData(CAD, geom, bodyPoints, wektorZlozony, supLayerName, supLineThick, odsadzkaFund);
            }
            // Obrys skrzydła

            if (geom.WingPoints.listaPkt.Count > 0)
            {
                var wingPoints = geom.WingPoints
                    .PolarL(offsetX, wektorZlozony: true, "")
                    .PolarD(-offsetY, wektorZlozony: true, "");
                elem.DodajPoligon(wingPoints.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                if (CAD is not null)
                    AddCAD_wingData(CAD, geom, wingPoints, wektorZlozony, supLayerName, supLineThick);
            }


            // Obrys płyty przejściowej

            if (geom.ApproachSlabPoints.listaPkt.Count > 0)
            {
                var approachSlabPoints = geom.ApproachSlabPoints
                    .PolarL(offsetX, wektorZlozony: true, "")
                    .PolarD(-offsetY, wektorZlozony: true, "");

                elem.DodajPoligon(approachSlabPoints.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                if (CAD is not null)
                    AddCAD_approachSlabData(CAD, geom, approachSlabPoints, wektorZlozony, supLayerName, supLineThick);
            }

            // obrys cokołu

            if (geom.CShapeFoundationPoints.listaPkt.Count > 0)
            {
                var csFundPoints = geom.CShapeFoundationPoints.PolarL(offsetX, wektorZlozony: true, "").PolarD(-offsetY, wektorZlozony: true, "");
                elem.DodajPoligon(csFundPoints.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                if (CAD is not null)
                    AddCAD_CSfundData(CAD, geom, csFundPoints, wektorZlozony, supLayerName, supLineThick);
            }



            // Skarpa
            if (geom.AbutmentSlopePoints.listaPkt.Count > 0)
            {
                var slopePoints = geom.AbutmentSlopePoints.PolarL(offsetX, wektorZlozony: true, "").PolarD(-offsetY, wektorZlozony: true, "");

                // The slope is the only open outline: DodajPolilinie for the preview and
                // addFirstPointAtTheEnd false for CAD. It goes on the obstacle layer rather than
                // the support layer.
                elem.DodajPolilinie(slopePoints.OdwrocZnakWspY(), Options.brushLineBottomTerrainForSupports, 1, 1);
                if (CAD is not null) CAD.AddPolyline_fromCDM(slopePoints, addFirstPointAtTheEnd: false, wektorZlozony, CADoptions.layerObst + "-L", CADoptions.ObsLineVeryThick, "Continuous");
            }

            // płyta wspornikowa pod nasypem 

            if (geom.ApproachSlabCantileverPoints.listaPkt.Count > 0)
            {
                var approachSlabCantileverPoints = geom.ApproachSlabCantileverPoints
                    .PolarL(offsetX, wektorZlozony: true, "")
                    .PolarD(-offsetY, wektorZlozony: true, "");

                elem.DodajPoligon(approachSlabCantileverPoints.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                // For the cantilever slab, CAD gets only a closed polyline; no dimensions are
                // added.
                if (CAD is not null)
                    CAD.AddPolyline_fromCDM(approachSlabCantileverPoints, addFirstPointAtTheEnd: true, wektorZlozony, supLayerName + "-L", supLineThick);
            }

            // obrys palo

            foreach (var element in geom.PilesPoints)
            {
                // Each pile outline is drawn on its own and empty ones are skipped. Piles use the
                // normal support line weight rather than supLineThick.
                if (element.listaPkt.Count > 0)
                {
                    var pointz = element
                        .PolarL(offsetX, wektorZlozony: true, "")
                        .PolarD(-offsetY, wektorZlozony: true, "");
                    elem.DodajPoligon(pointz.OdwrocZnakWspY(), Options.brushSupportLight, System.Windows.Media.Brushes.Black, Options.lineThicknessObstacleThin / lineScale);
                    if (CAD is not null) CAD.AddPolyline_fromCDM(pointz, addFirstPointAtTheEnd: true, wektorZlozony, supLayerName + "-L", CADoptions.SuplineNormal);
                }
            }
        }

        private void AddCAD_fundData(CadDocument CAD, SupportGeomData geom, CDMKolekcjaPunktow pc, bool revertY, string supLayerName, eWidth supLineThick, ref double odsadzkaFund)
        {
            

            // The dimension offset grows by a quarter when piles exist; for example, DimFundOffset
            // 2.0 gives 2.5 with piles and 2.0 without.
            double dzBaza = geom.PileNumber > 0
                ? 1.25 * CADoptions.DimFundOffset
                : CADoptions.DimFundOffset;

            // Pu is the outline point tagged PD. The local PD is built from the axis X and Pu's Y,
            // and Pt lies dzBaza lower in Y at that X, anchoring the chained horizontal
            // dimensions.
            var Pu = pc.Id("PD");
            // A null axis (the mark of an abutment) takes the X of the PD point instead.
            CDMPunkt Pt = Pu != null ? new CDMPunkt(X_axis_km ?? Pu.X, Pu.Y - dzBaza) : null;
            CDMPunkt PD = Pu != null ? new CDMPunkt(X_axis_km ?? Pu.X, Pu.Y) : null;

            // The outline is closed by repeating its first point. The insert after it labels
            // FoundationBottomLvlAxis with its Y to two decimals, so -3.456 shows as -3.46.
            CAD.AddPolyline_fromCDM(pc, addFirstPointAtTheEnd: true, revertY, supLayerName + "-L", supLineThick);
            // Rzędna dna

            CAD.AddInsert_fromCDM(CADoptions.kotaStructure, geom.FoundationBottomLvlAxis, revertY, 1, 1, 1, 0,
                [new BlockAttribute { sTag = CADoptions.kotaStructureTag, sValue = string.Format("{0:F2}", geom.FoundationBottomLvlAxis.Y) }],
                supLayerName + "-T", CADoptions.TextHeightNormal);


            // Anchor for the pile label; it stays null if the branch below finds no point under
            // its name.
            CDMPunkt p = null; // punkt pod wymiar

            // Pillar and abutment differ in point names, grade signs and the side of the vertical
            // dimension; every non-Pillar type takes the abutment branch.
            if (geom.SupType == SupportType.Pillar)
            {
                // Grades show the setting as a whole percentage with opposite signs on the two
                // sides. For example, FoundationTopSlope 0.05 gives -5 for the LU-LG mark and 5
                // for the PU-PG mark.
                CAD.AddGrade_fromCDM(CDM.Symetria(pc.Id("LU"), pc.Id("LG")), revertY, Math.Round(-SettingsService.Instance.Settings.FoundationTopSlope * 100, 0), supLayerName + "-W", CADoptions.ObsLineThin);
                CAD.AddGrade_fromCDM(CDM.Symetria(pc.Id("PU"), pc.Id("PG")), revertY, Math.Round(SettingsService.Instance.Settings.FoundationTopSlope * 100, 0), supLayerName + "-W", CADoptions.ObsLineThin);

                // dodajemy wymiar strony lewej

                var PL = pc.Id("LD");
                // Three dimensions along Pt: LD to the axis point and the axis point to Pu on
                // level 0, then the full width from LD to Pu on level 1.
                CAD.AddDimension_fromCDM(revertY, PL, PD, Pt, iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
                CAD.AddDimension_fromCDM(revertY, PD, Pu, Pt, iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
                CAD.AddDimension_fromCDM(revertY, PL, Pu, Pt, iLevelIndex: 1, rLevelIndexAngle: 270d, rDimAngle: 0, CADoptions.DimsLineNormal, supLayerName + "-W");

                // The vertical dimension from Pu to PU is placed at +dzBaza in X, with a level
                // angle of 0.
                var PO = Pu != null ? new CDMPunkt(Pu.X + dzBaza, Pu.Y) : null;
                CAD.AddDimension_fromCDM(revertY, Pu, pc.Id("PU"), PO, iLevelIndex: 0, rLevelIndexAngle: 0d, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");

                // Stored for AddCAD_bodyData, which adds it to its own dimension offset.
                odsadzkaFund = CDM.Dist(pc.Id("PG"), pc.Id("PU")); // na podstawie obrysu fundamentu powierzchniowego i palowego

                p = pc.Id("LD");
            }
            else // przyczółek
            {
                // Support 1 gets -1 and any other number gets 1, so abutment grades mirror between
                // the two ends. For example, slope 0.05 on support 1 gives -5 for UZ-ZG and 5 for
                // UP-PG.
                double kierunek = SupportNum == 1 ? -1 : 1;
                CAD.AddGrade_fromCDM(CDM.Symetria(pc.Id("UZ"), pc.Id("ZG")), revertY, Math.Round(kierunek * SettingsService.Instance.Settings.FoundationTopSlope * 100, 0), supLayerName + "-W", CADoptions.ObsLineThin);
                CAD.AddGrade_fromCDM(CDM.Symetria(pc.Id("UP"), pc.Id("PG")), revertY, Math.Round(-kierunek * SettingsService.Instance.Settings.FoundationTopSlope * 100, 0), supLayerName + "-W", CADoptions.ObsLineThin);

                // dodajemy wymiar strony PU i UP odpowiednio
                var PL = pc.Id("ZD");
                // Same three-dimension chain as for a pillar, but starting from ZD.
                CAD.AddDimension_fromCDM(revertY, PL, PD, Pt, iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
                CAD.AddDimension_fromCDM(revertY, PD, Pu, Pt, iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
                CAD.AddDimension_fromCDM(revertY, PL, Pu, Pt, iLevelIndex: 1, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");

                // The vertical dimension goes to +X of Pu for support 1 and to -X otherwise, with
                // a level angle of 0 or 180 to match.
                var PO = Pu != null ? (SupportNum == 1 ? new CDMPunkt(Pu.X + dzBaza, Pu.Y) : new CDMPunkt(Pu.X - dzBaza, Pu.Y)) : null;
                double kat = SupportNum == 1 ? 0 : 180;
                CAD.AddDimension_fromCDM(revertY, Pu, pc.Id("UP"), PO, iLevelIndex: 0, rLevelIndexAngle: kat, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");

                // Measured to UP rather than PU, since UP is the corner AddCAD_bodyData uses for
                // abutments.
                odsadzkaFund = CDM.Dist(pc.Id("PG"), pc.Id("UP"));
                // Label anchor: ZD for support 1 and PD for the other end.
                p = SupportNum == 1 ? pc.Id("ZD") : pc.Id("PD");
            }

            if (p != null)  // p != null, gdy obrys palowy/filar/przycpłek
            {
                // The label appears only when pile outlines exist. Diameter and length come from
                // global settings and the count from geom.PileNumber; for example, 1.2, 12 and 8
                // give "Pale: fi=1.20m; L=12.00m; n=8szt.".
                if (geom.PilesPoints is not null)
                    if (geom.PilesPoints.Count > 0) // opis pala
                    {
                        double pileFi = SettingsService.Instance.Settings.PileFI;
                        double pileL = SettingsService.Instance.Settings.PileLength;
                        int pileNumber = geom.PileNumber;
                        string text = $"Pale: fi={String.Format("{0:F2}", pileFi)}m; L={String.Format("{0:F2}", pileL)}m; n={pileNumber}szt.";

                        // Placed at p moved through PolarG by three times
                        // Options.pilesDrawingLength, on the obstacle text layer.
                        CAD.AddText_fromCDM(text, p.PolarG(Options.pilesDrawingLength * 3), revertY, CADoptions.TextHeightNormal, 0, MeasurementMode.EnumWidth, TextHorizontalJustification.Left, CADoptions.layerObst + "-T", CADoptions.TextColorThin, CADoptions.TextWidthFactor, false);
                    }
            }
        }
        private void AddCAD_bodyData(CadDocument CAD, SupportGeomData geom, CDMKolekcjaPunktow pc, bool revertY, string supLayerName, eWidth supLineThick, double odsadzkaFund)
        {
            

            // The body outline is closed. The height dimension below uses PU/PN for pillars and
            // UP/NP for abutments.
            CAD.AddPolyline_fromCDM(pc, addFirstPointAtTheEnd: true, revertY, supLayerName + "-L", supLineThick);
            // Wysokość trzpienia
            CDMPunkt Pg = geom.SupType == SupportType.Pillar ? pc.Id("PU") : pc.Id("UP");
            CDMPunkt Pu = geom.SupType == SupportType.Pillar ? pc.Id("PN") : pc.Id("NP");
            // The offset includes odsadzkaFund from the foundation; for example, DimFundOffset 2.0
            // and odsadzkaFund 0.5 give 2.5.
            double dzBaza = CADoptions.DimFundOffset + odsadzkaFund;
            // Pillars and support 1 place it at +X, and other abutments at -X, the same side rule
            // as the foundation dimension.
            var PO = Pg != null ? (SupportNum == 1 || geom.SupType == SupportType.Pillar ? new CDMPunkt(Pg.X + dzBaza, Pg.Y) : new CDMPunkt(Pg.X - dzBaza, Pg.Y)) : null;
            CAD.AddDimension_fromCDM(revertY, Pg, Pu, PO, iLevelIndex: 0, rLevelIndexAngle: 0, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");

            // Used for the top width dimension between the two upper corners: LU-PU for pillars
            // and UZ-UP for abutments, placed dz away through PolarD.
            double dz = CADoptions.DimFundOffset;

            if (geom.SupType == SupportType.Pillar)
            {
                // Odsadzki i przyczółek
                CDMPunkt Pgg = pc.Id("LU");
                CAD.AddDimension_fromCDM(revertY, Pgg, pc.Id("PU"), Pgg.PolarD(dz), iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
            }
            else
            {
                // Płyty ciągu
                CDMPunkt Pgg = pc.Id("UZ");
                CAD.AddDimension_fromCDM(revertY, Pgg, pc.Id("UP"), Pgg.PolarD(dz), iLevelIndex: 0, rLevelIndexAngle: 270d, rDimAngle: 0d, CADoptions.DimsLineNormal, supLayerName + "-W");
            }
        }

        private void AddCAD_wingData(CadDocument CAD, SupportGeomData geom, CDMKolekcjaPunktow pc, bool revertY, string supLayerName, eWidth supLineThick)
        {
            // Wing dimensions start at SG. PLO, the point that places them, comes from PolarL for
            // support 1 and PolarP otherwise.
            CAD.AddPolyline_fromCDM(pc, addFirstPointAtTheEnd: true, revertY, supLayerName + "-L", supLineThick);

            var dz = CADoptions.DimFundOffset;
            CDMPunkt PGO = pc.Id("SG");
            CDMPunkt PLO = SupportNum == 1 ? PGO.PolarL(dz) : PGO.PolarP(dz);

            CDMPunkt PS = pc.Id("SS"); // dla skrzydła zachodniego
            CDMPunkt PG;
            // There are three cases, set by which points exist. Without SS, the dimension runs SG
            // to SW. With SS but no SW, it runs SG to SS. With both, it chains SG to SW and SW to
            // SS at the same offset.
            if (PS == null) // skrzydło wschodnie
            {
                PG = pc.Id("SW");
                CAD.AddDimension_fromCDM(revertY, PGO, PG, PLO, iLevelIndex: 0, rLevelIndexAngle: 0, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");
            }
            else
            {
                CDMPunkt PM = pc.Id("SW");
                if (PM == null)
                    CAD.AddDimension_fromCDM(revertY, PGO, PS, PLO, iLevelIndex: 0, rLevelIndexAngle: 0, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");
                else
                {
                    CAD.AddDimension_fromCDM(revertY, PGO, PM, PLO, iLevelIndex: 0, rLevelIndexAngle: 0, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");
                    CAD.AddDimension_fromCDM(revertY, PM, PS, PLO, iLevelIndex: 0, rLevelIndexAngle: 0, rDimAngle: 90d, CADoptions.DimsLineNormal, supLayerName + "-W");
                }
            }

        }

        private void AddCAD_approachSlabData(CadDocument CAD, SupportGeomData geom, CDMKolekcjaPunktow pc, bool revertY, string supLayerName, eWidth supLineThick)
        {
            // Only the closed outline and one grade mark are added. kierunek flips the sign for
            // support 1, so ApproachSlabSlope 0.02 gives -2 there and 2 at the other end.
            CAD.AddPolyline_fromCDM(pc, addFirstPointAtTheEnd: true, revertY, supLayerName + "-L", supLineThick);

            double kierunek = SupportNum == 1 ? -1 : 1;
            var PP = pc.Id("PP"); // punkt na płaszczyźnie (odcięcie)
            var Pg = pc.Id("PG"); // punkt na styku przyczółka
            CAD.AddGrade_fromCDM(CDM.Symetria(PP, Pg), revertY,
                Math.Round(kierunek * SettingsService.Instance.Settings.ApproachSlabSlope * 100, 0), supLayerName + "-W", CADoptions.ObsLineThin);
        }

        private void AddCAD_CSfundData(CadDocument CAD, SupportGeomData geom, CDMKolekcjaPunktow pc, bool revertY, string supLayerName, eWidth supLineThick)
        {
            // Same offset rule as the foundation: 1.25 times DimFundOffset when piles exist.
            double dzBaza = geom.PileNumber > 0
                ? 1.25 * CADoptions.DimFundOffset
                : CADoptions.DimFundOffset;

            var PD = pc.Id("CD");
            // As with the foundation, the X of the CD point stands in for a null axis.
            CDMPunkt PDO = PD != null ? new CDMPunkt(X_axis_km ?? PD.X, PD.Y - dzBaza) : null;

            CAD.AddPolyline_fromCDM(pc, addFirstPointAtTheEnd: true, revertY, supLayerName + "-L", supLineThick);
            // A single level-1 dimension from CD to ZD, placed at PDO, which lies dzBaza lower in
            // Y.
            CAD.AddDimension_fromCDM(revertY, PD, pc.Id("ZD"), PDO, iLevelIndex: 1, rLevelIndexAngle: 270d, rDimAngle: 0, CADoptions.DimsLineNormal, supLayerName + "-W");
        }
    }
}
