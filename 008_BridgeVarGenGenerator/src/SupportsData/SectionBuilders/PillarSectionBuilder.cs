using System;
using System.Collections.Generic;
using System.Linq;
using BridgeVarGen.Core.CoreValidation;
using CoreValidation = BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.SupportsData.CSV;
using LC_CDM;

namespace BridgeVarGen.Generator.SupportsData.SectionBuilders
{
    /// <summary>
    /// Builds the cross-section of an intermediate pier, made of the stem, the footing and
    /// optionally the piles, and writes the result into position.GeomData. The fields below carry
    /// values between the private steps, so one instance should not run GenerateSection for two
    /// positions at once.
    /// </summary>
    public class PillarSectionBuilder : ISupportSectionBuilder
    {
        // Zmienne klasy dla podsumowania
        private double bodyTotalH = 0;
        /// <summary>
        /// Set by GenerateFoundation and read in GenerateSection to give SupportTotalH.
        /// </summary>
        private double fundTotalH = 0;

        // Zmienne klasy pomocnicze do tworzenia pali
        private CDMPunkt fundLeftBottom;
        /// <summary>
        /// These stay null until GenerateFoundation has run, and GeneratePiles skips all pile work
        /// while either one is null.
        /// </summary>
        private CDMPunkt fundRightBottom;

        /// <summary>
        /// Clears every point collection and the wing-wall data first, so that running this again
        /// on the same position replaces the old geometry instead of adding to it.
        /// </summary>
        public void GenerateSection(SupportPosition position, FoundationType fundType)
        {
            // 1. Pobranie danych i wyczyszczenie obiektu z poprzednich obliczeń
            var dataSource = Models.BridgesData.ImportedPillarGeometryData;
            SupportGeomData geom = position.GeomData;

            // Reset kolekcji geometrii
            geom.FoundationPoints.listaPkt.Clear();
            geom.BodyPoints.listaPkt.Clear();
            geom.WingPoints.listaPkt.Clear();
            geom.CShapeFoundationPoints.listaPkt.Clear();
            geom.ApproachSlabPoints.listaPkt.Clear();
            geom.WingWallType = WingWallType.None;
            geom.WingWallLength = 0;
            geom.PilesPoints.Clear();
            geom.PileNumber = 0;

            // Pobieramy zgłębienie początkowe fundamentu i grubość przykrycia
            double foundationDepth = SettingsService.Instance.Settings.InitialFoundationDepth;
            double fundMinSoilCover = SettingsService.Instance.Settings.MinimumSoilCover;

            // Pobieramy nachylenie fundamentu
            double foundationInternalSlope = SettingsService.Instance.Settings.FoundationTopSlope;

            // The loop picks the catalogue shape for the current depth and then checks the soil
            // cover at both top edges of the footing. If either edge has too little cover, the
            // depth grows by FoundationDepthStep and the shape is picked again, because a deeper
            // footing changes the catalogue height. The loop only ends when both checks pass, so a
            // FoundationDepthStep of zero or less with too little cover makes it loop forever.
            PillarGeometryData? data = null;
            // 2. Główna pętla weryfikacji
            while (true)
            {
                // 2.1. Ustalamy geometrię korpusu
                double heightCatalog = geom.BodyHFromTerrain + foundationDepth;
                data = GetClosestPillarType(geom, dataSource, heightCatalog);

                // A null result means no record matches this RoadClass and BodyType.
                CoreValidation.Guard.NotNull(data,
                    "ERR_NULL_REFERENCE",
                    $"Brak dopasowania geometrii filara. RoadClass: {geom.RoadClass}, BodyType: {geom.SupBodyType}, BodyH: {geom.GiveBodyH()}.",
                    isCritical: false);

                geom.StemB = data.StemB;
                geom.FundB1 = data.FundB1;
                geom.FundB2 = data.FundB2;
                geom.FundH = data.FundH;
                // This must be stored before GenerateBody, because the stem length there is
                // BodyHFromTerrain + FundD.
                geom.FundD = foundationDepth; // głębokość zagłębienia fundamentu w stosunku do niwelety terenu 

                // 2.2. Tworzymy punkty są potrzebne do określenia wysokości przykrycia fundamentu przy obliczeniach
                var stemTopAxis = geom.TertainM.PolarG(foundationDepth);

                var stemLeftPoint = stemTopAxis.PolarL(geom.StemB / 2);
                var stemRightPoint = stemTopAxis.PolarP(geom.StemB / 2);

                // The top of the footing drops away from the stem by the overhang times the slope.
                // For example, FundB1 3.0 and StemB 1.2 give an overhang of 2.4, and a slope of
                // 0.05 gives a drop of 0.12.
                var foundationLeftTopPoint = stemLeftPoint.PolarL(geom.FundB1 - geom.StemB / 2).PolarG((geom.FundB1 - geom.StemB / 2) * foundationInternalSlope);
                var foundationRightTopPoint = stemRightPoint.PolarP(geom.FundB2 - geom.StemB / 2).PolarG((geom.FundB2 - geom.StemB / 2) * foundationInternalSlope);

                // Terrain heights are found by linear interpolation between the middle terrain
                // point and the left or right one. A point beyond those ends is extrapolated along
                // the same line.
                double leftTerrainY = GetTerrainY(foundationLeftTopPoint.X, geom.TertainL, geom.TertainM);
                double rightTerrainY = GetTerrainY(foundationRightTopPoint.X, geom.TertainM, geom.TertainR);

                // 2.3. Weryfikujemy przykrycie gruntem, jeżeli nie ma dostatecznego zwiększamy zagłębienie o stałą wpisaną w ustawieniach
                if ((leftTerrainY - foundationLeftTopPoint.Y) >= fundMinSoilCover && (rightTerrainY - foundationRightTopPoint.Y) >= fundMinSoilCover)
                {
                    break; // wychodzimy z pętli
                }
                else
                {
                    double foundationDepthStep = SettingsService.Instance.Settings.FoundationDepthStep;
                    foundationDepth = foundationDepth + foundationDepthStep;
                }
            }

            // 3. Wyliczamy osie generowanej geometrii

            var symetryAxis = geom.TertainM.PolarD(geom.BodyHFromTerrain);
            // This uses the final foundationDepth from the loop, the same value that was stored in
            // FundD.
            var supFooting = geom.TertainM.PolarG(foundationDepth);

            // Wywołujemy metody tworzące główne elementy geometryczne
            GenerateBody(position, symetryAxis);
            GenerateFoundation(position, supFooting);

            // Generujemy pale
            if (fundType == FoundationType.deep)
            {
                // PileNumber and PilesPoints are reset above, so calling this again on the same
                // position replaces the piles.
                GeneratePiles(position, position.GeomData.UN_Width);
            }

            // ZAPISUJEMY WYLICZONĄ GEOMETRIĘ DO MODELU
            geom.SupportTotalH = this.bodyTotalH + this.fundTotalH;
            geom.BodyH = this.bodyTotalH;
        }

        // --- METODA SZUKAJĄCA NAJBLIŻSZEGO TYPU FILARA W KATALOGU

        private PillarGeometryData? GetClosestPillarType(SupportGeomData geom, Dictionary<string, PillarGeometryData> dataSource, double Hcatalog)
        {
            // This returns the matching record with BodyH closest to Hcatalog. On a tie, the first
            // in dictionary order wins, and it returns null when nothing matches.
            return dataSource.Values
                .Where(x => x.RoadClass == geom.RoadClass && x.BodyType == geom.SupBodyType)
                .OrderBy(x => Math.Abs(x.BodyH - Hcatalog))
                .FirstOrDefault();
        }

        private void GenerateBody(SupportPosition position, CDMPunkt bearingSeatAxis)
        {
            SupportGeomData geom = position.GeomData;
            var stemTopAxis = bearingSeatAxis;

            // wyznaczamy punkty charakterystyczne bryły wewnętrzej podpory
            var stem1 = bearingSeatAxis.PolarG(geom.BodyHFromTerrain + geom.FundD);

            var bearingSeatLeftPoint  = stemTopAxis.PolarL(geom.StemB / 2);
            var bearingSeatRightPoint = stemTopAxis.PolarP(geom.StemB / 2);
            // Note that the names are swapped: stemLeftPoint is moved with PolarP and is stored as
            // "PU", while stemRightPoint uses PolarL and is stored as "LU".
            var stemLeftPoint         = stem1.PolarP(geom.StemB / 2);
            var stemRightPoint        = stem1.PolarL(geom.StemB / 2);

            // dodajemy wyznaczone punkty do właściwości obiektu przechowującego geometrię filara
            geom.BodyPoints.Add(bearingSeatLeftPoint);
            geom.BodyPoints.Last().ID = "LN";
            geom.BodyPoints.Add(bearingSeatRightPoint);
            geom.BodyPoints.Last().ID = "PN";
            geom.BodyPoints.Add(stemLeftPoint);
            geom.BodyPoints.Last().ID = "PU";
            geom.BodyPoints.Add(stemRightPoint);
            geom.BodyPoints.Last().ID = "LU";

            // The body height is the vertical distance from the bearing seat to the bottom of the
            // stem.
            this.bodyTotalH = GiveVericalValue(bearingSeatLeftPoint, stemLeftPoint);
        }

        private void GenerateFoundation(SupportPosition position, CDMPunkt foundationTopAxis)
        {
            SupportGeomData geom = position.GeomData;
            double foundationInternalSlope = SettingsService.Instance.Settings.FoundationTopSlope;

            // wyznaczamy punkty charakterystyczne stopy fundamentowej
            var stemLeftPoint = foundationTopAxis.PolarL(geom.StemB / 2);
            var stemRightPoint = foundationTopAxis.PolarP(geom.StemB / 2);

            var foundationLeftTopPoint = stemLeftPoint.PolarL(geom.FundB1 - geom.StemB / 2).PolarG((geom.FundB1 - geom.StemB / 2) * foundationInternalSlope);
            var foundationRightTopPoint = stemRightPoint.PolarP(geom.FundB2 - geom.StemB / 2).PolarG((geom.FundB2 - geom.StemB / 2) * foundationInternalSlope);
            // The bottom of the footing lies FundH below the point where the stem meets it,
            // measured on the axis. The bottom corners then sit FundB1 and FundB2 to each side.
            var foundation1 = foundationTopAxis.PolarG(geom.FundH);
            var foundationLeftBottomPoint = foundation1.PolarL(geom.FundB1);
            var foundationRightBottomPoint = foundation1.PolarP(geom.FundB2);

            // dodajemy wyznaczone punkty do właściwości obiektu przechowującego geometrię filara
            geom.FoundationPoints.Add(foundationLeftTopPoint);
            geom.FoundationPoints.Last().ID = "LG";
            geom.FoundationPoints.Add(stemLeftPoint);
            geom.FoundationPoints.Last().ID = "LU";
            geom.FoundationPoints.Add(stemRightPoint);
            geom.FoundationPoints.Last().ID = "PU";
            geom.FoundationPoints.Add(foundationRightTopPoint);
            geom.FoundationPoints.Last().ID = "PG";
            geom.FoundationPoints.Add(foundationRightBottomPoint);
            geom.FoundationPoints.Last().ID = "PD";
            geom.FoundationPoints.Add(foundationLeftBottomPoint);
            geom.FoundationPoints.Last().ID = "LD";

            // Zapisujemy dodatkowo krawędzie stopy fundamentowej - przyda się przy tworzeniu pali
            this.fundLeftBottom = foundationLeftBottomPoint;
            this.fundRightBottom = foundationRightBottomPoint;

            // This is measured from where the stem meets the footing to the bottom of the footing,
            // so it equals FundH.
            this.fundTotalH = GiveVericalValue(stemLeftPoint, foundationLeftBottomPoint);

            // Przypisujemy rzędną posadowienia fundamentu w kontekście osi podpory
            geom.FoundationBottomLvlAxis = foundation1;
        }

        private void GeneratePiles(SupportPosition position, double UNWidth)
        {
            double pileDrawingLength = Options.pilesDrawingLength;
            double pileSpacing = SettingsService.Instance.Settings.PileSpacing;

            var mojaKolekcja = new CDMKolekcjaPunktow();

            if (fundLeftBottom != null && fundRightBottom != null)
            {
                // liczymy szerokość fundamentu głównego żeby określić ilość pali
                double baseWidth = GiveDistanceXFromPoints(fundLeftBottom, fundRightBottom);
                Helpers.PilesCount pilesCount = Helpers.GiveMainFoundationPilesNumber(UNWidth, baseWidth);

                // zapisujemy w obiekcie geometrii filara ilość pali
                position.GeomData.PileNumber += pilesCount.TotalPilesNumber;

                // liczymy ile pali na słupku
                int crossSectionPilesNumber = pilesCount.CrossSectionPileNumber;

                // Piles are laid out symmetrically about the midpoint of the footing bottom, not
                // about the stem axis, which can differ from it when FundB1 is not equal to
                // FundB2.
                CDMPunkt symetria = CDM.Symetria(fundLeftBottom, fundRightBottom);

                // jeżeli ilość pali w przekroju słupka jest nieparzysta wstawiamy pierwszy pal na osi
                if (crossSectionPilesNumber % 2 == 1)
                {
                    mojaKolekcja.Add(symetria);
                    int licznik = crossSectionPilesNumber / 2;

                    for (int i = 1; i <= licznik; i++)
                    {
                        var L = symetria.PolarL(i * pileSpacing);
                        var P = symetria.PolarP(i * pileSpacing);
                        mojaKolekcja.Add(L);
                        mojaKolekcja.Add(P);
                    }
                }

                // gdy ilość pali jest parzysta zaczynamy od onsetu punktu symetrii
                else
                {
                    // With an even count, the pairs start half a spacing from the axis. For
                    // example, 4 piles at a spacing of 1.5 sit at ±0.75 and ±2.25.
                    int licznik = crossSectionPilesNumber / 2;

                    for (int i = 0; i < licznik; i++)
                    {
                        double onset = (pileSpacing / 2) + (i * pileSpacing);
                        var L = symetria.PolarL(onset);
                        var P = symetria.PolarP(onset);

                        mojaKolekcja.Add(L);
                        mojaKolekcja.Add(P);
                    }
                }

                // Wyliczamy parametry szkicu pala i dodajemy go do właściwości                
                foreach (var pilePoint in mojaKolekcja.listaPkt)
                {
                    position.GeomData.PilesPoints.Add(Helpers.GivePilePoints(pilePoint, pileDrawingLength));
                }
            }
        }

        private double GetTerrainY(double x, CDMPunkt p1, CDMPunkt p2)
        {
            // A support axis on a terrain vertex gives two points with one X: the terrain there is
            // p1's level (dividing by zero would give NaN and keep the soil-cover loop deepening for ever).
            if (p2.X == p1.X) return p1.Y;
            double fraction = (x - p1.X) / (p2.X - p1.X);
            return p1.Y + fraction * (p2.Y - p1.Y);
        }

        private double GiveVericalValue(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.Y - p1.Y);
        }

        private double GiveDistanceXFromPoints(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.X - p1.X);
        }
    }
}
