/*
 * Adds the dimensions and level marks of the road section. The carriageway and shoulder routines
 * are called by the drawing code right after it fixes corner points, and they act only in defining
 * mode. Each dimension chains from the end of the previous one along the sloped surface. In
 * BC_przeszkoda mode each canvas dimension is mirrored into CADdoc on a numbered row.
 * SetDims12LevelsInOptions stores the two lower dimension rows in shared Core.Drawing.Options
 * fields, so it has to run before the dimensions that use them. AddResultsDimensions draws the
 * generator-mode width results and border lines.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using BridgeVarGen.Core;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public partial class ObstacleRoad
    {
        /// <summary>A dimension of a-b in the BC drawing (CADdoc) on the given row, in the road drawing's dimension style.</summary>
        private void AddDimension_DWG(CDMPunkt a, CDMPunkt b, int level) =>
            CADdoc.AddDimension_fromCDM(true, a, b, BridgeVarGen.Core.Drawing.Options.BCdim_upper_row0_point, level, 90.0, 0.0, eWidth.G025, "DRPrzTyp-W");

        /// <summary>
        /// Returns the horizontal gap from a carriageway's top corner to its gauge outline;
        /// AddGauge uses it, and the sidewalks use it as their start distance. Left carriageway:
        /// Sk1L − OZL on the left; on the right, Sk2L − OZP for a single carriageway or Sk2L − OWL
        /// for a dual one. Right carriageway: Sk2P − OWP on the left and Sk1P − OZP on the right.
        /// For example, Sk1L 1.5 and OZL 1.0 give 0.5.
        /// </summary>
        private double GiveDistanceFromRoadEdgeToGauge(SingleRoadData data, bool leftRoad, bool leftSide)
        {
            double result = 0;
            if (leftRoad)
            {
                if (leftSide) result = data.Sk1L - data.OZL;
                else result = RoadsData.RoadTypeee == RoadType.singleCarriageway ? data.Sk2L - data.OZP : data.Sk2L - data.OWL;
            }
            else
            {
                if (leftSide) result = data.Sk2P - data.OWP;
                else result = data.Sk1P - data.OZP;
            }
            return result;
        }

        /// <summary>
        /// Returns the road top corner with the largest Y, below which the dimension rows hang. On
        /// a dual road both carriageways are compared, or only the left one if the right corners
        /// are missing. Without a road, or without the left corners, it returns (0,0).
        /// </summary>
        private CDMPunkt GiveTheLowestRoadPointForDims()
        {
            if (!RoadsData.RoadIsConsidered) return new CDMPunkt(0, 0);

            if (road_L_LeftCorner != null && road_L_RightCorner != null)
            {
                if (RoadsData.RoadTypeee == RoadType.singleCarriageway)
                {
                    return road_L_LeftCorner.Y > road_L_RightCorner.Y ? road_L_LeftCorner : road_L_RightCorner;
                }
                else
                {
                    if (road_R_LeftCorner != null && road_R_RightCorner != null)
                    {
                        var leftTemp = road_L_LeftCorner.Y > road_L_RightCorner.Y ? road_L_LeftCorner : road_L_RightCorner;
                        var rightTemp = road_R_LeftCorner.Y > road_R_RightCorner.Y ? road_R_LeftCorner : road_R_RightCorner;
                        return leftTemp.Y > rightTemp.Y ? leftTemp : rightTemp;
                    }
                    else
                    {
                        return road_L_LeftCorner.Y > road_L_RightCorner.Y ? road_L_LeftCorner : road_L_RightCorner; ;
                    }
                }
            }

            return new CDMPunkt(0, 0);
        }

        /// <summary>
        /// The two lower row points live in shared Core.Drawing.Options fields, so each call
        /// overwrites them for every later dimension. Each carriageway drawing calls this after
        /// storing its corners.
        /// </summary>
        private void SetDims12LevelsInOptions()
        {
            // Uzależnienie wymiarów szkicu od tego co jest narysowane (uzyskanie najniższego punktu).
            CDMPunkt lowestPoint = GiveTheLowestRoadPointForDims();

            // The rows lie dimsLower1 and dimsLower2 below the lowest corner.
            Core.Drawing.Options.dimsLower1point = lowestPoint.PolarD(Core.Drawing.Options.dimsLower1);
            Core.Drawing.Options.dimsLower2point = lowestPoint.PolarD(Core.Drawing.Options.dimsLower2);
        }

        /// <summary>
        /// Acts only in defining mode. Starting from the left top corner, it dimensions OZL, the
        /// lanes, OZP, JZL, Sk1L, Sk2L, HSK at the obstacle origin, the grade-line offset and, on a
        /// crowned section, the crown offset. Each point is moved along the section by
        /// Give_dy_fromInclination_forLanesDims. In BC_przeszkoda mode each dimension also goes
        /// into CADdoc on a row: lanes and the OZ bands on 1, JZL and Sk on 2, grade line on 0,
        /// crown on −1.
        /// </summary>
        private void AddDimensions_singleCarriageway(ElementyDoNarysowania elem, CDMPunkt pLu, SingleRoadData data, double scaleFactor)
        {
            if (definingObstacleDrawingMode)
            {
                // This local p1 hides the field; this.p1 below is the obstacle origin. The lanes
                // start OZL in from the left corner.
                CDMPunkt p1 = pLu.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(data.OZL * scaleFactor, true, pLu));
                CDMPunkt p2 = null;
                AddDimensions_roadLanes(elem,data, true, scaleFactor, ref p1, ref p2);
                // After the lane chain, p1 is the end of the last lane shown, or still the OZL end
                // when all lanes are zero.
                p2 = p1.PolarP(data.OZP * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(data.OZP * scaleFactor, true, p1));
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                       System.Windows.Media.Brushes.Black, "OZP", $"{data.OZP:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, shortLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 1);

                p1 = pLu;
                p2 = p1.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(data.OZL * scaleFactor, true, p1));
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "OZL", $"{data.OZL:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, shortLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 1);
                p1 = p2;
                p2 = p1.PolarP(data.JZL * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(data.JZL * scaleFactor, true, p1));
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "JZL", $"{data.JZL:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                p2 = pLu.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(data.OZL * scaleFactor, true, pLu)); 
                // Sk1L is measured leftward from the OZL end, and Sk2L rightward from the OZL +
                // JZL point.
                p1 = p2.PolarL(data.Sk1L*scaleFactor);
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                       System.Windows.Media.Brushes.Black, "Sk1L", $"{data.Sk1L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                p1 = pLu.PolarP((data.OZL + data.JZL) * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims((data.OZL + data.JZL) * scaleFactor, true, pLu));
                p2 = p1.PolarP(data.Sk2L * scaleFactor);
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                      System.Windows.Media.Brushes.Black, "Sk2L", $"{data.Sk2L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);

                if(this.p1 != null) elem.DodajWymiar(this.p1, this.p1.PolarG(data.HSK), KierOdsuniecia.Top, this.p1.PolarP(0.75), System.Windows.Media.Brushes.Black,
                        "HSK", $"{data.HSK:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);

                // The canvas NxL dimension runs to a helper point dimsUpper2 − 0.5 above the
                // corner and RoadProfileLineDx_L to its right.
                p2 = pLu.PolarG(dimsUpper2 - 0.5);
                elem.DodajWymiar(pLu, p2.PolarP(RoadsData.RoadProfileLineDx_L),
                    KierOdsuniecia.Left, pLu.PolarG(dimsUpper2),
                       System.Windows.Media.Brushes.Black, "NxL", $"{RoadsData.RoadProfileLineDx_L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
	    		if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    CDMPunkt p3 = pLu.PolarP(RoadsData.RoadProfileLineDx_L).PolarG(Give_dy_fromInclination_forLanesDims(RoadsData.RoadProfileLineDx_L* scaleFactor, true, pLu));
                    AddDimension_DWG(pLu, p3, 0);

                    // When positive, the rest of the width past the grade line gets a second row-0
                    // dimension; for example, JLtotalWidth 7.0 with offset 3.5 gives 3.5.
                    double JLWw = data.JLtotalWidth - RoadsData.RoadProfileLineDx_L;    // Pozostałość?
                    if(JLWw>0)
                    {
                        CDMPunkt p4 = p3.PolarP(JLWw * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(JLWw * scaleFactor, true, p3));
                        AddDimension_DWG(p3, p4, 0);
                    }
                }
		        if (RoadsData.RoadCSShape == RoadCrossSectionShape.crowned && crownPoint != null)
                {
                    p2 = pLu.PolarG(dimsUpper3 - 0.5);
                    elem.DodajWymiar(pLu, crownPoint,
                         KierOdsuniecia.Left, pLu.PolarG(dimsUpper3),
                         System.Windows.Media.Brushes.Black, "WJx", $"{RoadsData.RoadCrownDx:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
		    		// The crown dimension goes to CADdoc only when it differs from the grade-line
		    		// offset to two decimals, so rows 0 and −1 do not repeat the same value.
		    		if(ProgramWorkingMode == ProgramMode.BC_przeszkoda && !(System.Math.Round(RoadsData.RoadProfileLineDx_L, 2) == System.Math.Round(RoadsData.RoadCrownDx, 2)))
                    {
                        CDMPunkt p3 = pLu.PolarP(RoadsData.RoadCrownDx).PolarG(Give_dy_fromInclination_forLanesDims(RoadsData.RoadCrownDx* scaleFactor, true, pLu));
                        AddDimension_DWG(pLu, p3, -1);
                    }
                }
            }
        }
        /// <summary>
        /// Acts only in defining mode, and its vertical steps use Give_dy_fromInclination with the
        /// side's slope. Left carriageway: it chains the outer band, lanes, JZL, OWL and PDZ, then
        /// Sk1L, Sk2L and HSK. Right carriageway: OWP, lanes and the outer band, then OWP, JZP,
        /// Sk2P, Sk1P and an HSK label at the right corner. When RoadType_is_AorS() is true, the
        /// outer band is PAL or PAP instead of OZL or OZP, and several CADdoc rows move. Last comes
        /// the grade-line offset.
        /// </summary>
        private void AddDimensions_dualCarriageway(ElementyDoNarysowania elem, CDMPunkt pLu, bool left, SingleRoadData data, double scaleFactor)
        {
            if (definingObstacleDrawingMode)
            {
                CDMPunkt p1 = null;
                CDMPunkt p2 = null;
                bool leftLaneIsPAL = RoadsData.CurrentRoadData.RoadType_is_AorS();
                double incTemp = left ? RoadsData.RoadInclination_L_L : RoadsData.RoadInclination_R;
                if (left)
                {
                    p1 = pLu;
                    if(leftLaneIsPAL)
                    {
                        p2 = p1.PolarP(data.PAL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.PAL * scaleFactor));
                        elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                            System.Windows.Media.Brushes.Black, "PAL", $"{data.PAL:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                    }
                    else
                    {
                        p2 = p1.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OZL * scaleFactor));
                        elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                            System.Windows.Media.Brushes.Black, "OZL", $"{data.OZL:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 1);
                    }
                    p1 = p2;
                }
                else p1 = pLu.PolarP(data.OWP * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OWP * scaleFactor));

                AddDimensions_roadLanes(elem, data, left, scaleFactor, ref p1, ref p2);

                if (!left)
                {
                    if (leftLaneIsPAL)
                    {
                        p2 = p1.PolarP(data.PAP * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.PAP * scaleFactor));
                        elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                            System.Windows.Media.Brushes.Black, "PAP", $"{data.PAP:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                    }
                    else
                    {
                        p2 = p1.PolarP(data.OZP * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OZP * scaleFactor));
                        elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                            System.Windows.Media.Brushes.Black, "OZP", $"{data.OZP:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 1);
                    }
                    p1 = p2;
                }
                if(left)                // Mamy P.AL lub O.Z.L.
                {                    
                    // Points are recomputed from pLu rather than carried over, because the chain
                    // above ended elsewhere.
                    p1 = leftLaneIsPAL ? pLu.PolarP(data.PAL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.PAL * scaleFactor)) :
                    pLu.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OZL * scaleFactor));

                    p2 = p1.PolarP(data.JZL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.JZL * scaleFactor)); ;
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "JZL", $"{data.JZL:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                    p1 = p2;
                    p2 = p1.PolarP(data.OWL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OWL * scaleFactor));
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "OWL", $"{data.OWL:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL? 2:1);
                    // PDZ is dimensioned straight to the right from the OWL end, with no slope
                    // step.
                    elem.DodajWymiar(p2, p2.PolarP(data.PDZ * scaleFactor), KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "PDZ", $"{data.PDZ:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if(ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p2, p2.PolarP(data.PDZ * scaleFactor), leftLaneIsPAL ? 2 : 1);
                    p2 = leftLaneIsPAL ? pLu : pLu.PolarP(data.OZL * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OZL * scaleFactor));
                    p1 = p2.PolarL(data.Sk1L * scaleFactor);
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                       System.Windows.Media.Brushes.Black, "Sk1L", $"{data.Sk1L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL ? -1: 2);
                    p1 = leftLaneIsPAL ? pLu.PolarP((data.PAL + data.JZL) * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, (data.PAL + data.JZL) * scaleFactor)) : 
                        pLu.PolarP((data.OZL + data.JZL) * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, (data.OZL + data.JZL) * scaleFactor));
                    p2 = p1.PolarP(data.Sk2L * scaleFactor);
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                          System.Windows.Media.Brushes.Black, "Sk2L", $"{data.Sk2L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL ? -1 : 2);

                    elem.DodajWymiar(pLu, pLu.PolarG(data.HSK), KierOdsuniecia.Top, pLu.PolarP(1.5), System.Windows.Media.Brushes.Black,
                        "HSK", $"{data.HSK:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                }
                else
                {
                    p1 = pLu;
                    p2 = p1.PolarP(data.OWP * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.OWP * scaleFactor));
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "OWP", $"{data.OWP:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL ? 2 : 1);
                    p1 = p2;
                    p2 = p1.PolarP(data.JZP * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, data.JZP * scaleFactor));
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower2point,
                        System.Windows.Media.Brushes.Black, "JZP", $"{data.JZP:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, 2);
                    p1 = pLu.PolarP((data.OWP - data.Sk2P) * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, (data.OWP - data.Sk2P) * scaleFactor));
                    p2 = p1.PolarP(data.Sk2P * scaleFactor);
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                          System.Windows.Media.Brushes.Black, "Sk2P", $"{data.Sk2P:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL ? -1 : 2);
                    p1 = pLu.PolarP((data.OWP + data.JZP + data.PAP) * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, (data.OWP + data.JZP + data.PAP) * scaleFactor));
                    p2 = p1.PolarP(data.Sk1P * scaleFactor);
                    elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(dimsUpper1),
                                System.Windows.Media.Brushes.Black, "Sk1P", $"{data.Sk1P:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p1, p2, leftLaneIsPAL ? -1 : 2);
                    // Etykieta przy prawej krawędzi.
                    if (road_R_RightCorner != null) elem.DodajWymiar(road_R_RightCorner, road_R_RightCorner.PolarG(data.HSK), KierOdsuniecia.NonStandard, road_R_RightCorner.PolarL(1.5),
                            System.Windows.Media.Brushes.Black, "HSK", $"{data.HSK:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                }

                if(left && road_L_RightCorner!=null)
                {
                    CDMPunkt endPointTemp = road_L_RightCorner;
                    // Because this measures leftward from the left carriageway's right corner, the
                    // slope step is negated.
                    CDMPunkt startPointTemp = endPointTemp.PolarL(RoadsData.RoadProfileLineDx_L * scaleFactor).PolarG(-Give_dy_fromInclination(incTemp, RoadsData.RoadProfileLineDx_L * scaleFactor));
                    elem.DodajWymiar(startPointTemp, endPointTemp, KierOdsuniecia.Left, road_L_RightCorner.PolarG(dimsUpper2),
                        System.Windows.Media.Brushes.Black, "NxL", $"{RoadsData.RoadProfileLineDx_L:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                    {
                        AddDimension_DWG(startPointTemp, endPointTemp, 0);
                        double JLWw = data.JLtotalWidth - RoadsData.RoadProfileLineDx_L;    // Pozostałość?
                        if (JLWw > 0)
                        {
                            CDMPunkt startPointTemp2 = startPointTemp.PolarL(JLWw*scaleFactor).PolarG(-Give_dy_fromInclination(incTemp, JLWw * scaleFactor));
                            AddDimension_DWG(startPointTemp2, startPointTemp, 0);
                        }
                    }
                }
                else
                {
                    // The right carriageway's grade-line offset is measured rightward from its
                    // left corner.
                    CDMPunkt endPointTemp = pLu.PolarP(RoadsData.RoadProfileLineDx_R * scaleFactor).PolarG(Give_dy_fromInclination(incTemp, RoadsData.RoadProfileLineDx_R * scaleFactor)); ;
                    elem.DodajWymiar(pLu, endPointTemp, KierOdsuniecia.Left, pLu.PolarG(dimsUpper2),
                        System.Windows.Media.Brushes.Black, "NxP", $"{RoadsData.RoadProfileLineDx_R:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                    if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                    {
                        AddDimension_DWG(pLu, endPointTemp, 0);
                        // When positive, the remainder of JPtotalWidth past the grade line gets a
                        // second row-0 dimension.
                        double JPWw = data.JPtotalWidth - RoadsData.RoadProfileLineDx_R;    // Pozostałość?
                        if (JPWw > 0)
                        {
                            CDMPunkt endPointTemp2 = endPointTemp.PolarP(JPWw*scaleFactor).PolarG(Give_dy_fromInclination(incTemp, JPWw * scaleFactor));
                            AddDimension_DWG(endPointTemp, endPointTemp2, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dimensions up to four lanes in a chain on the dimsLower1point row, CADdoc row 1. The
        /// left carriageway uses SPL1 to SPL4 in that order and the right one SPP4 to SPP1, so both
        /// run left to right. A lane that rounds to 0.00 is skipped; for example, SPL1 3.5, SPL2
        /// 0.004 and SPL3 3.5 give two dimensions, the second starting where the first ends. On
        /// return pLTemp and pRTemp both hold the end of the last lane shown; with no lanes they
        /// are unchanged.
        /// </summary>
        private void AddDimensions_roadLanes(ElementyDoNarysowania elem, SingleRoadData data, bool left, double scaleFactor, 
            ref CDMPunkt pLTemp, ref CDMPunkt pRTemp)
        {
            string id1 = string.Empty;
            string id2 = string.Empty;
            string id3 = string.Empty;
            string id4 = string.Empty;
            double dx1, dx2, dx3, dx4;
            dx1 = dx2 = dx3 = dx4 = 0;
            if (left)
            {
                id1 = "SPL1"; id2 = "SPL2"; id3 = "SPL3"; id4 = "SPL4";
                dx1 = data.SPL1; dx2 = data.SPL2; dx3 = data.SPL3; dx4 = data.SPL4;
            }
            else
            {
                id1 = "SPP4"; id2 = "SPP3"; id3 = "SPP2"; id4 = "SPP1";
                dx1 = data.SPP4; dx2 = data.SPP3; dx3 = data.SPP2; dx4 = data.SPP1;
            }

            if (System.Math.Round(dx1, 2) > 0)
            {
                pRTemp = pLTemp.PolarP(dx1 * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(dx1 * scaleFactor, left, pLTemp));
                elem.DodajWymiar(pLTemp, pRTemp, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower1point,
                        System.Windows.Media.Brushes.Black, id1, $"{dx1:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(pLTemp, pRTemp, 1);
                pLTemp = pRTemp;
            }
            if (System.Math.Round(dx2, 2) > 0)
            {
                pRTemp = pLTemp.PolarP(dx2 * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(dx2 * scaleFactor, left, pLTemp));
                elem.DodajWymiar(pLTemp, pRTemp, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower1point,
                        System.Windows.Media.Brushes.Black, id2, $"{dx2:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(pLTemp, pRTemp, 1);
                pLTemp = pRTemp;
            }
            if (System.Math.Round(dx3, 2) > 0)
            {
                pRTemp = pLTemp.PolarP(dx3 * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(dx3 * scaleFactor, left, pLTemp));
                elem.DodajWymiar(pLTemp, pRTemp, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower1point,
                        System.Windows.Media.Brushes.Black, id3, $"{dx3:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(pLTemp, pRTemp, 1);
                pLTemp = pRTemp;
            }
            if (System.Math.Round(dx4, 2) > 0)
            {
                pRTemp = pLTemp.PolarP(dx4 * scaleFactor).PolarG(Give_dy_fromInclination_forLanesDims(dx4 * scaleFactor, left, pLTemp));
                elem.DodajWymiar(pLTemp, pRTemp, KierOdsuniecia.Bottom, Core.Drawing.Options.dimsLower1point,
                        System.Windows.Media.Brushes.Black, id4, $"{dx4:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, mediumLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(pLTemp, pRTemp, 1);
                pLTemp = pRTemp;
            }
        }

        /// <summary>
        /// Acts only in defining mode. p3 and p4 are the shoulder's left and right ends on either
        /// side. The width goes on the dimsLower2point row when a sidewalk is on that side and on
        /// dimsLower1point otherwise, with a slope label above the middle. BC_przeszkoda mode adds
        /// the grade, negated on the left, and a level block at the outer end, mirrored on the
        /// left. CADgen gets the grade whenever it is set.
        /// </summary>
        private void AddDimensions_shoulder(ElementyDoNarysowania elem, CDMPunkt p1, CDMPunkt p2, SingleRoadData data, bool left, double scaleFactor)
        {
            if (definingObstacleDrawingMode)
            {
                CDMPunkt p3 = null;
                CDMPunkt p4 = null;
                string strTemp = string.Empty;
                double dxTemp = 0;
                CDMPunkt inclinationPoint = null;
                string inclinationText = string.Empty;

                if (left)
                {
                    p4 = p1;
                    p3 = p2;
                    strTemp = "PBL";
                    dxTemp = data.PBL;
                    inclinationPoint = SidewalkLeft?.IsConsidered == true ? Core.Drawing.Options.dimsLower2point : Core.Drawing.Options.dimsLower1point;
                    inclinationText = $"{RoadsData.sPBL:F1}%";
                }
                else
                {
                    p3 = p1;
                    p4 = p2;
                    strTemp = "PBP";
                    dxTemp = data.PBP;
                    inclinationPoint = SidewalkRight?.IsConsidered == true ? Core.Drawing.Options.dimsLower2point : Core.Drawing.Options.dimsLower1point;
                    inclinationText = $"{RoadsData.sPBP:F1}%";
                }
                elem.DodajWymiar(p3, p4, KierOdsuniecia.Bottom, inclinationPoint,
                        System.Windows.Media.Brushes.Black, strTemp, $"{dxTemp:F2}", true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, shortLabW);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) AddDimension_DWG(p3, p4, 0);

                elem.DodajTekst1(CDM.Symetria(p3, p4).PolarG(Core.Drawing.Options.inclinationDy), Core.Drawing.Options.inclinationFontColor, Core.Drawing.Options.inclinationBackground, System.Windows.Media.Brushes.Transparent,
                    0.8, Core.Drawing.Options.inclinationFontSize, inclinationText, 40, 14, 1, 0, System.Windows.HorizontalAlignment.Center,
                    System.Windows.VerticalAlignment.Center);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    double gradeTemp = left ? -RoadsData.sPBL : RoadsData.sPBP;
                    CADdoc.AddGrade_fromCDM(CDM.Symetria(p3, p4), true, System.Math.Round(gradeTemp, 2), "DRPrzTyp-W", eWidth.G018);
                    CDMPunkt cenzliP = left ? p3 : p4;
                    CADdoc.AddInsert_fromCDM("00kota3", cenzliP, true, left ? -1 : 1, 1, 1, 0,
                        new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude - cenzliP.Y:F3}" } }, "DRPrzTyp-T", eWidth.G025);
                }
                if(CADgen != null)
                {
                    double gradeTemp = left ? -RoadsData.sPBL : RoadsData.sPBP;
                    CADgen.AddGrade_fromCDM(CDM.Symetria(p3, p4), true, System.Math.Round(gradeTemp, 2), "DRPrzTyp-W", eWidth.G018);
                }                
            }
        }

        /// <summary>
        /// generator mode only. The width dimensions are placed 0.5 below the superstructure line;
        /// maxHeightPoint must already be set by CalculateResults.
        /// </summary>
        private void AddResultsDimensions(ElementyDoNarysowania elem, CDMPunkt axis, SingleRoadData data, double scaleFactor)
        {
            // Nothing is drawn without a gauge top.
            if (topGaugePoint == null) return;

            if (ProgramWorkingMode != ProgramMode.BridgeGenerator) return;

            double DistanceFromMaxPointToBCdemarcation = 0.5;
            // Gdy mamy poprzeczki, wymiary nad drogą i rowami muszą minimalnie odstawać - linie dociągnięte do wymiaru centralnego.
            CDMPunkt BC = null;
            // The reference line sits 0.5 above the superstructure line, at the axis X. For
            // example, maxHeightPoint Y −4.7 with distance 0.5 gives Y −5.7. BC and p2 lie
            // LeftAxisDistans and RightAxisDistans to either side of it.
            CDMPunkt p1 = new CDMPunkt(axis.X, maxHeightPoint.Y - DistanceGaugeSuperstructure-DistanceFromMaxPointToBCdemarcation);
            BC = p1.PolarL(Results.LeftAxisDistans * scaleFactor);
            CDMPunkt p2 = p1.PolarP(Results.RightAxisDistans * scaleFactor);
            if (definingObstacleDrawingMode)
            {
                elem.DodajWymiar(BC, p1, KierOdsuniecia.Left, p1.PolarG(1), System.Windows.Media.Brushes.Black,
                    "OOL", $"{Results.LeftAxisDistans:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, 80);                
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Left, p1.PolarG(1), System.Windows.Media.Brushes.Black,
                   "OOP", $"{Results.RightAxisDistans:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, 80);               
                elem.DodajWymiar(BC, p2, KierOdsuniecia.Left, p1.PolarG(2.25), System.Windows.Media.Brushes.Black,
                    "CSP", $"{Results.TotalWidth:F2}",false, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, 80);                
            }

            double dyTemp = 0;
            if (definingObstacleDrawingMode)
            {
                // Adding −p1.Y + 1 brings the border lines down to Y 1 in defining mode, and the
                // branch below uses Y 10. The exception is a trench whose terrain point lies
                // lower.
                dyTemp = -p1.Y+1;
                CDMPunkt tempPunkt = GivePointDownForBorderLines(BC, dyTemp, true);
                elem.DodajLiniePrzerywana(BC, tempPunkt, Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale*1, drawingLinesScale*0.4);                
                tempPunkt = GivePointDownForBorderLines(p2, dyTemp, false);
                elem.DodajLiniePrzerywana(p2, tempPunkt, Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale*1, drawingLinesScale*0.4);
            }
            else
            {
                dyTemp = -p1.Y + 10;
                CDMPunkt tempPunkt = GivePointDownForBorderLines(BC, dyTemp, true);
                elem.DodajLiniePrzerywana(BC, tempPunkt, Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale*0.5, drawingLinesScale*0.2);
                tempPunkt = GivePointDownForBorderLines(p2, dyTemp, false);
                elem.DodajLiniePrzerywana(p2, tempPunkt, Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale*0.5, drawingLinesScale*0.2);
                // Strip border lines are drawn only when both strip widths are positive;
                // CalculateResults leaves both at 0 for a single carriageway.
                if(Results.RoadDividingStripWidth_Left>0 && Results.RoadDividingStripWidth_Right > 0)
                {
                    CDMPunkt pLtemp = p1.PolarL(Results.RoadDividingStripWidth_Left * scaleFactor);
                    CDMPunkt pRtemp = p1.PolarP(Results.RoadDividingStripWidth_Right * scaleFactor);
                    elem.DodajLiniePrzerywana(pLtemp,pLtemp.PolarD(dyTemp), Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale * 0.5, drawingLinesScale * 0.2);
                    elem.DodajLiniePrzerywana(pRtemp, pRtemp.PolarD(dyTemp), Core.Drawing.Options.brushObstaclesBorders,
                    Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale * 0.5, drawingLinesScale * 0.2);
                }

            }        
        }

        /// <summary>
        /// Returns the point at upperPoint.Y + distDown. The exception is when the trench on that
        /// side has its terrain point at a larger Y; the point then stops at that terrain Y + 1. A
        /// null point gives null.
        /// </summary>
        CDMPunkt GivePointDownForBorderLines(CDMPunkt upperPoint, double distDown, bool left)
        {
            if (upperPoint == null) return null;

            double punktYtemp=upperPoint.Y + distDown;

            if (left && TrenchLeft != null && TrenchLeft.IsConsidered && TrenchLeft.TerrainBehindTrenchPoint.Y>punktYtemp) 
                return new CDMPunkt(upperPoint.X, TrenchLeft.TerrainBehindTrenchPoint.Y +1);
            else if (!left && TrenchRight != null && TrenchRight.IsConsidered && TrenchRight.TerrainBehindTrenchPoint.Y > punktYtemp) 
                return new CDMPunkt(upperPoint.X, TrenchRight.TerrainBehindTrenchPoint.Y + 1);
            else return upperPoint.PolarD(distDown);
        }
    }
}
