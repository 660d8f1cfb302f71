/*
 * Builds the 2-D cross-section of a frame-type support: it finds a foundation depth with enough
 * soil cover, then fills the point collections on position.GeomData for the wall body, foundation,
 * approach-slab cantilever, approach slab, wing wall and, for deep foundations, piles.
 * GenerateSection clears those collections and calls the private generators in a fixed order. The
 * generators hand corner points to one another through the CDMPunkt fields, so each later step
 * reads points set by an earlier one. Support 1 is built with the left-side offsets and every
 * other support with the mirrored ones. Scalars such as FundD, WingWallLength, PileNumber, BodyH
 * and SupportTotalH are written back as well.
 */
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Generator.Models;
using BridgeVarGen.Generator.Settings;
using LC_CDM;
using System;
using System.Linq;
using System.Windows;

namespace BridgeVarGen.Generator.SupportsData.SectionBuilders
{
    /// <summary>
    /// Keeps intermediate results in instance fields between the calls made by GenerateSection, so
    /// an instance holds the points of the last section it built.
    /// </summary>
    internal class FrameSupportSectionBuilder : ISupportSectionBuilder
    {
        /// <summary>
        /// Vertical distance between the obstacle-side wall foot and the wall top, set by
        /// GenerateBody and added to fundTotalH to give SupportTotalH.
        /// </summary>
        double bodyTotalH;
        /// <summary>
        /// Vertical distance between the foundation's foundationTopL and its fundBottomEndL corner,
        /// set by GenerateFoundation.
        /// </summary>
        double fundTotalH;

        /// <summary>
        /// Top end of the foundation on the side placed with FundDistAxisBackfill (the PolarL side
        /// for support 1, the PolarP side otherwise); GenerateWing uses it for the lower wing edge
        /// and the C-shaped foundation.
        /// </summary>
        CDMPunkt fundEnd;
        /// <summary>
        /// Bottom corner under fundEnd, also at the FundDistAxisBackfill distance from the axis;
        /// becomes one corner of the C-shaped foundation.
        /// </summary>
        CDMPunkt fundEndBottom;
        /// <summary>
        /// Root of the cantilever, equal to the wall's top corner on the fundEnd side (wallTopL in
        /// GenerateBody); GenerateCantilever must run after GenerateBody to read it.
        /// </summary>
        CDMPunkt cantStem;
        /// <summary>
        /// cantBottom, cantBackTop and cantTop are the remaining cantilever corners set by
        /// GenerateCantilever; GenerateTransitionSlab starts from cantTop and GenerateWing tests
        /// the outline through all of them.
        /// </summary>
        CDMPunkt cantBottom;
        CDMPunkt cantBackTop;
        CDMPunkt cantTop;
        /// <summary>
        /// Start of the wing's top edge, offset from the wall's top by the frame slab corner
        /// thickness; set by GenerateBody.
        /// </summary>
        CDMPunkt wallTopBack;
        /// <summary>
        /// Wall foot on the fundEnd side; GenerateWing tests the segments cantStem–bodyBottom and
        /// bodyBottom–fundEnd against the offset slope line.
        /// </summary>
        CDMPunkt bodyBottom;
        /// <summary>
        /// bodyBottomObstacle and bodyTopObstacle mark the wall face on the side away from fundEnd;
        /// GenerateWing extends that face to the terrain level to start the slope.
        /// </summary>
        CDMPunkt bodyBottomObstacle;
        CDMPunkt bodyTopObstacle;
        /// <summary>
        /// Bottom corners of the main foundation from GenerateFoundation; GeneratePiles spaces
        /// piles about their midpoint and skips the main piles if either is null.
        /// </summary>
        CDMPunkt fundLeftBottom;
        CDMPunkt fundRightBottom;
        /// <summary>
        /// Bottom corners of the C-shaped foundation, set only in the last branch of GenerateWing;
        /// GeneratePiles adds the extra piles only when both are non-null.
        /// </summary>
        CDMPunkt cShapeFundLeftBottom;
        CDMPunkt cShapeFundRightBottom;

        /// <summary>
        /// Entry point. The depth search must finish before any generator runs, and the generators
        /// must keep their order, because each reads fields written by the ones before it.
        /// </summary>
        public void GenerateSection(SupportPosition position, FoundationType fundType)
        {
            var geomData = position.GeomData;
            var frameData = position.GeomData.FrameData;

            // Only support number 1 is built with the left-side layout; every other number gives
            // the mirrored layout.
            bool leftFoundationEnd = position.SupportNum == 1;

            // Clears all output collections first so that a branch in GenerateWing that returns
            // early leaves no points from an earlier run behind.
            geomData.FoundationPoints.listaPkt.Clear();
            geomData.BodyPoints.listaPkt.Clear();
            geomData.WingPoints.listaPkt.Clear();
            geomData.ApproachSlabPoints.listaPkt.Clear();
            geomData.ApproachSlabCantileverPoints.listaPkt.Clear();
            geomData.CShapeFoundationPoints.listaPkt.Clear();
            geomData.AbutmentSlopePoints.listaPkt.Clear();
            geomData.PilesPoints.Clear();
            geomData.PileNumber = 0;

            // Settings are read from the shared singleton. Depth starts at InitialFoundationDepth
            // and is only ever increased by FoundationDepthStep.
            double fundDepth = SettingsService.Instance.Settings.InitialFoundationDepth;
            double minSoilCover = SettingsService.Instance.Settings.MinimumSoilCover;
            double foundationTopSlope = SettingsService.Instance.Settings.FoundationTopSlope;

            CDMPunkt foundationTopAxis, bearingSeatAxis;
            // Deepens the foundation one step at a time until both top ends of the foundation have
            // at least MinimumSoilCover of terrain above them. For example, with a start depth of
            // 1.0 and a step of 0.5, tries go 1.0, 1.5, 2.0 and so on. The loop exits only through
            // the break, so a step that is zero or negative, or cover that is never reached, keeps
            // it running.
            while (true)
            {
                // Written on every pass, so after the loop FundD holds the depth that passed the
                // check; GenerateBody reads it.
                geomData.FundD = fundDepth;

                double distAxisEnd, distAxisMid;

                // The two distances swap by side, so topL is always measured with the distance for
                // the PolarL side and topR with the one for the PolarP side.
                if (leftFoundationEnd)
                {
                    distAxisEnd = frameData.FundDistAxisBackfill;
                    distAxisMid = frameData.FundDistAxisObst;
                }
                else
                {
                    distAxisEnd = frameData.FundDistAxisObst;
                    distAxisMid = frameData.FundDistAxisBackfill;
                }

                // Lengths of the sloping top faces beyond the wall faces. For example,
                // FundDistAxisBackfill 2.0 with WallThicknessBottom 0.8 gives 2.0 - 0.4 = 1.6.
                double l = distAxisEnd - frameData.WallThicknessBottom / 2;
                double r = distAxisMid - frameData.WallThicknessBottom / 2;

                // Trial foundation top at the axis, offset from the middle terrain point by the
                // current depth. GenerateSection later uses the same offset for the point it
                // passes to GenerateFoundation.
                CDMPunkt prosBotAxis = geomData.TertainM.PolarG(fundDepth);
                CDMPunkt prosBotL = prosBotAxis.PolarL(frameData.WallThicknessBottom / 2);
                CDMPunkt prosBotR = prosBotAxis.PolarP(frameData.WallThicknessBottom / 2);

                // Each end is offset by its length along the face and by length ×
                // FoundationTopSlope through PolarG. For example, 1.6 with a slope of 0.05 gives
                // 0.08.
                CDMPunkt topL = prosBotL.PolarL(l).PolarG(l * foundationTopSlope);
                CDMPunkt topR = prosBotR.PolarP(r).PolarG(r * foundationTopSlope);

                // Terrain level above each end, taken from the terrain segment on that side of the
                // middle point; GetTerrainY also extrapolates past the segment ends.
                double ZL = GetTerrainY(topL.X, geomData.TertainL, geomData.TertainM);
                double ZR = GetTerrainY(topR.X, geomData.TertainM, geomData.TertainR);

                // Cover is terrain level minus the end's Y, so this test treats larger Y as
                // higher.
                if (ZL - topL.Y >= minSoilCover && ZR - topR.Y >= minSoilCover)
                {
                    break;
                }

                double depthStep = SettingsService.Instance.Settings.FoundationDepthStep;
                fundDepth += depthStep;
            }

            // The body receives the point BodyHFromTerrain from TertainM through PolarD as its
            // top. The foundation receives the point at the final depth through PolarG, the same
            // offset the loop tested.
            foundationTopAxis = geomData.TertainM.PolarD(geomData.BodyHFromTerrain);
            bearingSeatAxis = geomData.TertainM.PolarG(fundDepth);


            // Order matters. The body sets cantStem and wallTopBack; the foundation sets fundEnd
            // and the bottom corners; the cantilever then needs cantStem; the slab needs cantTop;
            // the wing needs all of these; piles need the foundation corners and any C-shape
            // corners set by the wing.
            GenerateBody(position, foundationTopAxis, leftFoundationEnd);
            GenerateFoundation(position, bearingSeatAxis, leftFoundationEnd);
            GenerateCantilever(position, leftFoundationEnd);
            GenerateTransitionSlab(position, leftFoundationEnd);
            GenerateWing(position, bearingSeatAxis, leftFoundationEnd);

            // Piles are generated only for deep foundations, so for other types PilesPoints stays
            // empty and PileNumber stays 0 from the reset above.
            if (fundType == FoundationType.deep)
            {
                GeneratePiles(position, position.GeomData.UN_Width, leftFoundationEnd);
            }

            // BodyH and SupportTotalH come from the heights just computed by GenerateBody and
            // GenerateFoundation.
            geomData.SupportTotalH = bodyTotalH + fundTotalH;
            geomData.BodyH = bodyTotalH;
        }

        /// <summary>
        /// Builds the six-point foundation outline: the two sloping top ends, the two top corners
        /// at the wall faces, then the two bottom corners. The outline is stored together with
        /// labels whose Z/P letters swap by side.
        /// </summary>
        private void GenerateFoundation(SupportPosition position, CDMPunkt foundationTopAxis, bool left)
        {
            var frameData = position.GeomData.FrameData;
            var geomData = position.GeomData;
            double foundationTopSlope = SettingsService.Instance.Settings.FoundationTopSlope;
            double distEnd, distMid;

            if (left)
            {
                distEnd = frameData.FundDistAxisBackfill;
                distMid = frameData.FundDistAxisObst;
            }
            else
            {
                distEnd = frameData.FundDistAxisObst;
                distMid = frameData.FundDistAxisBackfill;
            }

            // Same sloping-top lengths as in the depth loop, now measured from the final top
            // point.
            double l = distEnd - frameData.WallThicknessBottom / 2;
            double r = distMid - frameData.WallThicknessBottom / 2;

            CDMPunkt foundationTopL = foundationTopAxis.PolarL(frameData.WallThicknessBottom / 2);
            CDMPunkt foundationTopR = foundationTopAxis.PolarP(frameData.WallThicknessBottom / 2);

            CDMPunkt fundTopEndL = foundationTopL.PolarL(l).PolarG(l * foundationTopSlope);
            CDMPunkt fundTopEndR = foundationTopR.PolarP(r).PolarG(r * foundationTopSlope);

            // The bottom axis point lies FundThickness through PolarG below the top axis. The
            // bottom corners use the full distances rather than the distances minus half the wall,
            // so a top end and the bottom corner below it share the same horizontal offset from
            // the axis. For example, 0.4 + 1.6 = 2.0.
            CDMPunkt bearingSeatL = foundationTopAxis.PolarG(frameData.FundThickness);
            CDMPunkt fundBottomEndL = bearingSeatL.PolarL(distEnd);
            CDMPunkt fundBottomEndR = bearingSeatL.PolarP(distMid);

            // fundEnd and fundEndBottom are always the ends placed with FundDistAxisBackfill:
            // distEnd on the left and distMid on the right.
            if (left)
            {
                fundEnd = fundTopEndL;
                fundEndBottom = fundBottomEndL;
            }
            else
            {
                fundEnd = fundTopEndR;
                fundEndBottom = fundBottomEndR;
            }

            // The labels swap with the side so that ZG and ZD always mark the FundDistAxisBackfill
            // end and PG and PD the other end.
            geomData.FoundationPoints.Add(fundTopEndL);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "ZG" : "PG";

            geomData.FoundationPoints.Add(foundationTopL);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "UZ" : "UP";

            geomData.FoundationPoints.Add(foundationTopR);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "UP" : "UZ";

            geomData.FoundationPoints.Add(fundTopEndR);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "PG" : "ZG";

            geomData.FoundationPoints.Add(fundBottomEndR);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "PD" : "ZD";

            geomData.FoundationPoints.Add(fundBottomEndL);
            geomData.FoundationPoints.listaPkt.Last().ID = left ? "ZD" : "PD";

            this.fundLeftBottom = fundBottomEndL;
            this.fundRightBottom = fundBottomEndR;

            // GiveVericalValue takes an absolute value, so the order of its two arguments does not
            // matter.
            fundTotalH = GiveVericalValue(foundationTopL, fundBottomEndL);

            geomData.FoundationBottomLvlAxis = bearingSeatL;
        }

        /// <summary>
        /// Builds the four-point wall outline: two feet at the foundation top, then the top corner
        /// on the fundEnd side, then the top corner on the other side. It also sets the points that
        /// the cantilever and wing steps read.
        /// </summary>
        private void GenerateBody(SupportPosition position, CDMPunkt bearingSeatAxis, bool left)
        {
            var frameData = position.GeomData.FrameData;
            var geomData = position.GeomData;

            CDMPunkt bodyTopAxis = bearingSeatAxis;
            // The foot axis is offset from the top by BodyHFromTerrain + FundD, the same two
            // amounts GenerateSection used to place the body top and the foundation top about
            // TertainM.
            CDMPunkt bodyBottomAxis = bearingSeatAxis.PolarG(geomData.BodyHFromTerrain + geomData.FundD);

            CDMPunkt wallAxis2 = null;
            CDMPunkt wallL = null;
            CDMPunkt wallTopL = null;
            CDMPunkt wallP = null;

            // On the left, wallL is offset with PolarL, the same side as the left fundEnd; on the
            // right, both use PolarP. wallL is therefore always the foot on the fundEnd side.
            // wallTopL keeps wallL's X and takes the top level, and wallP lies WallThicknessUpper
            // from it toward the other foot.
            if (left)
            {
                wallAxis2 = bodyBottomAxis.PolarP(frameData.WallThicknessBottom / 2);
                wallL = bodyBottomAxis.PolarL(frameData.WallThicknessBottom / 2);
                wallTopL = new CDMPunkt(wallL.X, bodyTopAxis.Y);
                wallP = wallTopL.PolarP(frameData.WallThicknessUpper);

            }
            else
            {
                wallAxis2 = bodyBottomAxis.PolarL(frameData.WallThicknessBottom / 2);
                wallL = bodyBottomAxis.PolarP(frameData.WallThicknessBottom / 2);
                wallTopL = new CDMPunkt(wallL.X, bodyTopAxis.Y);
                wallP = wallTopL.PolarL(frameData.WallThicknessUpper);

            }

            cantStem = wallTopL;


            // direction is -1 on the left and +1 on the right, so the grade term is subtracted on
            // one side and added on the other. For example, corner thickness 0.6, GradeSlope 0.02
            // and upper thickness 0.5 give 0.59 on the left and 0.61 on the right.
            double direction = left ? -1 : 1;
            // The reference point takes the X midway between the two feet and its Y from
            // CDM.Symetria of the two top corners. wallTopBack is then offset from it by half the
            // bottom thickness toward the fundEnd side.
            double x = (wallAxis2.X + wallL.X) / 2;
            CDMPunkt middle = LC_CDM.CDM.Symetria(wallTopL, wallP);
            middle = new CDMPunkt(x, middle.Y);
            if (left)
            {
                wallTopBack = middle.PolarD(frameData.FrameSlabCornerThickness + geomData.GradeSlope * frameData.WallThicknessUpper * direction).PolarL(frameData.WallThicknessBottom / 2);
            }
            else
            {
                wallTopBack = middle.PolarD(frameData.FrameSlabCornerThickness + geomData.GradeSlope * frameData.WallThicknessUpper * direction).PolarP(frameData.WallThicknessBottom / 2);
            }


            // The labels are the same on both sides, while the geometry is mirrored.
            geomData.BodyPoints.Add(wallAxis2);
            geomData.BodyPoints.listaPkt.Last().ID = "UP";
            geomData.BodyPoints.Add(wallL);
            geomData.BodyPoints.listaPkt.Last().ID = "UZ";
            geomData.BodyPoints.Add(wallTopL);
            geomData.BodyPoints.listaPkt.Last().ID = "NZ";
            geomData.BodyPoints.Add(wallP);
            geomData.BodyPoints.listaPkt.Last().ID = "NP";

            bodyTotalH = GiveVericalValue(wallAxis2, wallTopL);

            // Kept for later steps: bodyBottom is the fundEnd-side foot, and bodyBottomObstacle
            // and bodyTopObstacle define the opposite face.
            bodyBottom = wallL;
            bodyBottomObstacle = wallAxis2;
            bodyTopObstacle = wallP;

        }

        /// <summary>
        /// Builds the cantilever on the fundEnd side from cantStem. It goes b out and b through
        /// PolarD to cantBottom, another b through PolarD to cantBackTop, then b back toward the
        /// wall and b × ApproachSlabSlope through PolarD to cantTop. For example, b = 0.3 and slope
        /// 0.02 give 0.006 for the last step.
        /// </summary>
        private void GenerateCantilever(SupportPosition position, bool left)
        {


            double b = SettingsService.Instance.Settings.ApproachSlabCantWidth;
            double slope = SettingsService.Instance.Settings.ApproachSlabSlope;

            CDMPunkt cantDownEnd = left ? cantStem.PolarL(b).PolarD(b) : cantStem.PolarP(b).PolarD(b);
            cantBottom = cantDownEnd;
            CDMPunkt cantUpperEnd = cantDownEnd.PolarD(b);
            cantBackTop = cantUpperEnd;

            CDMPunkt cantTopEnd = left ? cantUpperEnd.PolarP(b).PolarD(b * slope) : cantUpperEnd.PolarL(b).PolarD(b * slope);
            cantTop = cantTopEnd;



            var geomData = position.GeomData;

            // Only cantBackTop gets a label (WZ); the other three points keep whatever ID Add
            // gives them.
            geomData.ApproachSlabCantileverPoints.Add(this.cantStem);
            geomData.ApproachSlabCantileverPoints.Add(cantBottom);
            geomData.ApproachSlabCantileverPoints.Add(cantBackTop);
            geomData.ApproachSlabCantileverPoints.listaPkt.Last().ID = "WZ";
            geomData.ApproachSlabCantileverPoints.Add(cantTop);

        }

        /// <summary>
        /// Builds the four-point approach slab starting at cantTop and running away from the wall
        /// on the fundEnd side. The slab length is 0.6 × (GradePoint.Y - TertainM.Y), never less
        /// than 4.00 and rounded up to 0.1. For example, a height of 9 gives 5.4 and a thickness of
        /// 0.35, and a height of 5 gives 3.0, raised to 4.0, with a thickness of 0.30.
        /// </summary>
        private void GenerateTransitionSlab(SupportPosition position, bool left)
        {
            var geomData = position.GeomData;

            double slope = SettingsService.Instance.Settings.ApproachSlabSlope;
            double L = geomData.GradePoint.Y - geomData.TertainM.Y;
            double b = Math.Max(0.6 * L, 4.00);
            b = RoundUpToTenth(b);
            double thickness = GetTransitionSlabThickness(b);


            CDMPunkt last = cantTop;

            // The far end drops b × slope through PolarG. The underside points are each offset by
            // the thickness through PolarD from the top points.
            CDMPunkt lastP = left ? last.PolarL(b).PolarG(b * slope) : last.PolarP(b).PolarG(b * slope);
            CDMPunkt lastD = last.PolarD(thickness);
            CDMPunkt lastPD = lastP.PolarD(thickness);

            geomData.ApproachSlabPoints.Add(last);
            geomData.ApproachSlabPoints.Add(lastP);
            geomData.ApproachSlabPoints.listaPkt.Last().ID = "PD";
            geomData.ApproachSlabPoints.Add(lastPD);
            geomData.ApproachSlabPoints.listaPkt.Last().ID = "PG";
            geomData.ApproachSlabPoints.Add(lastD);
            geomData.ApproachSlabPoints.listaPkt.Last().ID = "PP";
        }

        /// <summary>
        /// Steps of the thickness table, each upper bound inclusive: up to 5.0 gives 0.30, up to
        /// 7.0 gives 0.35, up to 9.0 gives 0.40, and anything longer gives 0.45. For example, 5.0
        /// gives 0.30 but 5.01 gives 0.35.
        /// </summary>
        public static double GetTransitionSlabThickness(double length)
        {
            if (length <= 5.0)
                return 0.30;
            else if (length <= 7.0)
                return 0.35;
            else if (length <= 9.0)
                return 0.40;
            else
                return 0.45;
        }

        /// <summary>
        /// Shapes the wing wall from where the embankment slope line, shifted by one unit, cuts the
        /// body, foundation and cantilever outline. The wing length sets the branch, and each
        /// branch writes one WingPoints polygon, sets WingWallType and returns. Branches that show
        /// an error, and cases where no test matches, leave WingPoints empty and WingWallType as it
        /// was. AbutmentSlopePoints is filled in every case.
        /// </summary>
        private void GenerateWing(SupportPosition position, CDMPunkt foundationTopAxis, bool left)
        {
            var geomData = position.GeomData;
            double slope = geomData.GradeSlope;

            double minWingLength = 5.0;
            double slabDepth = 1;
            double offsetTop = 1.0;
            // lastTop is where the line through the opposite wall face meets the line through
            // TertainM and its PolarL(1) offset; the slope starts a SlopeBerm further toward the
            // fundEnd side.
            CDMPunkt lastTop = CDM.PunktPrzecieciaDwochProstych(bodyTopObstacle, bodyBottomObstacle, geomData.TertainM, geomData.TertainM.PolarL(1), 3);

            double berm = SettingsService.Instance.Settings.SlopeBerm;

            CDMPunkt xmin = left ? lastTop.PolarL(berm) : lastTop.PolarP(berm);
            double wallBottomSlopePercent = SettingsService.Instance.Settings.WingBottomSlope;
            // The slope uses the reciprocal of WingBottomSlope. For example, a setting of 2 gives
            // 0.5, so topPoint lies 10 along and 5 through PolarD from xmin.
            double wallBottomSlope = 1 / wallBottomSlopePercent;

            CDMPunkt topPoint = left ? xmin.PolarL(10).PolarD(10 * wallBottomSlope) : xmin.PolarP(10).PolarD(10 * wallBottomSlope);

            double sign = -1;

            // P1–P2 is the slope line xmin–topPoint moved one unit along its normal; OffsetSegment
            // throws if the two points coincide.
            OffsetSegment(xmin, topPoint, sign, out var P1, out var P2);

            CDMPunkt topEnd = left ? wallTopBack.PolarL(10).PolarG(10 * slope) : wallTopBack.PolarP(10).PolarD(10 * slope);
            // PI is where the grade line from wallTopBack meets the unshifted slope line. Its
            // horizontal distance from wallTopBack, rounded up to 0.1 and increased by slabDepth,
            // gives the wing length. For example, 3.42 becomes 3.5 and then 4.5.
            CDMPunkt PI = CDM.PunktPrzecieciaDwochProstych(wallTopBack, topEnd, xmin, topPoint);

            var dist = GiveDistanceXFromPoints(wallTopBack, PI);
            var roundedDist = RoundUpToTenth(dist);
            double wingWallLength = roundedDist + slabDepth;
            geomData.WingWallLength = wingWallLength;
            CDMPunkt wingWallTopEnd = left ? wallTopBack.PolarL(wingWallLength).PolarG(wingWallLength * slope) : wallTopBack.PolarP(wingWallLength).PolarD(wingWallLength * slope);
            // The wing's top edge ends at wingWallTopEnd. Its end face drops offsetTop through
            // PolarG, and point3 is where the line from there through its PolarL(1) offset meets
            // the shifted slope line.
            CDMPunkt startTopWingPoint = wingWallTopEnd.PolarG(offsetTop);

            CDMPunkt R1 = startTopWingPoint.PolarL(1);
            CDMPunkt point3 = CDM.PunktPrzecieciaDwochProstych(
                startTopWingPoint, R1, P1, P2
            );

            // Each call tests one edge of the cantilever and wall outline against the shifted
            // slope line. A null result means both ends of that edge lie strictly on the same
            // side.
            CDMPunkt intersectLowerShelfTopTemp = SegmentIntersectsLine(wallTopBack, cantTop, P1, P2);
            CDMPunkt intersectLowerShelfBackTemp = SegmentIntersectsLine(cantTop, cantBackTop, P1, P2);
            CDMPunkt intersectLowerShelfBottomTemp = SegmentIntersectsLine(cantBackTop, cantBottom, P1, P2);
            CDMPunkt intersectLowerShelfStemTemp = SegmentIntersectsLine(cantBottom, cantStem, P1, P2);

            CDMPunkt intersectWallAxis = SegmentIntersectsLine(cantStem, bodyBottom, P1, P2);
            CDMPunkt intersectLowerWall45Temp = SegmentIntersectsLine(bodyBottom, fundEnd, P1, P2);

            double dy = SettingsService.Instance.Settings.WallFromFundEnd;
            double foundationTopSlope = SettingsService.Instance.Settings.FoundationTopSlope;

            // wallpoint lies WallFromFundEnd horizontally from fundEnd toward the wall and climbs
            // with the foundation's top slope. For example, 0.5 × 0.05 = 0.025.
            double walldy = dy * foundationTopSlope;
            CDMPunkt wallpoint = left ? new CDMPunkt(fundEnd.X + dy, fundEnd.Y + walldy) : new CDMPunkt(fundEnd.X - dy, fundEnd.Y + walldy);

            geomData.AbutmentSlopePoints.Add(lastTop);
            geomData.AbutmentSlopePoints.Add(xmin);
            geomData.AbutmentSlopePoints.Add(PI);
            // True when point3 lies farther from the wall than wallpoint, measured horizontally on
            // this side.
            bool point3InXDirection = left ? point3.X < wallpoint.X : point3.X > wallpoint.X;

            

            // Short wing. The tests run in a fixed order: a crossing of any cantilever edge stops
            // with an error, then a crossing of the wall face gives a Cantilever wing, then a
            // crossing of the lower face gives a Mixed or Wall wing.
            if (wingWallLength <= minWingLength)
            {
                //jeżeli skrzydło trafiło w ściane zaplecza
                if (intersectLowerShelfTopTemp != null)
                {
                    MessageBox.Show("Skrzydło trafia w sciankę zapleczną", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //jeżeli skrzydło trafi w tylną powierzchnię spornika
                if (intersectLowerShelfBackTemp != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                //jeżeli skrzydło trafi w dolną powierzchnię spornika
                if (intersectLowerShelfBottomTemp != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (intersectLowerShelfStemTemp != null)
                {
                    MessageBox.Show("Skrzydło trafia w spornik pod płytę przejściową", "Funkcja rysująca", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //jeżeli skrzydło w całości jest ścianka spornika podkladowego
                if (intersectWallAxis != null)
                {
                    geomData.WingWallType = WingWallType.Cantilever;
                    geomData.WingPoints.Add(wallTopBack);
                    geomData.WingPoints.listaPkt.Last().ID = "SZ";
                    geomData.WingPoints.Add(wingWallTopEnd);
                    geomData.WingPoints.listaPkt.Last().ID = "SG";
                    geomData.WingPoints.Add(startTopWingPoint);
                    geomData.WingPoints.Add(point3);
                    geomData.WingPoints.Add(intersectWallAxis);
                    geomData.WingPoints.listaPkt.Last().ID = "SW";
                    geomData.WingPoints.Add(cantStem);
                    geomData.WingPoints.Add(cantBottom);
                    geomData.WingPoints.Add(cantBackTop);
                    geomData.WingPoints.listaPkt.Last().ID = "WZ";
                    geomData.WingPoints.Add(cantTop);
                    return;
                }

                // Lower-face cases. The polygon's bottom edge follows the shifted slope line down
                // to point4, then runs to the outline along the wall or foundation and closes back
                // around the cantilever.
                if (intersectLowerWall45Temp != null)
                {
                    CDMPunkt point2normalP;
                    CDMPunkt point2normalL;
                    if (point3InXDirection)
                    {
                        geomData.WingWallType = WingWallType.Mixed;
                        // The drop line passes 0.5 from point3 toward the wall; its second point,
                        // 0.5 through PolarD, only sets its direction. Where this line cuts the
                        // segment bodyBottom–wallpoint, the wing's foot lies there; otherwise the
                        // foot moves to wallpoint.
                        point2normalP = left ? point3.PolarP(0.5) : point3.PolarL(0.5);
                        point2normalL = point2normalP.PolarD(0.5);
                        CDMPunkt intersectLowerWall45 = SegmentIntersectsLine(bodyBottom, wallpoint, point2normalP, point2normalL);
                        if (intersectLowerWall45 != null)
                        {
                            CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, intersectLowerWall45, intersectLowerWall45.PolarD(0.5));//x
                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(startTopWingPoint);
                            geomData.WingPoints.Add(point3);
                            geomData.WingPoints.Add(point4);
                            geomData.WingPoints.listaPkt.Last().ID = "SW";
                            geomData.WingPoints.Add(intersectLowerWall45);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;
                        }
                        else
                        {
                            CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, wallpoint, wallpoint.PolarD(0.5));//x
                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(startTopWingPoint);
                            geomData.WingPoints.Add(point3);
                            geomData.WingPoints.Add(point4);
                            geomData.WingPoints.listaPkt.Last().ID = "SW";
                            geomData.WingPoints.Add(wallpoint);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.listaPkt.Last().ID = "UZ";
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;
                        }

                    }
                    else
                    {
                        // The threshold 3 is compared with the horizontal distance between the
                        // wing end and the wall foot. Below it, the wing has no sloping bottom:
                        // its end runs from wingWallTopEnd, along the PolarD direction, to the
                        // line bodyBottom–fundEnd.
                        if (Math.Abs(wingWallTopEnd.X - bodyBottom.X) < 3)
                        {
                            geomData.WingWallType = WingWallType.Wall;
                            CDMPunkt point4w = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, wingWallTopEnd, wingWallTopEnd.PolarD(0.5));//x
                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(point4w);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.listaPkt.Last().ID = "UZ";
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;
                        }
                        else
                        {
                            geomData.WingWallType = WingWallType.Mixed;
                            // Same drop halfway between the wing end and the wall foot as for the
                            // long wing. For example, ends 6 apart put the drop 3 from bodyBottom.
                            double xaxisdist2 = Math.Abs(wingWallTopEnd.X - bodyBottom.X) / 2;
                            CDMPunkt pointXBodydown = left ? bodyBottom.PolarL(xaxisdist2) : bodyBottom.PolarP(xaxisdist2);
                            CDMPunkt pointXBodyup = pointXBodydown.PolarD(0.5);

                            CDMPunkt lowerWallPoint = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, pointXBodydown, pointXBodyup);
                            CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, pointXBodydown, pointXBodyup);

                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(startTopWingPoint);
                            geomData.WingPoints.Add(point3);
                            geomData.WingPoints.Add(point4);
                            geomData.WingPoints.listaPkt.Last().ID = "SW";
                            geomData.WingPoints.Add(lowerWallPoint);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.listaPkt.Last().ID = "ZG";
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;

                        }

                    }
                }

            }
            else if (wingWallLength > minWingLength)
            {
                //10 nie minimalna, skrzydło nie przekroczy 45*
                if (wingWallLength - minWingLength <= GiveDistanceXFromPoints(wallTopBack, wallpoint))
                {
                    if (point3InXDirection)
                    {
                        geomData.WingWallType = WingWallType.Mixed;
                        CDMPunkt point2normalP = left ? point3.PolarP(0.5) : point3.PolarL(0.5);
                        CDMPunkt point2normalL = point2normalP.PolarD(0.5);
                        CDMPunkt intersectLowerShelf = SegmentIntersectsLine(bodyBottom, wallpoint, point2normalP, point2normalL);
                        if (intersectLowerShelf != null)
                        {
                            CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, intersectLowerShelf, intersectLowerShelf.PolarD(0.5));//x
                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(startTopWingPoint);
                            geomData.WingPoints.Add(point3);
                            geomData.WingPoints.Add(point4);
                            geomData.WingPoints.listaPkt.Last().ID = "SW";
                            geomData.WingPoints.Add(intersectLowerShelf);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.listaPkt.Last().ID = "ZG";
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;
                        }
                        else
                        {
                            CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, wallpoint, wallpoint.PolarD(0.5));//x
                            geomData.WingPoints.Add(wallTopBack);
                            geomData.WingPoints.listaPkt.Last().ID = "SZ";
                            geomData.WingPoints.Add(wingWallTopEnd);
                            geomData.WingPoints.listaPkt.Last().ID = "SG";
                            geomData.WingPoints.Add(startTopWingPoint);
                            geomData.WingPoints.Add(point3);
                            geomData.WingPoints.Add(point4);
                            geomData.WingPoints.listaPkt.Last().ID = "SW";
                            geomData.WingPoints.Add(wallpoint);
                            geomData.WingPoints.listaPkt.Last().ID = "SS";
                            geomData.WingPoints.Add(bodyBottom);
                            geomData.WingPoints.listaPkt.Last().ID = "UZ";
                            geomData.WingPoints.Add(cantStem);
                            geomData.WingPoints.Add(cantBottom);
                            geomData.WingPoints.Add(cantBackTop);
                            geomData.WingPoints.listaPkt.Last().ID = "WZ";
                            geomData.WingPoints.Add(cantTop);
                            return;
                        }
                    }
                    else
                    {
                        geomData.WingWallType = WingWallType.Mixed;
                        // As for a short wing, the lower edge drops vertically halfway between the
                        // wing end and the wall foot.
                        double xaxisdist2 = Math.Abs(wingWallTopEnd.X - bodyBottom.X) / 2;
                        CDMPunkt pointXBodydown = left ? bodyBottom.PolarL(xaxisdist2) : bodyBottom.PolarP(xaxisdist2);
                        CDMPunkt pointXBodyup = pointXBodydown.PolarD(0.5);

                        CDMPunkt lowerWallPoint = CDM.PunktPrzecieciaDwochProstych(bodyBottom, fundEnd, pointXBodydown, pointXBodyup);
                        CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, pointXBodydown, pointXBodyup);

                        geomData.WingPoints.Add(wallTopBack);
                        geomData.WingPoints.listaPkt.Last().ID = "SZ";
                        geomData.WingPoints.Add(wingWallTopEnd);
                        geomData.WingPoints.listaPkt.Last().ID = "SG";
                        geomData.WingPoints.Add(startTopWingPoint);
                        geomData.WingPoints.Add(point3);
                        geomData.WingPoints.Add(point4);
                        geomData.WingPoints.listaPkt.Last().ID = "SW";
                        geomData.WingPoints.Add(lowerWallPoint);
                        geomData.WingPoints.listaPkt.Last().ID = "SS";
                        geomData.WingPoints.Add(bodyBottom);
                        geomData.WingPoints.listaPkt.Last().ID = "ZG";
                        geomData.WingPoints.Add(cantStem);
                        geomData.WingPoints.Add(cantBottom);
                        geomData.WingPoints.Add(cantBackTop);
                        geomData.WingPoints.listaPkt.Last().ID = "WZ";
                        geomData.WingPoints.Add(cantTop);
                        return;
                    }
                }
                else if (wingWallLength - minWingLength > GiveDistanceXFromPoints(wallTopBack, wallpoint))
                {

                    geomData.WingWallType = WingWallType.Mixed;
                    // Wing too long for the foundation. The lower wall starts minWingLength back
                    // from the wing end toward the wall, and a C-shaped foundation is added out to
                    // pointFundTop3, which lies WallFromFundEnd beyond where that start meets the
                    // foundation top's direction.
                    CDMPunkt startWallPoint = left ? wingWallTopEnd.PolarP(minWingLength) : wingWallTopEnd.PolarL(minWingLength);
                    CDMPunkt pointFundTop2 = CDM.PunktPrzecieciaDwochProstych(fundEnd, left ? fundEnd.PolarL(0.5) : fundEnd.PolarP(0.5), startWallPoint, startWallPoint.PolarD(0.5));
                    CDMPunkt pointFundTop3 = left ? pointFundTop2.PolarL(dy) : pointFundTop2.PolarP(dy);
                    // pointFundTop3 is held at least dy beyond fundEnd on the outer side. For
                    // example, on the left with fundEnd.X = 10, dy = 0.5 and X = 9.8, the test
                    // 10.3 > 10 resets X to 9.5.
                    if (left)
                    {
                        if (pointFundTop3.X + dy > fundEnd.X)
                        {
                            pointFundTop3.X = fundEnd.X - dy;
                        }
                    }
                    else
                    {
                        if (pointFundTop3.X - dy < fundEnd.X)
                        {
                            pointFundTop3.X = fundEnd.X + dy;
                        }
                    }

                    // When both segments are crossed, the crossing of fundEnd–wallpoint is used,
                    // because it is assigned last.
                    CDMPunkt intersectLowerWall = SegmentIntersectsLine(fundEnd, wallpoint, startWallPoint, startWallPoint.PolarD(0.5));
                    CDMPunkt intersectLowerShelf = SegmentIntersectsLine(fundEnd, pointFundTop3, startWallPoint, startWallPoint.PolarD(0.5));
                    CDMPunkt intersectLowerShelf2 = null;
                    if (intersectLowerShelf != null)
                    {
                        intersectLowerShelf2 = intersectLowerShelf;
                    }
                    if (intersectLowerWall != null)
                    {
                        intersectLowerShelf2 = intersectLowerWall;
                    }
                    CDMPunkt point4 = CDM.PunktPrzecieciaDwochProstych(P1, P2, startWallPoint, startWallPoint.PolarD(0.5));//x
                    geomData.WingPoints.Add(wallTopBack);
                    geomData.WingPoints.listaPkt.Last().ID = "SZ";
                    geomData.WingPoints.Add(wingWallTopEnd);
                    geomData.WingPoints.listaPkt.Last().ID = "SG";
                    geomData.WingPoints.Add(startTopWingPoint);
                    geomData.WingPoints.Add(point3);
                    geomData.WingPoints.Add(point4);
                    geomData.WingPoints.listaPkt.Last().ID = "SW";
                    geomData.WingPoints.Add(intersectLowerShelf2);
                    geomData.WingPoints.listaPkt.Last().ID = "SS";
                    if (intersectLowerWall == null)
                    {
                        geomData.WingPoints.Add(fundEnd);
                    }
                    geomData.WingPoints.listaPkt.Last().ID = "ZG";
                    geomData.WingPoints.Add(bodyBottom);
                    geomData.WingPoints.listaPkt.Last().ID = "UZ";
                    geomData.WingPoints.Add(cantStem);
                    geomData.WingPoints.Add(cantBottom);
                    geomData.WingPoints.Add(cantBackTop);
                    geomData.WingPoints.listaPkt.Last().ID = "WZ";
                    geomData.WingPoints.Add(cantTop);

                    // A rectangle at fundEnd's top and bottom levels, reaching out to
                    // pointFundTop3.X. Its top edge is level, unlike the main foundation's sloped
                    // top.
                    geomData.CShapeFoundationPoints.Add(new CDMPunkt(pointFundTop3.X, fundEnd.Y));
                    geomData.CShapeFoundationPoints.listaPkt.Last().ID = "CG";
                    geomData.CShapeFoundationPoints.Add(fundEnd);
                    geomData.CShapeFoundationPoints.listaPkt.Last().ID = "ZG";
                    geomData.CShapeFoundationPoints.Add(fundEndBottom);
                    geomData.CShapeFoundationPoints.listaPkt.Last().ID = "ZD";
                    geomData.CShapeFoundationPoints.Add(new CDMPunkt(pointFundTop3.X, fundEndBottom.Y));
                    geomData.CShapeFoundationPoints.listaPkt.Last().ID = "CD";

                    // The corners are stored by side so that GeneratePiles can measure from the
                    // outermost main pile to the C-foundation's outer corner.
                    if (left)
                    {
                        cShapeFundRightBottom = fundEndBottom;
                        cShapeFundLeftBottom = new CDMPunkt(pointFundTop3.X, fundEndBottom.Y);
                    }
                    else
                    {
                        cShapeFundLeftBottom = fundEndBottom;
                        cShapeFundRightBottom = new CDMPunkt(pointFundTop3.X, fundEndBottom.Y);
                    }


                }
            }
        }

        /// <summary>
        /// Places pile outlines under the main foundation, symmetric about the midpoint of its
        /// bottom corners. It then adds extra piles under any C-shaped foundation, stepping outward
        /// from the outermost main pile by PileSpacing.
        /// </summary>
        private void GeneratePiles(SupportPosition position, double UNWidth, bool left)
        {
            double pileLength = Options.pilesDrawingLength;
            double pileSpacing = SettingsService.Instance.Settings.PileSpacing;
            double pileFactor = SettingsService.Instance.Settings.PileFI;

            CDMKolekcjaPunktow foundationPilesStartingpoints = new CDMKolekcjaPunktow();

            if (fundLeftBottom != null && fundRightBottom != null)
            {
                var distance = GiveDistanceXFromPoints(fundLeftBottom, fundRightBottom);

                // PileNumber takes the helper's TotalPilesNumber, which may differ from the number
                // of cross-section points drawn below.
                var numberOfPiles = Helpers.GiveMainFoundationPilesNumber(UNWidth, distance);
                position.GeomData.PileNumber += numberOfPiles.TotalPilesNumber;
                var numberOfPilesInCrossSection = numberOfPiles.CrossSectionPileNumber;
                CDMPunkt middleFoundation = CDM.Symetria(fundLeftBottom, fundRightBottom);

                // Odd counts put one pile at the middle and pairs at whole spacings; even counts
                // put pairs at half spacings. For example, 3 piles with spacing 2 sit at 0 and ±2,
                // and 4 piles sit at ±1 and ±3. A count of 0 adds none.
                if (numberOfPilesInCrossSection % 2 == 1)
                {
                    foundationPilesStartingpoints.Add(middleFoundation);
                    int lewo = numberOfPilesInCrossSection / 2;
                    for (int i = 1; i <= lewo; i++)
                    {
                        foundationPilesStartingpoints.Add(middleFoundation.PolarL(i * pileSpacing));
                        foundationPilesStartingpoints.Add(middleFoundation.PolarP(i * pileSpacing));
                    }
                }
                else
                {
                    int prawo = numberOfPilesInCrossSection / 2;
                    for (int i = 0; i < prawo; i++)
                    {
                        double distFromMiddle = pileSpacing / 2 + i * pileSpacing;
                        foundationPilesStartingpoints.Add(middleFoundation.PolarL(distFromMiddle));
                        foundationPilesStartingpoints.Add(middleFoundation.PolarP(distFromMiddle));
                    }
                }

                foreach (var item in foundationPilesStartingpoints.listaPkt)
                {
                    position.GeomData.PilesPoints.Add(Helpers.GivePilePoints(item, pileLength));
                }

            }

            if (cShapeFundLeftBottom != null && cShapeFundRightBottom != null && fundLeftBottom != null && fundRightBottom != null)
            {
                // The outermost main pile on the C-foundation's side is the one with the smallest
                // X on the left and the largest X on the right.
                var minPoint = foundationPilesStartingpoints.listaPkt.MinBy(p => p.X);
                var maxPoint = foundationPilesStartingpoints.listaPkt.MaxBy(p => p.X);
                var numberOfPiles = Helpers.GiveCFoundationExtraPilesNumber(left ? GiveDistanceXFromPoints(minPoint, cShapeFundLeftBottom) : GiveDistanceXFromPoints(maxPoint, cShapeFundRightBottom));
                // The helper's total is doubled here, while only the long-section points are drawn
                // below.
                position.GeomData.PileNumber += numberOfPiles.TotalPilesNumber * 2;

                var numberOfPilesInLongSection = numberOfPiles.LongSectionPileNumber;
                if (numberOfPilesInLongSection > 0)
                {
                    for (int i = 0; i < numberOfPilesInLongSection; i++)
                    {
                        var checkpoint = left ? minPoint.PolarL(pileSpacing * (i + 1)) : maxPoint.PolarP(pileSpacing * (i + 1));
                        position.GeomData.PilesPoints.Add(Helpers.GivePilePoints(checkpoint, pileLength));
                    }
                }
            }
        }

        /// <summary>
        /// Interpolates the terrain level at x on the line through p1 and p2, for example p1 (0,
        /// 10), p2 (10, 12) and x = 5 give u = 0.5 and 11.
        /// </summary>
        private double GetTerrainY(double x, CDMPunkt p1, CDMPunkt p2)
        {
            // Linear interpolation and extrapolation along p1-p2. A support axis on a terrain vertex
            // gives two points with one X: the terrain there is p1's level (dividing by zero would
            // give NaN and keep the soil-cover loop deepening for ever).
            if (p2.X == p1.X) return p1.Y;
            double u = (x - p1.X) / (p2.X - p1.X);
            return p1.Y + u * (p2.Y - p1.Y);
        }

        private double GiveVericalValue(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.Y - p1.Y);
        }

        /// <summary>
        /// Rounds toward positive infinity at one decimal. For example, 4.83 gives 4.9 and -1.25
        /// gives -1.2.
        /// </summary>
        private double RoundUpToTenth(double value)
        {
            return Math.Ceiling(value * 10) / 10;
        }

        /// <summary>
        /// Shifts both points by offset along the unit normal (-dy, dx), flipped when needed so its
        /// Y part is not negative. For example, P1 (0, 0), P2 (10, 2) and offset -1 move both
        /// points about 0.196 in X and -0.981 in Y. For a vertical segment ny is 0, so the sign of
        /// the shift depends on the point order.
        /// </summary>
        private void OffsetSegment(CDMPunkt P1, CDMPunkt P2, double offset, out CDMPunkt P1_Offset, out CDMPunkt P2_Offset)
        {
            double dx = P2.X - P1.X;
            double dy = P2.Y - P1.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);

            if (length == 0)
                throw new Exception("Odcinek ma długość 0");

            double nx = -dy / length;
            double ny = dx / length;

            if (ny < 0)
            {
                nx = -nx;
                ny = -ny;
            }

            // offset
            double ox = nx * offset;
            double oy = ny * offset;

            // nowe punkty
            P1_Offset = new CDMPunkt(P1.X + ox, P1.Y + oy);
            P2_Offset = new CDMPunkt(P2.X + ox, P2.Y + oy);
        }

        /// <summary>
        /// Returns the crossing point if the segment s1–s2 meets the infinite line l1–l2, and null
        /// otherwise. The sides are signed cross products, so an endpoint lying on the line gives 0
        /// and counts as a crossing. For example, the line from (0, 0) to (1, 0) gives -1 for s (0,
        /// 1) and +1 for s (0, -1).
        /// </summary>
        public CDMPunkt SegmentIntersectsLine(CDMPunkt s1, CDMPunkt s2, CDMPunkt l1, CDMPunkt l2)
        {
            double dx_l = l2.X - l1.X;
            double dy_l = l2.Y - l1.Y;

            double side1 = (s1.X - l1.X) * dy_l - (s1.Y - l1.Y) * dx_l;
            double side2 = (s2.X - l1.X) * dy_l - (s2.Y - l1.Y) * dx_l;

            // Jeżeli mnożenie wektorów wskazuje na ten sam znak, oznacza to, że punkty leżą po tej samej stronie prostej.
            // Zatem odcinek nie przecina prostej.
            if (side1 * side2 > 0)
            {
                return null;
            }
            else
            {
                // Odcinek przecina prostą
                return CDM.PunktPrzecieciaDwochProstych(l1, l2, s1, s2);
            }
        }

        /// <summary>
        /// Horizontal distance only; any difference in Y is ignored.
        /// </summary>
        private double GiveDistanceXFromPoints(CDMPunkt p1, CDMPunkt p2)
        {
            return Math.Abs(p2.X - p1.X);
        }

    }
}
