/*
 * Builds the two-dimensional cross-section of an abutment as point lists on the support's
 * SupportGeomData: body, foundation, wing, embankment slope, approach slab and, for deep
 * foundations, piles. Dimensions come from an imported catalog and from SettingsService.
 * GenerateSection drives the work. It deepens the foundation step by step until both foundation
 * top corners have enough soil cover, then builds body, foundation, wing and slab, and then the
 * piles. These steps hand key points to one another through private fields, so their order
 * matters. One code path serves both abutments: `left` mirrors each horizontal move and swaps
 * point IDs so that each ID keeps its role on either side.
 */
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Settings;
using BridgeVarGen.Generator.SupportsData.CSV;
using LC_CDM;
using System.Windows;

namespace BridgeVarGen.Generator.SupportsData.SectionBuilders
{
    /// <summary>
    /// Klasa dla przyczółków
    /// </summary>
    public class AbutmentSectionBuilder : ISupportSectionBuilder
    {

        /// <summary>
        /// Key outline corners. GenerateBody writes the wall top back corner, the cantilever
        /// corners and the body bottom; GenerateFoundation writes fundEnd and fundEndBottom.
        /// GenerateWing, GenerateTransitionSlab and GeneratePiles read them later. They hold the
        /// values of the latest GenerateSection call on this instance.
        /// </summary>
        private CDMPunkt wallTopBack, cantTop, cantBackTop, cantBottom, cantStem, bodyBottom, fundEnd, fundEndBottom;

        /// <summary>
        /// Vertical extents set by GenerateBody and GenerateFoundation; GenerateSection adds them
        /// together to get SupportTotalH.
        /// </summary>
        private double bodyTotalH, fundTotalH;
        /// <summary>
        /// Bottom corners of the main foundation, set in GenerateFoundation in Temp/Prim order on
        /// both sides; GeneratePiles lays out the main pile row between them.
        /// </summary>
        private CDMPunkt fundLeftBottom;
        private CDMPunkt fundRightBottom;

        /// <summary>
        /// Bottom corners of the C-shaped foundation extension. They are set only in the
        /// longest-wing branch of GenerateWing, and GeneratePiles adds extension piles only when
        /// they are set.
        /// </summary>
        private CDMPunkt cShapeFundLeftBottom;
        private CDMPunkt cShapeFundRightBottom;

        /// <summary>
        /// Rebuilds every point list of position.GeomData for one abutment and stores the depth,
        /// widths and heights it finds along the way. A deep foundation type also adds piles.
        /// </summary>
        public void GenerateSection(SupportPosition position, FoundationType fundType)
        {
            var geometryDictionary = Models.BridgesData.ImportedAbutmentGeometryData;
            // Support number 1 is built as the left abutment; any other number is built mirrored
            // as the right one.
            bool left = position.SupportNum == 1;

            // With no catalog data the user gets a warning, and the method returns before any of
            // the geometry is cleared or changed.
            if (geometryDictionary == null || !geometryDictionary.Any())
            {
                MessageBox.Show("Brak danych katalogowych przyczółków.", "Błąd", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            SupportGeomData geom = position.GeomData;

            // All lists and the pile count start empty because every Generate step only appends to
            // them.
            geom.FoundationPoints.listaPkt.Clear();
            geom.BodyPoints.listaPkt.Clear();
            geom.WingPoints.listaPkt.Clear();
            geom.ApproachSlabPoints.listaPkt.Clear();
            geom.CShapeFoundationPoints.listaPkt.Clear();
            geom.AbutmentSlopePoints.listaPkt.Clear();
            geom.PilesPoints.Clear();
            geom.PileNumber = 0;


            AbutmentGeometryData matched = null;

            // The search starts at the configured initial depth and grows by FoundationDepthStep
            // on each pass of the loop below.
            double TryFundationDepth = SettingsService.Instance.Settings.InitialFoundationDepth;

            double soilCover = SettingsService.Instance.Settings.MinimumSoilCover;
            double FoundationDepthStep = SettingsService.Instance.Settings.FoundationDepthStep;
            double FoundationTopSlope = SettingsService.Instance.Settings.FoundationTopSlope;


            CDMPunkt bearingSeatAxis, foundationTopAxis;
            CDMPunkt lowestPoint;

            // Each pass matches a catalog row for the total height at the current trial depth and
            // places the two outer foundation top corners with that row's widths. The loop stops
            // once terrain Y exceeds both corners' Y by at least MinimumSoilCover. The row is
            // matched again on each pass because a deeper foundation needs a taller body, which
            // may select a row with different widths.
            while (true)
            {
                // Example: BodyHFromTerrain 6.0 and a trial depth of 1.5 give Hcatalog 7.5, so a
                // row with BodyH 7.6 beats one with 7.0.
                double Hcatalog = geom.BodyHFromTerrain + TryFundationDepth;
                matched = GetClosestAbutmentType(geom, geometryDictionary, Hcatalog);

                // A null match means no catalog row shares the road class, body type and both
                // cantilever values; the message lists those values.
                Guard.NotNull(matched, "ERR_NULL_REFERENCE",
                $"Brak dopasowania geometrii przyczółka. " +
                $"RoadClass: {geom.RoadClass}, BodyType: {geom.SupBodyType}, BodyH: {geom.GiveBodyH()}, BWCantilever: {geom.BWCantilever}, ASCantilever: {geom.ASCantilever}.");

                geom.StemB = matched.StemB;

                geom.FundB1 = matched.FundB1;
                geom.FundB2 = matched.FundB2;
                geom.FundH = matched.FundH;
                geom.FundD = TryFundationDepth;

                // FundB2 lies on the L side for the left abutment and on the P side for the right
                // one. It is therefore always the cantilever that GenerateFoundation later marks
                // as fundEnd.
                double FundCantL = (left) ? geom.FundB2 : geom.FundB1;
                double FundCantP = (left) ? geom.FundB1 : geom.FundB2;

                // Cantilever length beyond the stem face. Example: FundB2 3.0 with StemB 1.2 gives
                // 3.0 - 0.6 = 2.4.
                double cantLeft = FundCantL - geom.StemB / 2;
                double cantRight = FundCantP - geom.StemB / 2;

                CDMPunkt terrainAxis = geom.TertainM.PolarG(TryFundationDepth);
                CDMPunkt bearingSeatAxisTemp = terrainAxis.PolarL(geom.StemB / 2);
                CDMPunkt bearingSeatAxisPrim = terrainAxis.PolarP(geom.StemB / 2);

                // The outer top corners are moved vertically by the cantilever length ×
                // FoundationTopSlope, for example 2.4 × 0.05 = 0.12, which follows the sloped
                // foundation top.
                CDMPunkt foundationTopAxisTemp = bearingSeatAxisTemp.PolarL(cantLeft).PolarG(cantLeft * FoundationTopSlope);
                CDMPunkt foundationTopAxisPrim = bearingSeatAxisPrim.PolarP(cantRight).PolarG(cantRight * FoundationTopSlope);

                // Terrain level at each corner's X, read from the terrain segment on that side of
                // TertainM.
                double terrainLeftY = GetTerrainY(foundationTopAxisTemp.X, geom.TertainL, geom.TertainM);
                double terrainRightY = GetTerrainY(foundationTopAxisPrim.X, geom.TertainM, geom.TertainR);

                // Both corners need the cover; a single corner that is too shallow keeps the loop
                // going.
                if ((terrainLeftY - foundationTopAxisTemp.Y) >= soilCover &&
                    (terrainRightY - foundationTopAxisPrim.Y) >= soilCover)
                {
                    break;
                }

                TryFundationDepth += FoundationDepthStep;
            } 

            // The final trial depth fixes both axis points: the seat axis is BodyHFromTerrain from
            // TertainM by PolarD, and the foundation top axis is the trial depth from it by
            // PolarG.
            bearingSeatAxis = geom.TertainM.PolarD(geom.BodyHFromTerrain);
            foundationTopAxis = geom.TertainM.PolarG(TryFundationDepth);
            // The body is built first because its lowest point can make the foundation deeper in
            // GenerateFoundation, and its corners are needed by the wing.
            GenerateBody(position, bearingSeatAxis, left, out CDMPunkt lowestPointInBody);
            lowestPoint = lowestPointInBody;

            GenerateFoundation(position, foundationTopAxis, left, lowestPoint);

            // The wing needs fundEnd and fundEndBottom from GenerateFoundation and the body
            // corners from GenerateBody. It may also set the C-shape corners that GeneratePiles
            // reads.
            GenerateWing(position, bearingSeatAxis, left);

            // The slab starts at cantTop, which GenerateBody sets.
            GenerateTransitionSlab(position, left);

            // GeneratePiles adds to PileNumber and PilesPoints, which are reset above.
            if (fundType == FoundationType.deep) GeneratePiles(position, position.GeomData.UN_Width, left);

            // BodyH is overwritten with the measured body height, which can differ from the
            // catalog row's BodyH.
            geom.SupportTotalH = bodyTotalH + fundTotalH;
            geom.BodyH = bodyTotalH;
        }


        /// <summary>
        /// Zwraca wiersz z danymi geometrycznymi przyczółka
        /// </summary>
        /// <param name="geom"></param>
        /// <param name="dataSource"></param>
        /// <param name="Hcatalog"></param>
        /// <returns></returns>
        private AbutmentGeometryData GetClosestAbutmentType(SupportGeomData geom, Dictionary<string, AbutmentGeometryData> dataSource, double Hcatalog)
        {
            // Keeps only rows whose road class, body type and both cantilever values equal the
            // support's, then takes the row whose BodyH is nearest Hcatalog. OrderBy is stable, so
            // on a tie the row met first while enumerating the values wins. No matching row gives
            // null.
            return dataSource.Values
               .Where(x =>
               x.RoadClass == geom.RoadClass &&
               x.BodyType == geom.SupBodyType &&
               x.BWCantilever == geom.BWCantilever &&
               x.ASCantilever == geom.ASCantilever)
               .OrderBy(x => Math.Abs(x.BodyH - Hcatalog))
               .FirstOrDefault();
        }
        /// <summary>
        /// Generuje ławę
        /// </summary>
        /// <param name="position"></param>
        /// <param name="foundationTopAxis"></param>
        /// <param name="left"></param>
        /// <param name="lowestPoint"></param>
        private void GenerateFoundation(SupportPosition position, CDMPunkt foundationTopAxis, bool left, CDMPunkt lowestPoint)
        {
            SupportGeomData geom = position.GeomData;
            double FoundationTopSlope = SettingsService.Instance.Settings.FoundationTopSlope;

            // The foundation top may not lie above the body's lowest point in Y. When it does, it
            // moves to that level and FundD is recomputed from TertainM, so the final depth can
            // exceed the one the cover search chose. Example: TertainM.Y 100.0 and lowest point
            // 98.2 give FundD 1.8.
            if (foundationTopAxis.Y > lowestPoint.Y)
            {
                foundationTopAxis.Y = lowestPoint.Y;
                geom.FundD = geom.TertainM.Y - lowestPoint.Y;
            }

            // Uses the same side mapping as the cover search, so these corners match the tested
            // ones unless the clamp above moved the top.
            double FundCantL = (left) ? geom.FundB2 : geom.FundB1;
            double FundCantP = (left) ? geom.FundB1 : geom.FundB2;

            double cantLeft = FundCantL - geom.StemB / 2;
            double cantRight = FundCantP - geom.StemB / 2;

            CDMPunkt bearingSeatAxisTemp = foundationTopAxis.PolarL(geom.StemB / 2);
            CDMPunkt bearingSeatAxisPrim = foundationTopAxis.PolarP(geom.StemB / 2);

            CDMPunkt foundationTopAxisTemp = bearingSeatAxisTemp.PolarL(cantLeft).PolarG(cantLeft * FoundationTopSlope);
            CDMPunkt foundationTopAxisPrim = bearingSeatAxisPrim.PolarP(cantRight).PolarG(cantRight * FoundationTopSlope);

            // zeroTemp lies FundH from the top axis. The bottom corners sit the full widths
            // FundCantL and FundCantP from it, without subtracting the stem half-width.
            CDMPunkt zeroTemp = foundationTopAxis.PolarG(geom.FundH);
            CDMPunkt zeroBottomTemp = zeroTemp.PolarL(FundCantL);
            CDMPunkt zeroBottomPrim = zeroTemp.PolarP(FundCantP);

            // fundEnd and fundEndBottom always take the FundB2 side, which is the outer cantilever
            // the wing works against.
            if (left)
            {
                fundEnd = foundationTopAxisTemp;
                fundEndBottom = zeroBottomTemp;
            }
            else
            {
                fundEnd = foundationTopAxisPrim;
                fundEndBottom = zeroBottomPrim;
            }

            // Points are added in outline order: outer top corner, the two stem-face points, the
            // other top corner, then the two bottom corners. IDs swap on the right abutment, so
            // ZG/ZD always mark the fundEnd side, PG/PD the other side, and UZ the stem face on
            // the fundEnd side.
            geom.FoundationPoints.Add(foundationTopAxisTemp);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "ZG";
            else geom.FoundationPoints.listaPkt.Last().ID = "PG";


            geom.FoundationPoints.Add(bearingSeatAxisTemp);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "UZ";
            else geom.FoundationPoints.listaPkt.Last().ID = "UP";

            geom.FoundationPoints.Add(bearingSeatAxisPrim);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "UP";
            else geom.FoundationPoints.listaPkt.Last().ID = "UZ";

            geom.FoundationPoints.Add(foundationTopAxisPrim);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "PG";
            else geom.FoundationPoints.listaPkt.Last().ID = "ZG";

            geom.FoundationPoints.Add(zeroBottomPrim);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "PD";
            else geom.FoundationPoints.listaPkt.Last().ID = "ZD";

            geom.FoundationPoints.Add(zeroBottomTemp);
            if (left) geom.FoundationPoints.listaPkt.Last().ID = "ZD";
            else geom.FoundationPoints.listaPkt.Last().ID = "PD";


            // Stored for GeneratePiles, which spaces piles between these two bottom corners.
            fundLeftBottom = zeroBottomTemp;
            fundRightBottom = zeroBottomPrim;
            // Measured from the stem-face top point rather than the sloped outer corner, so the
            // sloped top does not shorten this height.
            fundTotalH = GiveVericalValue(bearingSeatAxisTemp, zeroBottomTemp);

            // The point under the axis at foundation bottom level.
            geom.FoundationBottomLvlAxis = zeroTemp;
        }

        /// <summary>
        /// Generuje trzon
        /// </summary>
        private void GenerateBody(SupportPosition position, CDMPunkt bearingSeatAxis, bool left, out CDMPunkt lowestPoint)
        {
            // Only lowestPoint's Y is set here and only its Y is read in GenerateFoundation; its X
            // keeps the default.
            lowestPoint = new CDMPunkt();
            SupportGeomData geom = position.GeomData;

            double gapJoint = SettingsService.Instance.Settings.ExpJointWidth;
            // The seat runs from the axis past the stem half-width and the joint. Example:
            // AxisSeatB 0.5, StemB 1.2 and ExpJointWidth 0.05 give 0.5 + 0.6 + 0.05 = 1.15.
            double bearingSeatLength = geom.AxisSeatB + geom.StemB / 2 + gapJoint;
            geom.BearSeatB = bearingSeatLength;

            double bearingSeatHeight = SettingsService.Instance.Settings.BearSeatH;
            // Sign that mirrors the grade term between the two abutments.
            double direction = left ? -1 : 1;
            // Back wall height is UN_H plus seat height plus the grade change over AxisSeatB +
            // joint, with opposite signs per side. Example: UN_H 1.0, BearSeatH 0.3, AxisSeatB +
            // joint 0.55 and GradeSlope 0.02 give 1.3 - 0.011 = 1.289 on the left and 1.311 on the
            // right.
            double WallTopTramsiedeDistance = geom.UN_H + bearingSeatHeight + ((geom.AxisSeatB + gapJoint) * geom.GradeSlope * direction);
            geom.BackWallH = WallTopTramsiedeDistance;

            double CorpWidth = SettingsService.Instance.Settings.SeatCorpH;
            double BackWallD = SettingsService.Instance.Settings.BackWallB;
            double ApproachSlabCantThickness = SettingsService.Instance.Settings.ApproachSlabCantDepth;
            double ApproachSlabCantLength = SettingsService.Instance.Settings.ApproachSlabCantWidth;
            // Vertical size of the cantilever's outer face. The slab-slope offset y is subtracted
            // from it below.
            double CantTopTramsiedeHeight = WallTopTramsiedeDistance + CorpWidth - ApproachSlabCantThickness;


            CDMPunkt bearingSeatAxisTemp2 = bearingSeatAxis;
            // Goes from the seat axis through BodyHFromTerrain + FundD to the foundation top
            // level, using the FundD set by the cover search.
            CDMPunkt foundationTopAxisTemp2 = bearingSeatAxisTemp2.PolarG(geom.BodyHFromTerrain + geom.FundD);

            CDMPunkt bearingSeatPointTemp;
            CDMPunkt bearingSeatPointPrim;

            // The seat starts at one stem face (the P side for left, the L side for right) and
            // runs bearingSeatLength across the stem toward the other side.
            if (left)
            {
                bearingSeatPointPrim = bearingSeatAxisTemp2.PolarP(geom.StemB / 2);
                bearingSeatPointTemp = bearingSeatPointPrim.PolarL(bearingSeatLength);
            }
            else
            {
                bearingSeatPointTemp = bearingSeatAxisTemp2.PolarL(geom.StemB / 2);
                bearingSeatPointPrim = bearingSeatPointTemp.PolarP(bearingSeatLength);
            }

            // The back wall rises from the seat end that lies away from that starting face.
            CDMPunkt wallTopTopTemp = (left ? bearingSeatPointTemp : bearingSeatPointPrim).PolarD(WallTopTramsiedeDistance);
            // wallTopBack is BackWallD across and BackWallD × GradeSlope off vertically, so the
            // wall top follows the grade. The vertical move is PolarG on the left and PolarD on
            // the right.
            CDMPunkt wallTopBackTemp = (left) ? wallTopTopTemp.PolarL(BackWallD).PolarG(BackWallD * geom.GradeSlope)
                : wallTopTopTemp.PolarP(BackWallD).PolarD(BackWallD * geom.GradeSlope);
            // cantTop is ApproachSlabCantThickness from the back corner of the wall top; the
            // approach slab starts here too.
            CDMPunkt cantTopTemp = wallTopBackTemp.PolarG(ApproachSlabCantThickness);

            double sl = SettingsService.Instance.Settings.ApproachSlabSlope;
            double y = ApproachSlabCantLength * sl;
            // The cantilever top follows ApproachSlabSlope over its length. Example: 0.3 × 0.1
            // gives y = 0.03.
            CDMPunkt cantBackTopTemp = (left) ? cantTopTemp.PolarL(ApproachSlabCantLength)
                                                              .PolarG(y)
                                               : cantTopTemp.PolarP(ApproachSlabCantLength)
                                                              .PolarG(y);

            // Subtracting y places cantBottom CantTopTramsiedeHeight from cantTop, whatever the
            // slab slope.
            CDMPunkt cantBottomTemp = cantBackTopTemp.PolarG(CantTopTramsiedeHeight - y);
            double wallFromCant = SettingsService.Instance.Settings.BackWallB;

            // Horizontal distance from the cantilever's outer face back to the stem face. Example:
            // seat 1.15, back wall 0.4, cantilever 0.3 and StemB 1.2 give bodyBack 0.65. BackWallB
            // is read again here.
            double bodyBack = bearingSeatLength + wallFromCant + ApproachSlabCantLength - geom.StemB;

            // Equal horizontal and vertical moves give the cantilever a 45° underside that runs to
            // the stem face.
            CDMPunkt cantStemBotTemp = (left) ? cantBottomTemp.PolarP(bodyBack).PolarG(bodyBack)
                                              : cantBottomTemp.PolarL(bodyBack).PolarG(bodyBack);
            // This corner's Y is the lowest point passed to GenerateFoundation.
            lowestPoint.Y = cantStemBotTemp.Y;
            CDMPunkt bearingSeatBoundryPrim = foundationTopAxisTemp2.PolarP(geom.StemB / 2);
            CDMPunkt bearingSeatBoundryTemp = foundationTopAxisTemp2.PolarL(geom.StemB / 2);
            // If the foundation top level lies above the cantilever corner in Y, the body bottom
            // moves to the corner's level. GenerateFoundation applies the same limit to the
            // foundation top, so the two stay level.
            if (bearingSeatBoundryTemp.Y > lowestPoint.Y)
            {
                bearingSeatBoundryTemp.Y = lowestPoint.Y;
                bearingSeatBoundryPrim.Y = lowestPoint.Y;
            }

            //Generowanie obrysu
            if (left)
            {
                // The outline runs seat, back wall top, cantilever, then body bottom. NP/NZ and
                // UZ/UP swap on the right abutment so that each ID keeps its role.
                geom.BodyPoints.Add(bearingSeatPointPrim);
                geom.BodyPoints.listaPkt.Last().ID = "NP";
                geom.BodyPoints.Add(bearingSeatPointTemp);
                geom.BodyPoints.listaPkt.Last().ID = "NZ";
            }
            else
            {
                geom.BodyPoints.Add(bearingSeatPointTemp);
                geom.BodyPoints.listaPkt.Last().ID = "NP";
                geom.BodyPoints.Add(bearingSeatPointPrim);
                geom.BodyPoints.listaPkt.Last().ID = "NZ";
            }

            geom.BodyPoints.Add(wallTopTopTemp);
            geom.BodyPoints.listaPkt.Last().ID = "SP";
            geom.BodyPoints.Add(wallTopBackTemp);
            geom.BodyPoints.listaPkt.Last().ID = "SZ";
            // Each field copy lets GenerateWing and GenerateTransitionSlab reuse the corner after
            // this method returns.
            wallTopBack = wallTopBackTemp;

            geom.BodyPoints.Add(cantTopTemp);
            cantTop = cantTopTemp;

            geom.BodyPoints.Add(cantBackTopTemp);
            geom.BodyPoints.listaPkt.Last().ID = "WZ";
            cantBackTop = cantBackTopTemp;

            geom.BodyPoints.Add(cantBottomTemp);
            cantBottom = cantBottomTemp;

            geom.BodyPoints.Add(cantStemBotTemp);
            cantStem = cantStemBotTemp;


            if (left)
            {
                geom.BodyPoints.Add(bearingSeatBoundryTemp);
                geom.BodyPoints.listaPkt.Last().ID = "UZ";
                geom.BodyPoints.Add(bearingSeatBoundryPrim);
                geom.BodyPoints.listaPkt.Last().ID = "UP";
                // bodyBottom is always the point labelled UZ, on the fundEnd side of the stem.
                bodyBottom = bearingSeatBoundryTemp;
            }
            else
            {
                geom.BodyPoints.Add(bearingSeatBoundryPrim);
                geom.BodyPoints.listaPkt.Last().ID = "UZ";
                geom.BodyPoints.Add(bearingSeatBoundryTemp);
                geom.BodyPoints.listaPkt.Last().ID = "UP";
                bodyBottom = bearingSeatBoundryPrim;
            }

            // Body height runs from the back corner of the wall top to the body bottom; it becomes
            // the first part of SupportTotalH.
            bodyTotalH = GiveVericalValue(wallTopBackTemp, bearingSeatBoundryTemp);
        }

        /// <summary>
        /// Generuje skrzydła
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bearingSeatAxis"></param>
        /// <param name="left"></param>
        private void GenerateWing(SupportPosition position, CDMPunkt bearingSeatAxis, bool left)
        {
            // Builds the embankment slope and finds where a line one unit inside the slope crosses
            // the body and foundation outline. From that it picks the wing shape: an error
            // message, a Cantilever wing, a Wall, or a Mixed wing, the last possibly with a
            // C-shaped foundation extension.
            SupportGeomData geom = position.GeomData;
            double WallTSl = geom.GradeSlope;
            // minWallDist is the wing length up to which the short-wing rules apply, and also the
            // full-height run kept in the longest case. structueDist is the step from the wing end
            // to its next outline point. ExtraLenght is added after rounding.
            double minWallDist = 5;
            double structueDist = 1;
            double ExtraLenght = 1;

            // a is at terrain level, StemB/2 from the seat axis in X, on the side opposite the one
            // the slope runs toward.
            var a = (left) ? new CDMPunkt(bearingSeatAxis.X + geom.StemB / 2,
            geom.TertainM.Y) : new CDMPunkt(bearingSeatAxis.X - geom.StemB / 2,
            geom.TertainM.Y);

            double bermSlopeDistance = SettingsService.Instance.Settings.SlopeBerm;

            // The slope foot is SlopeBerm from a. A second point 10 along and 10 / WingBottomSlope
            // off vertically defines the slope line; for example, a slope of 1.5 gives 6.67 per
            // 10.
            CDMPunkt poprzWallBottom = (left) ? a.PolarL(bermSlopeDistance) : a.PolarP(bermSlopeDistance);
            double AbutmentSlope = SettingsService.Instance.Settings.WingBottomSlope;

            double CdmHelperInvertedSlope = 1 / AbutmentSlope;
            CDMPunkt poprzWallTop = (left) ? poprzWallBottom.PolarL(10).PolarD(10 * CdmHelperInvertedSlope)
                                           : poprzWallBottom.PolarP(10).PolarD(10 * CdmHelperInvertedSlope);
            double scale = -1;

            CDMPunkt poprzWall_OffsetBottom, poprzWall_OffsetTop;
            // The slope line is shifted 1 unit across itself, using offset −1 along a normal with
            // non-negative Y. The wing's lower edge points lie on this shifted line, and each
            // outline test below uses it.
            OffsetSegment(poprzWallBottom, poprzWallTop, scale, out poprzWall_OffsetBottom, out poprzWall_OffsetTop);
            // A second point on the grade line through wallTopBack, 10 along and offset by
            // GradeSlope.
            CDMPunkt KreskaWingPoczatek = (left) ? wallTopBack.PolarL(10).PolarG(10 * WallTSl)
                                                 : wallTopBack.PolarP(10).PolarD(10 * WallTSl);

            // The point where the grade line meets the unshifted slope line; its horizontal
            // distance from wallTopBack sets the wing length.
            CDMPunkt intersect = CDM.PunktPrzecieciaDwochProstych(wallTopBack, KreskaWingPoczatek, poprzWallBottom, poprzWallTop);

            double AStosK = this.GiveDistanceXFromPoints(wallTopBack, intersect);
            // Example: 4.23 rounds up to 4.3, and adding 1 gives a wing length of 5.3.
            double oldWallLenK = RoundUpToTenth(AStosK) + ExtraLenght;
            geom.WingWallLength = oldWallLenK;
            CDMPunkt oldWallEndK = (left) ? wallTopBack.PolarL(oldWallLenK).PolarG(oldWallLenK * WallTSl)
                                          : wallTopBack.PolarP(oldWallLenK).PolarD(oldWallLenK * WallTSl);

            CDMPunkt startTopWingPoint = oldWallEndK.PolarG(structueDist);

            // oldPol is where the line from startTopWingPoint through a point 1 unit sideways
            // meets the shifted slope line.
            CDMPunkt oldPol = CDM.PunktPrzecieciaDwochProstych(startTopWingPoint, (left) ? startTopWingPoint.PolarL(1) : startTopWingPoint.PolarP(1), poprzWall_OffsetBottom, poprzWall_OffsetTop);

            // Each test returns a point only when the shifted slope line crosses that outline
            // segment. AT covers the segment from the body bottom to the foundation's outer top
            // corner.
            CDMPunkt WWTB = SegmentIntersectsLine(wallTopBack, cantTop, poprzWall_OffsetBottom, poprzWall_OffsetTop); //ścianka zaplecza
            CDMPunkt WCT = SegmentIntersectsLine(cantTop, cantBackTop, poprzWall_OffsetBottom, poprzWall_OffsetTop); //spornik góra
            CDMPunkt WCB = SegmentIntersectsLine(cantBackTop, cantBottom, poprzWall_OffsetBottom, poprzWall_OffsetTop); //spornik przód
            CDMPunkt WSB = SegmentIntersectsLine(cantBottom, cantStem, poprzWall_OffsetBottom, poprzWall_OffsetTop); //spornik dolny
            CDMPunkt WCS = SegmentIntersectsLine(cantStem, bodyBottom, poprzWall_OffsetBottom, poprzWall_OffsetTop); // słupek spornika
            CDMPunkt AT = SegmentIntersectsLine(bodyBottom, fundEnd, poprzWall_OffsetBottom, poprzWall_OffsetTop);

            // nowescianka is WallFromFundEnd from fundEnd in X (added on the left, subtracted on
            // the right), with Y changed by the same distance × FoundationTopSlope to match the
            // foundation top's slope.
            double fs = SettingsService.Instance.Settings.WallFromFundEnd;
            double slope = SettingsService.Instance.Settings.FoundationTopSlope;
            double y_offset = fs * slope;
            CDMPunkt nowescianka = (left) ? new CDMPunkt(fundEnd.X + fs,
            fundEnd.Y + y_offset) : new CDMPunkt(fundEnd.X - fs,
            fundEnd.Y + y_offset);

            // The slope profile: foot point a, the slope start after the berm, and its crossing
            // with the grade line.
            geom.AbutmentSlopePoints.Add(a);
            geom.AbutmentSlopePoints.Add(poprzWallBottom);
            geom.AbutmentSlopePoints.Add(intersect);

            // True when oldPol lies beyond nowescianka in X: at a smaller X for the left abutment,
            // at a larger X for the right.
            bool endCheck = left ? oldPol.X < nowescianka.X : oldPol.X > nowescianka.X;

            // For a short wing, the first crossed segment, tested from the top of the outline
            // down, decides the shape. The upper three segments only raise an error message and
            // add no wing points; no crossing at all adds none either.
            if (oldWallLenK <= minWallDist)
            {
                if (WWTB != null)
                {
                    MessageBox.Show("Skrzydło trafia w sciankę zapleczną", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);

                }
                else if (WCT != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);

                }
                else if (WCB != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (WSB != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (WCS != null)
                {
                    // The shifted slope line meets the cantilever's underside, so the wing outline
                    // returns along the cantilever from that crossing.
                    geom.WingWallType = WingWallType.Cantilever;
                    geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                    geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                    geom.WingPoints.Add(startTopWingPoint);
                    geom.WingPoints.Add(oldPol);
                    geom.WingPoints.Add(WCS); geom.WingPoints.listaPkt.Last().ID = "SW";
                    geom.WingPoints.Add(cantStem);
                    geom.WingPoints.Add(cantBottom);
                    geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                    geom.WingPoints.Add(cantTop);
                }
                else if (AT != null) // ława określa wysokość skrzydła
                {
                    CDMPunkt conPoint, poprzwaKoPoczatek, conPol, oldPol2, nowestuff;
                    if (endCheck)
                    {
                        geom.WingWallType = WingWallType.Mixed;
                        poprzwaKoPoczatek = (left) ? oldPol.PolarP(0.5) : oldPol.PolarL(0.5);
                        conPoint = poprzwaKoPoczatek.PolarD(0.5);
                        // conPol is where that vertical meets the foundation top between
                        // bodyBottom and nowescianka; oldPol2 is the point at the same X on the
                        // shifted slope line.
                        conPol = SegmentIntersectsLine(bodyBottom, nowescianka, poprzwaKoPoczatek, conPoint);
                        if (conPol != null)
                        {
                            oldPol2 = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, conPol, conPol.PolarD(0.5));
                            geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                            geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                            geom.WingPoints.Add(startTopWingPoint);
                            geom.WingPoints.Add(oldPol);
                            geom.WingPoints.Add(oldPol2); geom.WingPoints.listaPkt.Last().ID = "SW";
                            geom.WingPoints.Add(conPol); geom.WingPoints.listaPkt.Last().ID = "SS";
                            geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                            geom.WingPoints.Add(cantStem);
                            geom.WingPoints.Add(cantBottom);
                            geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                            geom.WingPoints.Add(cantTop);
                        }
                        else
                        {
                            // If the vertical misses that part of the foundation top, the step is
                            // placed at nowescianka instead.
                            nowestuff = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, nowescianka, nowescianka.PolarD(0.5));
                            geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                            geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                            geom.WingPoints.Add(startTopWingPoint);
                            geom.WingPoints.Add(oldPol);
                            geom.WingPoints.Add(nowestuff); geom.WingPoints.listaPkt.Last().ID = "SW";
                            geom.WingPoints.Add(nowescianka); geom.WingPoints.listaPkt.Last().ID = "SS";
                            geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                            geom.WingPoints.Add(cantStem);
                            geom.WingPoints.Add(cantBottom);
                            geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                            geom.WingPoints.Add(cantTop);
                        }
                    }
                    else
                    {
                        CDMPunkt nowypoltemp;
                        CDMPunkt nowypol;
                        // A wing end within 3 of the body bottom in X becomes a plain wall that
                        // drops straight to the foundation top line through bodyBottom and
                        // fundEnd.
                        if (Math.Abs(oldWallEndK.X - bodyBottom.X) < 3)
                        {
                            geom.WingWallType = WingWallType.Wall;
                            nowypoltemp = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, oldWallEndK, oldWallEndK.PolarD(0.5));
                            geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                            geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                            geom.WingPoints.Add(nowypoltemp); geom.WingPoints.listaPkt.Last().ID = "SS";
                            geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                            geom.WingPoints.Add(cantStem);
                            geom.WingPoints.Add(cantBottom);
                            geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                            geom.WingPoints.Add(cantTop);
                        }
                        else
                        {
                            geom.WingWallType = WingWallType.Mixed;
                            // Otherwise the step sits halfway. Example: ends 4.4 apart in X put
                            // the step 2.2 from bodyBottom.
                            double half = Math.Abs(oldWallEndK.X - bodyBottom.X) / 2;
                            CDMPunkt nowyZero = (left) ? bodyBottom.PolarL(half) : bodyBottom.PolarP(half);
                            CDMPunkt nowyZeroKonc = nowyZero.PolarD(0.5);
                            nowypol = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, nowyZero, nowyZeroKonc);
                            CDMPunkt nowypol2 = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, nowyZero, nowyZeroKonc);
                            geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                            geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                            geom.WingPoints.Add(startTopWingPoint);
                            geom.WingPoints.Add(oldPol);
                            geom.WingPoints.Add(nowypol2); geom.WingPoints.listaPkt.Last().ID = "SW";
                            geom.WingPoints.Add(nowypol); geom.WingPoints.listaPkt.Last().ID = "SS";
                            geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                            geom.WingPoints.Add(cantStem);
                            geom.WingPoints.Add(cantBottom);
                            geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                            geom.WingPoints.Add(cantTop);
                        }
                    }
                }
            }
            else if (oldWallLenK > minWallDist && oldWallLenK - minWallDist <= GiveDistanceXFromPoints(wallTopBack, nowescianka))
            {
                geom.WingWallType = WingWallType.Mixed;
                if (endCheck)
                {
                    CDMPunkt poprzwaKoPoczatek = (left) ? oldPol.PolarP(0.5) : oldPol.PolarL(0.5);
                    CDMPunkt conPoint = poprzwaKoPoczatek.PolarD(0.5);
                    CDMPunkt conPol = SegmentIntersectsLine(bodyBottom, nowescianka, poprzwaKoPoczatek, conPoint);
                    if (conPol != null)
                    {
                        CDMPunkt oldPol2 = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, conPol, conPol.PolarD(0.5));
                        geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                        geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                        geom.WingPoints.Add(startTopWingPoint);
                        geom.WingPoints.Add(oldPol);
                        geom.WingPoints.Add(oldPol2); geom.WingPoints.listaPkt.Last().ID = "SW";
                        geom.WingPoints.Add(conPol); geom.WingPoints.listaPkt.Last().ID = "SS";
                        geom.WingPoints.Add(bodyBottom);
                        geom.WingPoints.Add(cantStem);
                        geom.WingPoints.Add(cantBottom);
                        geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                        geom.WingPoints.Add(cantTop);
                    }
                    else
                    {
                        CDMPunkt nowestuff = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, nowescianka, nowescianka.PolarD(0.5));
                        geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                        geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                        geom.WingPoints.Add(startTopWingPoint);
                        geom.WingPoints.Add(oldPol);
                        geom.WingPoints.Add(nowestuff); geom.WingPoints.listaPkt.Last().ID = "SW";
                        geom.WingPoints.Add(nowescianka); geom.WingPoints.listaPkt.Last().ID = "SS";
                        geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                        geom.WingPoints.Add(cantStem);
                        geom.WingPoints.Add(cantBottom);
                        geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                        geom.WingPoints.Add(cantTop);
                    }
                }
                else
                {
                    // As for a short wing, the step sits halfway between the wing end and the body
                    // bottom.
                    double half = Math.Abs(oldWallEndK.X - bodyBottom.X) / 2;
                    CDMPunkt nowyZero = (left) ? bodyBottom.PolarL(half) : bodyBottom.PolarP(half);
                    CDMPunkt nowyZeroKonc = nowyZero.PolarD(0.5);
                    CDMPunkt nowypol = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, nowyZero, nowyZeroKonc);
                    CDMPunkt nowypol2 = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, nowyZero, nowyZeroKonc);
                    geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                    geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                    geom.WingPoints.Add(startTopWingPoint);
                    geom.WingPoints.Add(oldPol);
                    geom.WingPoints.Add(nowypol2); geom.WingPoints.listaPkt.Last().ID = "SW";
                    geom.WingPoints.Add(nowypol); geom.WingPoints.listaPkt.Last().ID = "SS";
                    geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                    geom.WingPoints.Add(cantStem);
                    geom.WingPoints.Add(cantBottom);
                    geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                    geom.WingPoints.Add(cantTop);
                }
            }
            else if (oldWallLenK > minWallDist && oldWallLenK - minWallDist > GiveDistanceXFromPoints(wallTopBack, nowescianka))
            {
                geom.WingWallType = WingWallType.Mixed;
                // startPoint is minWallDist back from the wing end toward the body. norm is where
                // the vertical through startPoint meets the line from fundEnd through a point 0.5
                // sideways.
                CDMPunkt startPoint = (left) ? oldWallEndK.PolarP(minWallDist) : oldWallEndK.PolarL(minWallDist);
                CDMPunkt norm = CDM.PunktPrzecieciaDwochProstych(fundEnd, (left) ? fundEnd.PolarL(0.5) : fundEnd.PolarP(0.5), startPoint, startPoint.PolarD(0.5));
                // normWithS is WallFromFundEnd further out, and the clamp below keeps it at least
                // that distance beyond fundEnd. Example on the left: fundEnd.X 0, fs 0.5 and
                // normWithS.X −0.3 give −0.3 + 0.5 > 0, so X becomes −0.5.
                CDMPunkt normWithS = (left) ? norm.PolarL(fs) : norm.PolarP(fs);
                if (left)
                {
                    if (normWithS.X + fs > fundEnd.X)
                    {
                        normWithS.X = fundEnd.X - fs;
                    }
                }
                else
                {

                    if (normWithS.X - fs < fundEnd.X)
                    {
                        normWithS.X = fundEnd.X + fs;
                    }
                }

                // The vertical through startPoint is tested against the main foundation top
                // (fundEnd to nowescianka) and the extension top (fundEnd to normWithS). The main
                // top wins when both are crossed.
                CDMPunkt ints1 = this.SegmentIntersectsLine(fundEnd, nowescianka, startPoint, startPoint.PolarD(0.5));
                CDMPunkt ints2 = this.SegmentIntersectsLine(fundEnd, normWithS, startPoint, startPoint.PolarD(0.5));
                CDMPunkt int2calc = null;
                if (ints2 != null) { int2calc = ints2; }
                if (ints1 != null) { int2calc = ints1; }

                CDMPunkt nowypolprzedTemp = CDM.PunktPrzecieciaDwochProstych(poprzWall_OffsetBottom, poprzWall_OffsetTop, startPoint, startPoint.PolarD(0.5));



                geom.WingPoints.Add(wallTopBack); geom.WingPoints.listaPkt.Last().ID = "SZ";
                geom.WingPoints.Add(oldWallEndK); geom.WingPoints.listaPkt.Last().ID = "SG";
                geom.WingPoints.Add(startTopWingPoint);
                geom.WingPoints.Add(oldPol);
                geom.WingPoints.Add(nowypolprzedTemp); geom.WingPoints.listaPkt.Last().ID = "SW";
                geom.WingPoints.Add(int2calc); geom.WingPoints.listaPkt.Last().ID = "SS";
                // When the vertical crosses only the extension top, fundEnd is added as the corner
                // where the wing bottom meets the main foundation.
                if (ints1 == null)
                {
                    geom.WingPoints.Add(fundEnd);
                }
                geom.WingPoints.Add(bodyBottom); geom.WingPoints.listaPkt.Last().ID = "UZ";
                geom.WingPoints.Add(cantStem);
                geom.WingPoints.Add(cantBottom);
                geom.WingPoints.Add(cantBackTop); geom.WingPoints.listaPkt.Last().ID = "WZ";
                geom.WingPoints.Add(cantTop);



                // The extension outline: its outer top at normWithS.X on fundEnd's level, then
                // fundEnd, fundEndBottom, and its outer bottom at normWithS.X.
                geom.CShapeFoundationPoints.Add(new CDMPunkt(normWithS.X, fundEnd.Y));
                geom.CShapeFoundationPoints.listaPkt.Last().ID = "CG";

                geom.CShapeFoundationPoints.Add(fundEnd);
                geom.CShapeFoundationPoints.listaPkt.Last().ID = "ZG";

                geom.CShapeFoundationPoints.Add(fundEndBottom);
                geom.CShapeFoundationPoints.listaPkt.Last().ID = "ZD";

                geom.CShapeFoundationPoints.Add(new CDMPunkt(normWithS.X, fundEndBottom.Y));
                geom.CShapeFoundationPoints.listaPkt.Last().ID = "CD";

                // The inner bottom corner is fundEndBottom, and the outer one goes to the field
                // for the abutment's own side, where GeneratePiles looks for it.
                if (left) { cShapeFundRightBottom = fundEndBottom; cShapeFundLeftBottom = new CDMPunkt(normWithS.X, fundEndBottom.Y); }
                else { cShapeFundLeftBottom = fundEndBottom; cShapeFundRightBottom = new CDMPunkt(normWithS.X, fundEndBottom.Y); }
            }
        }


        /// <summary>
        /// Generuje płytę przejściową
        /// </summary>
        /// <param name="position"></param>
        private void GenerateTransitionSlab(SupportPosition position, bool left)
        {
            SupportGeomData geom = position.GeomData;
            // Slab length is 0.6 × the height from TertainM to GradePoint, at least 4, rounded up
            // to a tenth. A height of 10 gives 6.0 and thickness 0.35; a height of 5 gives 3.0,
            // raised to 4.0, with thickness 0.30.
            double roadWayHeight = geom.GradePoint.Y - geom.TertainM.Y;
            double slabLength = Math.Max(0.6 * roadWayHeight, 4);
            slabLength = RoundUpToTenth(slabLength);
            double transitionSlabThikness = GetTransitionSlabThickness(slabLength);

            CDMPunkt startPoint = cantTop;
            double sl = SettingsService.Instance.Settings.ApproachSlabSlope;
            // The slab runs outward from cantTop along ApproachSlabSlope, the same slope and side
            // the cantilever top uses, so it lies on the cantilever.
            CDMPunkt endPoint = (left) ? startPoint.PolarL(slabLength).PolarG(slabLength * sl)
                                       : startPoint.PolarP(slabLength).PolarG(slabLength * sl);
            // The bottom points are the slab thickness from the top points.
            CDMPunkt startPointBottom = startPoint.PolarD(transitionSlabThikness);
            CDMPunkt endPointBottom = endPoint.PolarD(transitionSlabThikness);
            geom.ApproachSlabPoints.Add(startPoint);
            geom.ApproachSlabPoints.Add(endPoint); geom.ApproachSlabPoints.listaPkt.Last().ID = "PD";
            geom.ApproachSlabPoints.Add(endPointBottom); geom.ApproachSlabPoints.listaPkt.Last().ID = "PG";
            geom.ApproachSlabPoints.Add(startPointBottom); geom.ApproachSlabPoints.listaPkt.Last().ID = "PP";
        }

        /// <summary>
        /// Generuje pale
        /// </summary>
        private void GeneratePiles(SupportPosition position, double UNWidth, bool left)
        {
            // Pile drawing length comes from Options; spacing and diameter come from settings.
            double pilesLength = Options.pilesDrawingLength;
            double step = SettingsService.Instance.Settings.PileSpacing;
            double workDiameter = SettingsService.Instance.Settings.PileFI;

            //generowanie głównej ławy.
            CDMKolekcjaPunktow mainFoundationPoints = new CDMKolekcjaPunktow();


            if (fundLeftBottom != null && fundRightBottom != null)
            {
                // bearingSeatWidth here is the horizontal width between the foundation bottom
                // corners. The helper turns it and UNWidth into a total count and the number of
                // piles placed in this section.
                double bearingSeatWidth = GiveDistanceXFromPoints(fundLeftBottom, fundRightBottom);
                var pilesCountResult = Helpers.GiveMainFoundationPilesNumber(UNWidth, bearingSeatWidth);

                position.GeomData.PileNumber += pilesCountResult.TotalPilesNumber;
                int pilesNumber = pilesCountResult.CrossSectionPileNumber;

                // Piles are placed symmetrically about startPoint, which CDM.Symetria gives from
                // the two bottom corners. An odd count adds a centre pile, then pairs at i × step:
                // 3 piles at step 2.5 sit at 0 and ±2.5. An even count places pairs at step/2 + i
                // × step: 4 piles sit at ±1.25 and ±3.75.
                CDMPunkt startPoint = CDM.Symetria(fundLeftBottom, fundRightBottom);
                if (pilesNumber % 2 == 1)
                {
                    mainFoundationPoints.Add(startPoint);
                    int iters = pilesNumber / 2;
                    for (int i = 1; i <= iters; i++)
                    {
                        mainFoundationPoints.Add(startPoint.PolarL(i * step));
                        mainFoundationPoints.Add(startPoint.PolarP(i * step));
                    }
                }
                else
                {
                    int iters = pilesNumber / 2;

                    for (int i = 0; i < iters; i++)
                    {
                        double dist = (step / 2) + (i * step);
                        mainFoundationPoints.Add(startPoint.PolarL(dist));
                        mainFoundationPoints.Add(startPoint.PolarP(dist));
                    }
                }

                foreach (var item in mainFoundationPoints.listaPkt)
                {
                    // Each centre point is turned into the pile's drawing points of length
                    // pilesLength.
                    position.GeomData.PilesPoints.Add(Helpers.GivePilePoints(item, pilesLength));
                }

            }

            if (cShapeFundLeftBottom != null && cShapeFundRightBottom != null && fundLeftBottom != null && fundRightBottom != null)
            {
                // maxPilePoint holds the pile with the smallest X, and minPilePoint the pile with
                // the largest X.
                CDMPunkt maxPilePoint = mainFoundationPoints.listaPkt.MinBy(p => p.X);
                CDMPunkt minPilePoint = mainFoundationPoints.listaPkt.MaxBy(p => p.X);

                // dist is the horizontal gap from the outermost main pile on the abutment's side
                // to the extension's outer bottom corner.
                double dist = left ? GiveDistanceXFromPoints(maxPilePoint,
                    cShapeFundLeftBottom) : GiveDistanceXFromPoints(minPilePoint,
                    cShapeFundRightBottom);

                var cFoundationPilesCountResult = Helpers.GiveCFoundationExtraPilesNumber(dist);

                // The helper's total is counted twice, while only LongSectionPileNumber piles are
                // drawn. They continue outward at step spacing, so a step of 2.5 puts them 2.5,
                // 5.0 and so on beyond the outermost main pile.
                position.GeomData.PileNumber += cFoundationPilesCountResult.TotalPilesNumber * 2;
                int pilesNumber = cFoundationPilesCountResult.LongSectionPileNumber;

                if (pilesNumber > 0)
                {
                    for (int i = 0; i < pilesNumber; i++)
                    {
                        var pilePoint = left ? maxPilePoint.PolarL(step * (i + 1)) : minPilePoint.PolarP(step * (i + 1));

                        position.GeomData.PilesPoints.Add(Helpers.GivePilePoints(pilePoint, pilesLength));
                    }
                }
            }

        }


        /// <summary>
        /// Zwraca grubość płyty przejściowej na podstawie przedziału długości.
        /// </summary>
        public static double GetTransitionSlabThickness(double length)
        {
            // Upper bounds are inclusive: 5.0 gives 0.30, 5.01 gives 0.35, and anything above 9.0
            // gives 0.45.
            if (length <= 5.0)
                return 0.30;
            if (length <= 7.0)
                return 0.35;
            if (length <= 9.0)
                return 0.40;
            else
                return 0.45;

        }

        #region Pozostałe Metody Operujące Na Rzędnej

        private double GetTerrainY(double x, CDMPunkt p1, CDMPunkt p2)
        {
            // A support axis on a terrain vertex gives two points with one X: the terrain there is p1's level.
            if (p2.X == p1.X) return p1.Y;
            // The interpolation is not clamped, so an x outside p1–p2 extrapolates. Example: p1
            // (0, 100), p2 (10, 98) and x 4 give alpha 0.4 and 99.2.
            double alpha = (x - p1.X) / (p2.X - p1.X); // współczynnik interpolacji liniowej
            return p1.Y + alpha * (p2.Y - p1.Y); // interpolacja pomiędzy dwoma punktami
        }

        private double GiveDistanceFromPoints(CDMPunkt p1, CDMPunkt p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Horizontal gap only, never negative; it is used for wing lengths and pile distances.
        /// </summary>
        private double GiveDistanceXFromPoints(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.X - p1.X);
        }

        private double GiveDistanceYFromPoints(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.Y - p1.Y);
        }

        private double RoundUpToHalf(double value)
        {
            // Rounds up to the next 0.5: 2.3 gives ceil(4.6) / 2 = 2.5, and an exact half stays as
            // it is.
            return Math.Ceiling(value * 2) / 2.0;
        }

        private double RoundUpToTenth(double value)
        {
            // Rounds up to the next 0.1: 4.23 gives ceil(42.3) / 10 = 4.3.
            return Math.Ceiling(value * 10) / 10.0;
        }











        #endregion

        #region Cditest


        /// <summary>
        /// Shifts a segment along its unit normal by offset. The normal is flipped to have
        /// non-negative Y, so a negative offset never raises Y. A zero-length segment throws.
        /// Example: (0,0)–(10,6.67) has length about 12.02 and normal (−0.555, 0.832), so offset −1
        /// moves both ends by (0.555, −0.832).
        /// </summary>
        private void OffsetSegment(CDMPunkt p1, CDMPunkt p2, double offset, out CDMPunkt p1_Offset, out CDMPunkt p2_Offset)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);

            if (length == 0)
                throw new Exception("Odcinek ma długość 0");

            double normalX = -dy / length;
            double normalY = dx / length;
            if (normalY < 0)
            {
                normalX = -normalX;
                normalY = -normalY;
            }

            double offsetX = normalX * offset;
            double offsetY = normalY * offset;

            p1_Offset = new CDMPunkt(p1.X + offsetX, p1.Y + offsetY);
            p2_Offset = new CDMPunkt(p2.X + offsetX, p2.Y + offsetY);
        }

        /// <summary>
        /// Lengthens a segment by extension at each end along its own direction; a zero-length
        /// segment throws. Example: (0,0)–(3,4) with extension 1 gives (−0.6, −0.8) and (3.6, 4.8).
        /// </summary>
        private void ExtendSegment(CDMPunkt p1, CDMPunkt p2, double extension,
                                   out CDMPunkt p1Ext, out CDMPunkt p2Ext)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);

            if (length == 0)
                throw new Exception("Odcinek ma długość 0");

            // Wektor jednostkowy wzdłuż kierunku segmentu
            double unitX = dx / length;
            double unitY = dy / length;

            // Rozszerzenie na początku segmentu (w kierunku przeciwnym do P1→P2)
            p1Ext = new CDMPunkt(
                p1.X - unitX * extension,
                p1.Y - unitY * extension
            );

            // Rozszerzenie na końcu segmentu (w kierunku P1→P2)
            p2Ext = new CDMPunkt(
                p2.X + unitX * extension,
                p2.Y + unitY * extension
            );
        }

        /// <summary>
        /// Zwraca punkt przecięcia dwu odcinków, jeżeli odcinek przecina lub dotyka prostą, null w przeciwnym razie.
        /// </summary>
        public CDMPunkt SegmentIntersectsLine(CDMPunkt s1, CDMPunkt s2, CDMPunkt l1, CDMPunkt l2)
        {
            // side1 and side2 are cross products whose signs show which side of the line l1–l2
            // each segment end lies on.
            double side1 = (s1.X - l1.X) * (l2.Y - l1.Y) - (s1.Y - l1.Y) * (l2.X - l1.X);
            double side2 = (s2.X - l1.X) * (l2.Y - l1.Y) - (s2.Y - l1.Y) * (l2.X - l1.X);

            // Jeśli obie strony mają ten sam znak (obie > 0 lub obie < 0), nie przecina
            if (side1 * side2 > 0) return null;

            // A zero side, meaning an end lies on the line, still passes, so a touching segment
            // returns a point. Example: sides 2 and −3 multiply to −6, so the meeting point of the
            // two lines is returned.
            return CDM.PunktPrzecieciaDwochProstych(l1, l2, s1, s2);
        }
        #endregion

        /// <summary>
        /// Zwraca wartość bezwzględną wysokości pomiędzy punktami
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private double GiveVericalValue(CDMPunkt p1, CDMPunkt p2)
        {
            // Gives the same result as GiveDistanceYFromPoints; bodyTotalH and fundTotalH are
            // measured with it.
            return Math.Abs(p2.Y - p1.Y);
        }
    }
}
