/*
 * Draws the parts of the road section onto the canvas element list, and, depending on the mode,
 * into the BC document CADdoc and the generator document CADgen. The parts are carriageways with
 * crowned or single-slope layer stacks, the clearance gauge, the dividing strip, shoulders,
 * sidewalks, trenches, the axis and the superstructure line. The steps pass geometry through
 * shared fields: carriageway corners, the crown point, shoulder and sidewalk ends and the top
 * gauge point are set by earlier steps and read by later ones. The required order is therefore
 * road, then sidewalks, then shoulders, then trenches. In BC_przeszkoda mode the same steps also
 * tag points and collect them in the temp lists that later feed the CAD section export and the
 * lower outline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BridgeVarGen.Core;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public partial class ObstacleRoad
    {
        /// <summary>
        /// Draws one crowned carriageway. Measured from its left edge, the grade line point lies
        /// RoadProfileLineDx_L in and the crown lies RoadCrownDx in. The method places the crown
        /// relative to the grade line, has the layers drawn, returns the top corners through
        /// leftCorner and rightCorner, and adds the level mark, dimensions and slope labels.
        /// Nothing is drawn when data or gradeLinePoint is missing, or when either distance exceeds
        /// JLtotalWidth.
        /// </summary>
        private void AddRoad_crownedCS(ElementyDoNarysowania elem, CDMPunkt gradeLinePoint, double scaleFactor, ref CDMPunkt leftCorner, ref CDMPunkt rightCorner)
        {
            var data = RoadsData?.CurrentRoadData;
            if (data == null || gradeLinePoint == null || !RoadsData.RoadIsConsidered) return;

            double Dxtemp = RoadsData.RoadProfileLineDx_L;      // Odległość rzutu korony jezdni od osi
            double crownDxTemp = RoadsData.RoadCrownDx;
            if (Dxtemp > data.JLtotalWidth || crownDxTemp > data.JLtotalWidth) return;

            double crownDxDifference = Dxtemp - crownDxTemp;
            // If the grade line and crown are equal to two decimals, the grade line point itself
            // is the crown.
            if (System.Math.Round(crownDxDifference,2)==0) crownPoint = gradeLinePoint;
            else
            {
                // A positive difference puts the crown left of the grade line, on the right-hand
                // slope. For example, Dx 4.0, crown 3.0 and slope 2% give a difference of 1.0, so
                // the crown is 1.0·scale to the left and PolarG(0.02) from the grade line. Here
                // and below, only horizontal offsets are multiplied by scaleFactor; vertical drops
                // are not.
                double inclinationTemp = crownDxDifference > 0 ? RoadsData.RoadInclination_L_R : RoadsData.RoadInclination_L_L;
                double dyTemp = Give_dy_fromInclination(inclinationTemp, crownDxDifference);
                crownPoint = gradeLinePoint.PolarG(dyTemp).PolarL(crownDxDifference * scaleFactor);
            }

            // The rest of the width lies right of the crown; for example, JLtotalWidth 7.0 with
            // the crown at 3.0 gives 4.0.
            double Dx_right = data.JLtotalWidth - crownDxTemp;      // Odległość prawej krawędzi od korony
            CDMPunkt pLu = null;                                    // lewa krawędź górna
            CDMPunkt pRu = null;                                    // prawa krawędź górna
            AddRoadLayers_crownedCS(crownPoint, crownDxTemp, Dx_right, scaleFactor, elem, out pLu, out pRu);

            AddLadderRoadLayersDescriptionAndLegendToCAD(data, pLu, true, scaleFactor);

            // These refs are the corner fields, which AddGauge, the shoulders, the sidewalks and
            // the dimension code read later.
            leftCorner = pLu;
            rightCorner = pRu;

            // The lower dimension rows have to be set from the new corners before
            // AddDimensions_singleCarriageway uses them.
            SetDims12LevelsInOptions();
            double dimScale = definingObstacleDrawingMode ? 12 : 8;
            elem.DodajZnakKoty(gradeLinePoint, System.Math.Round(AbsoluteAltitude, 2), 0.5 * drawingLinesScale, 1 / (2 * drawingLinesScale), dimScale, 16, System.Windows.Media.Brushes.Black,
                Core.Drawing.Options.brushDistinctColor, System.Windows.Media.Brushes.Black);
            // In BC_przeszkoda mode a 00kota3 block at the grade line shows AbsoluteAltitude to
            // three decimals.
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) CADdoc.AddInsert_fromCDM("00kota3", gradeLinePoint, true, 1, 1, 1, 0,
                new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude:F3}" } }, "DRPrzTyp-T", eWidth.G025);

            AddDimensions_singleCarriageway(elem, leftCorner, data, scaleFactor);

            // Slope labels are shown only while the obstacle is being defined, placed above the
            // midpoint of each half.
            if (definingObstacleDrawingMode) 
            {
                elem.DodajTekst1(CDM.Symetria(pLu, crownPoint).PolarG(Core.Drawing.Options.inclinationDy), Core.Drawing.Options.inclinationFontColor, Core.Drawing.Options.inclinationBackground, System.Windows.Media.Brushes.Transparent,
                    0.8, Core.Drawing.Options.inclinationFontSize, $"{RoadsData.RoadInclination_L_L:F1}%", 40, 14, 1, 0, System.Windows.HorizontalAlignment.Center,
                    System.Windows.VerticalAlignment.Center);
                elem.DodajTekst1(CDM.Symetria(crownPoint, pRu).PolarG(Core.Drawing.Options.inclinationDy), Core.Drawing.Options.inclinationFontColor, Core.Drawing.Options.inclinationBackground, System.Windows.Media.Brushes.Transparent,
                    0.8, Core.Drawing.Options.inclinationFontSize, $"{RoadsData.RoadInclination_L_R:F1}%", 40, 14, 1, 0, System.Windows.HorizontalAlignment.Center,
                    System.Windows.VerticalAlignment.Center);
            }

            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
            {
                // The left slope is sent negated and the right slope as given.
                CADdoc.AddGrade_fromCDM(CDM.Symetria(pLu, crownPoint), true, System.Math.Round(-RoadsData.RoadInclination_L_L, 2), "DRPrzTyp-W", eWidth.G018);
                CADdoc.AddGrade_fromCDM(CDM.Symetria(crownPoint, pRu), true, System.Math.Round(RoadsData.RoadInclination_L_R, 2), "DRPrzTyp-W", eWidth.G018);
                // The corners go to the section data. Left corner, crown and right corner go to
                // the upper-section list in left-to-right order; the left shoulder later inserts
                // at the front and the right shoulder appends at the back.
                tempBcDataForDrawing.Add(pLu);
                tempBcDataForDrawing.Add(pRu);
                tempUpperSectionPointsForDWGpoprzeczki.Add(pLu);
                tempUpperSectionPointsForDWGpoprzeczki.Add(crownPoint);
                tempUpperSectionPointsForDWGpoprzeczki.Add(pRu);
                // Corner level blocks show AbsoluteAltitude minus the point's Y; for example, 100
                // and Y 0.06 give 99.940. The right block is mirrored with x-scale −1.
                CADdoc.AddInsert_fromCDM("00kota3", pLu, true, 1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude - pLu.Y:F3}" } }, "DRPrzTyp-T", eWidth.G025);
                CADdoc.AddInsert_fromCDM("00kota3", pRu, true, -1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude - pRu.Y:F3}" } }, "DRPrzTyp-T", eWidth.G025);
            }

            // The generator document gets the grade-line level and the slope marks, but no corner
            // levels.
            if (CADgen != null && ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
            {
                CADgen.AddInsert_fromCDM("00kota3", gradeLinePoint, true, 1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude:F3}" } }, "DRPrzTyp-T", eWidth.G025);
                CADgen.AddGrade_fromCDM(CDM.Symetria(pLu, crownPoint), true, System.Math.Round(-RoadsData.RoadInclination_L_L, 2), "DRPrzTyp-W", eWidth.G018);
                CADgen.AddGrade_fromCDM(CDM.Symetria(crownPoint, pRu), true, System.Math.Round(RoadsData.RoadInclination_L_R, 2), "DRPrzTyp-W", eWidth.G018);
            }
        }

        /// <summary>
        /// Places the top corners from the crown, each dropped by its side's slope over its own
        /// width, and tags them JL and JP. It then draws the body below them. In generator mode, or
        /// in BC_przeszkoda mode when a layer group is missing, this is one default polygon.
        /// Otherwise it is the upper layer group followed by the lower one. For example, crownDx
        /// 3.5 at 2.5% drops pLu by 0.0875.
        /// </summary>
        private void AddRoadLayers_crownedCS(CDMPunkt crownPoint, double crownDx, double Dx_right, double scaleFactor, ElementyDoNarysowania elem, out CDMPunkt pLu, out CDMPunkt pRu)
        {
            double devTemp = 0;
            pLu = crownPoint.PolarL(crownDx * scaleFactor).PolarD(Give_dy_fromInclination(RoadsData.RoadInclination_L_L, crownDx));   // Lewa górna krawędź
            pLu.ID = "JL";
            pRu = crownPoint.PolarP(Dx_right * scaleFactor).PolarD(Give_dy_fromInclination(RoadsData.RoadInclination_L_R, Dx_right));   // Prawa górna krawędź
            pRu.ID = "JP";

            // Do poprzeczek w DWG
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator || (ProgramWorkingMode == ProgramMode.BC_przeszkoda && (RoadLayerss?.CurrentUpperLayersGroup == null || RoadLayerss?.CurrentLowerLayersGroup == null)))
            {
                // The default body is 0.5 thick with edge slope 1, outlined with half the obstacle
                // line thickness.
                CDMKolekcjaPunktow col = GiveSingleRoadLayerPointCol_crownedCS(pLu, crownPoint, pRu, 0.5, scaleFactor, 1);      // GIVE DEFAULT LAYER 0.5m THICKNESS
                devTemp = 0.5 * BridgeVarGen.Core.Drawing.Options.lineThicknessObstacle;
                elem.DodajPoligon(col, Core.Drawing.Options.roadObstacleTexture, Core.Drawing.Options.brushObstaclesMain, devTemp / drawingLinesScale);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    CADdoc.AddPolyline_fromCDM(col, true, true,"DRPrzTyp-L", eWidth.G035);

                    // The polygon order is crown, right top, right bottom, crown bottom, left
                    // bottom, left top. So ^2, ^3 and ^4 are the left, crown and right bottom
                    // points, and their tags let the lower-outline builder find them.
                    CDMPunkt RLLpoint = col.listaPkt[^2];
                    CDMPunkt RLCpoint = col.listaPkt[^3];
                    CDMPunkt RLRpoint = col.listaPkt[^4];
                    RLLpoint.ID = "RLL";
                    RLCpoint.ID = "RLC";
                    RLRpoint.ID = "RLR";
                    tempLowerSectionPointsForDWGpoprzeczki.Add(RLLpoint);
                    tempLowerSectionPointsForDWGpoprzeczki.Add(RLCpoint);
                    tempLowerSectionPointsForDWGpoprzeczki.Add(RLRpoint);
                }

                // Projekt
                if (CADgen != null && !definingObstacleDrawingMode)
                {
                    CADgen.AddPolyline_fromCDM(col, true, true, "DRPrzTyp-L", eWidth.G025);
                }
            }
            else
            {
                // Dodanie warstw jeśli są w RoadLayerss
                if (RoadLayerss != null)
                {
                    CDMPunkt crownNew=null;
                    CDMPunkt pLUnew = null;
                    CDMPunkt pRUnew = null;
                    // The upper group is given the lower group as its next group, so its last
                    // layer's edge step uses the lower group's first layer. The lower group then
                    // starts from the upper group's bottom points.
                    AddRoadLayersFromLayersObject_crownedCS(elem, RoadLayerss.CurrentUpperLayersGroup, RoadLayerss.CurrentLowerLayersGroup,
                        true, crownPoint, pLu, pRu, scaleFactor,ref crownNew, ref pLUnew, ref pRUnew);
                    CDMPunkt grLineNew2 = null;
                    CDMPunkt pLUnew2 = null;
                    CDMPunkt pRUnew2 = null;
                    double temptotalwidth = RoadLayerss.CurrentUpperLayersGroup.GiveTotalWidthInMeters();

                    AddRoadLayersFromLayersObject_crownedCS(elem, RoadLayerss.CurrentLowerLayersGroup,null,
                        false, crownNew, pLUnew, pRUnew, scaleFactor, ref grLineNew2, ref pLUnew2, ref pRUnew2);
                }
            }
        }

        /// <summary>
        /// Stacks a group's layers downward from the given top points. Each layer with a positive
        /// Thickness becomes one polygon, drawn on the canvas. In BC_przeszkoda mode it is also
        /// outlined and hatched in CADdoc using the settings stored under the same layer ID. Its
        /// bottom, stepped outward by the next layer's edge offset, becomes the top of the next
        /// layer. The last bottom points come back through the refs, which stay as passed when the
        /// group or its layers are null.
        /// </summary>
        private void AddRoadLayersFromLayersObject_crownedCS(ElementyDoNarysowania elem, SingleLayersGroup Group, SingleLayersGroup NextGroup, bool upper, CDMPunkt crownPoint, CDMPunkt pLu, CDMPunkt pRu, double scaleFactor,
            ref CDMPunkt crownNew, ref CDMPunkt pLUnew, ref CDMPunkt pRUnew)
        {
            double devTemp = 0;
            
            if (Group != null && Group.Layers != null)
            {
                devTemp=roadOds* BridgeVarGen.Core.Drawing.Options.lineThicknessObstacle;

                // The loop moves these copies, not the points passed in.
                crownNew = new CDMPunkt(crownPoint.X, crownPoint.Y);
                pLUnew = new CDMPunkt(pLu.X, pLu.Y);
                pRUnew = new CDMPunkt(pRu.X, pRu.Y);

                int currentLayerIndex = 0;
                foreach (var layer in Group.Layers)
                {
                    // warstwa
                    if (layer.Thickness > 0)
                    {
                        // Thickness is in centimetres, so 12 gives 0.12.
                        double thickCurrent = layer.Thickness * 0.01;
                        // The edge slope comes from the upper or bottom dictionary entry for this
                        // layer's ID.
                        double edgeSlope = upper ? RoadLayerss.UpperLayersDic[layer.ID].EdgeSlope : RoadLayerss.BottomLayersDic[layer.ID].EdgeSlope;
                        CDMKolekcjaPunktow polygon = GiveSingleRoadLayerPointCol_crownedCS(pLUnew, crownNew, pRUnew, thickCurrent, scaleFactor, edgeSlope);

                        var lTemp = layer.ColorBrush != null ? (SolidColorBrush)layer.ColorBrush : Core.Drawing.Options.roadObstacleTexture;
                        elem.DodajPoligon(polygon, lTemp, Core.Drawing.Options.brushObstaclesMain, devTemp / drawingLinesScale);

                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                        {
                            CADdoc.AddPolyline_fromCDM(polygon, true, true, "DRPrzTyp-L", eWidth.G035);

                            // Ślad na warstwie.
                            var layerData = upper ? RoadLayerss.UpperLayersDic[layer.ID] : RoadLayerss.BottomLayersDic[layer.ID];
                            CADdoc.AddHatch_fromCDM(polygon, true, true, "DRPrzTyp-S", eWidth.G018, layerData.HatchPatterns,
                                layerData.HatchScale, layerData.R, layerData.G, layerData.B, layerData.HatchAngle);                         
                        }

                        // Next layer
                        double edgeOffsetFromNextlayer = GiveEdgeOffsetFromNextLayer(currentLayerIndex, Group.Layers.Count, Group, NextGroup, upper);
                        // The next top is built as follows: the left and right bottom points move
                        // out by the offset and drop by their side's slope over it, while the
                        // crown bottom stays. For example, offset 0.05 at 2.5% gives a drop of
                        // 0.00125.
                        pLUnew = polygon.listaPkt[^2].PolarL(edgeOffsetFromNextlayer).PolarD(Give_dy_fromInclination(RoadsData.RoadInclination_L_L, edgeOffsetFromNextlayer));
                        crownNew = polygon.listaPkt[^3];
                        pRUnew = polygon.listaPkt[^4].PolarP(edgeOffsetFromNextlayer).PolarD(Give_dy_fromInclination(RoadsData.RoadInclination_L_R, edgeOffsetFromNextlayer));
                    }

                    // Outside generator mode, the bottom of the lower group's last layer is tagged
                    // RLL, RLC and RLR for the lower outline. A zero-thickness last layer still
                    // counts here and tags the points it was given.
                    if (ProgramWorkingMode != ProgramMode.BridgeGenerator && !upper && currentLayerIndex == Group.Layers.Count - 1)
                    {
                        pLUnew.ID = "RLL";
                        crownNew.ID = "RLC";
                        pRUnew.ID = "RLR";
                        tempLowerSectionPointsForDWGpoprzeczki.Add(pLUnew);
                        tempLowerSectionPointsForDWGpoprzeczki.Add(crownNew);
                        tempLowerSectionPointsForDWGpoprzeczki.Add(pRUnew);
                    }

                    currentLayerIndex++;
                }
            }            
        }

        /// <summary>
        /// Returns one layer's outline in the order crown, right top, right bottom, crown bottom,
        /// left bottom, left top; callers read the bottom points by this position. The crown bottom
        /// is thickCurrent straight down. Each edge bottom moves outward by thickness × edgeSlope ×
        /// scale, and down by the thickness plus the side slope over a run equal to the thickness.
        /// For example, 0.2 thick, edge slope 1, scale 1 and 2.5% put the left bottom 0.2 left of
        /// pLu and 0.205 lower.
        /// </summary>
        private CDMKolekcjaPunktow GiveSingleRoadLayerPointCol_crownedCS(CDMPunkt pLu, CDMPunkt crownPoint, CDMPunkt pRu, double thickCurrent, double scaleFactor, double edgeSlope)
        {
            CDMPunkt p2 = crownPoint.PolarD(thickCurrent);
            CDMPunkt p3 = pLu.PolarL(thickCurrent * edgeSlope * scaleFactor).PolarD(thickCurrent + Give_dy_fromInclination(RoadsData.RoadInclination_L_L, thickCurrent));
            CDMPunkt p4 = pRu.PolarP(thickCurrent * edgeSlope * scaleFactor).PolarD(thickCurrent + Give_dy_fromInclination(RoadsData.RoadInclination_L_R, thickCurrent));
            CDMKolekcjaPunktow polygon = new CDMKolekcjaPunktow(); polygon.Add(crownPoint); polygon.Add(pRu); polygon.Add(p4); polygon.Add(p2); polygon.Add(p3); polygon.Add(pLu);

            return polygon;
        }

        /// <summary>
        /// Returns, in metres, the EdgeOffset of the layer after current_i. That is the next layer
        /// in the group, or, for the last layer, the first layer of NextGroup. It is looked up in
        /// the dictionary for that group's kind, and the kind flips when crossing to NextGroup.
        /// EdgeOffset 5 gives 0.05. Without a next layer, a group or either dictionary, it returns
        /// roadOds, 0.2.
        /// </summary>
        private double GiveEdgeOffsetFromNextLayer(int current_i, int nrOfLayers, SingleLayersGroup CurrentGroup, SingleLayersGroup NextGroup, bool upper)
        {
            if (CurrentGroup == null || RoadLayerss.UpperLayersDic == null || RoadLayerss.BottomLayersDic == null) return roadOds;

            bool currentUpper = upper;
            SingleLayerData nextLayer = null;
            if (current_i < nrOfLayers - 1)
            {
                nextLayer = CurrentGroup.Layers[current_i + 1];
                currentUpper = upper;
            }
            if(current_i==nrOfLayers -1)
            {
                if (NextGroup?.Layers != null && NextGroup?.Layers?.Count>0)
                {
                    nextLayer = NextGroup.Layers[0];
                    currentUpper = !upper;
                }
                else return roadOds;
            }

            if (nextLayer == null) return roadOds;

            return currentUpper ? RoadLayerss.UpperLayersDic[nextLayer.ID].EdgeOffset * 0.01 :
                RoadLayerss.BottomLayersDic[nextLayer.ID].EdgeOffset * 0.01;
        }

        /// <summary>
        /// Draws one single-slope carriageway around gradeLinePoint, either a single carriageway or
        /// one side of a dual one, and returns its top corners. The grade line lies
        /// RoadProfileLineDx_L from the left edge on a single carriageway, and RoadProfileLineDx_L
        /// from the right edge of the left carriageway of a dual one. On the right carriageway it
        /// lies RoadProfileLineDx_R from the left edge. For example, dual left with JLtotalWidth
        /// 7.5 and offset 0.5 gives 7.0 to the left edge and 0.5 to the right.
        /// </summary>
        private void AddRoad_singleSlopeCS(ElementyDoNarysowania elem, CDMPunkt gradeLinePoint, bool left, double scaleFactor, ref CDMPunkt leftCorner, ref CDMPunkt rightCorner)
        {
            var data = RoadsData?.CurrentRoadData;
            if (data == null || gradeLinePoint == null || !RoadsData.RoadIsConsidered) return;

            double Dxtemp = left ? RoadsData.RoadProfileLineDx_L : RoadsData.RoadProfileLineDx_R;      // Odległość jezdni od osi
            // ConsiderDrawingRoad passes left as true for a single carriageway, which therefore
            // uses RoadInclination_L_L.
            double incTemp = left ? RoadsData.RoadInclination_L_L : RoadsData.RoadInclination_R;
            // The offset may not exceed the carriageway's own width; if it does, nothing is drawn
            // and the corner refs are left unchanged.
            if ((left && Dxtemp > data.JLtotalWidth) || (!left && Dxtemp > data.JPtotalWidth)) return;

            double DxLeft=0;        // Odległość lewej krawędzi jezdni od osi
            double DxRight=0;       // Odległość prawej krawędzi jezdni od osi
            if (RoadsData.RoadTypeee== RoadType.singleCarriageway)
            {
                DxLeft = Dxtemp;
                DxRight = data.JLtotalWidth - Dxtemp;
            }
            else
            {
                if (left) { DxLeft=data.JLtotalWidth - Dxtemp; DxRight = Dxtemp; }
                else { DxLeft = Dxtemp; DxRight=data.JPtotalWidth - Dxtemp; }
            }

            CDMPunkt pLu = null;                                        // lewa krawędź górna
            CDMPunkt pRu = null;                                        // prawa krawędź górna
            AddRoadLayers_slopedCS(gradeLinePoint,DxLeft, DxRight, incTemp, scaleFactor,left, elem, out pLu, out pRu);

            AddLadderRoadLayersDescriptionAndLegendToCAD(data, pLu, left,scaleFactor);

            leftCorner = pLu;
            rightCorner = pRu;

            SetDims12LevelsInOptions();
            double dimScale = definingObstacleDrawingMode ? 12 : 8;
            elem.DodajZnakKoty(gradeLinePoint, System.Math.Round(AbsoluteAltitude,2), 0.5* drawingLinesScale, 1 / (2* drawingLinesScale), dimScale, 16, 
                System.Windows.Media.Brushes.Black, Core.Drawing.Options.brushDistinctColor, System.Windows.Media.Brushes.Black);
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) CADdoc.AddInsert_fromCDM("00kota3", gradeLinePoint, true, 1, 1, 1, 0,
                new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude:F3}" } }, "DRPrzTyp-T", eWidth.G025);

            if (RoadsData.RoadTypeee == RoadType.singleCarriageway) AddDimensions_singleCarriageway(elem, leftCorner, data, scaleFactor);
            else AddDimensions_dualCarriageway(elem, leftCorner, left, data, scaleFactor);

            if (definingObstacleDrawingMode)
            {
                string strInclTemp = left ? $"{RoadsData.RoadInclination_L_L:F1}%" : $"{RoadsData.RoadInclination_R:F1}%";
                elem.DodajTekst1(CDM.Symetria(pLu, pRu).PolarG(Core.Drawing.Options.inclinationDy), Core.Drawing.Options.inclinationFontColor, Core.Drawing.Options.inclinationBackground, System.Windows.Media.Brushes.Transparent,
                    0.8, Core.Drawing.Options.inclinationFontSize, strInclTemp, 40, 14, 1, 0, System.Windows.HorizontalAlignment.Center,
                    System.Windows.VerticalAlignment.Center);
            }

            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
            {
                double gradeTemp = left ? -RoadsData.RoadInclination_L_L : -RoadsData.RoadInclination_R;
                CADdoc.AddGrade_fromCDM(CDM.Symetria(pLu, pRu), true, System.Math.Round(gradeTemp, 2), "DRPrzTyp-W", eWidth.G018);
                // Corner IDs are JL and JP on a single carriageway. On a dual one they are JL and
                // JLW on the left carriageway, and JPW and JP on the right.
                if (RoadsData.RoadTypeee == RoadType.singleCarriageway)
                {
                    pLu.ID = "JL";
                    pRu.ID = "JP";
                }
                else
                {
                    if (left)
                    {
                        pLu.ID = "JL";
                        pRu.ID = "JLW";
                    }
                    else
                    {
                        pLu.ID = "JPW";
                        pRu.ID = "JP";
                    }
                }
                // These go to the same lists as in the crowned case, but with only the two
                // corners.
                tempBcDataForDrawing.Add(pLu);
                tempBcDataForDrawing.Add(pRu);
                tempUpperSectionPointsForDWGpoprzeczki.Add(pLu);
                tempUpperSectionPointsForDWGpoprzeczki.Add(pRu);                
                CADdoc.AddInsert_fromCDM("00kota3", pLu, true, 1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude - pLu.Y:F3}" } }, "DRPrzTyp-T", eWidth.G025);
                CADdoc.AddInsert_fromCDM("00kota3", pRu, true, -1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude - pRu.Y:F3}" } }, "DRPrzTyp-T", eWidth.G025);
            }

            if (CADgen != null && ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
            {
                CADgen.AddInsert_fromCDM("00kota3", gradeLinePoint, true, 1, 1, 1, 0,
                    new List<BlockAttribute> { new BlockAttribute { sTag = "%%P000.000", sValue = $"{AbsoluteAltitude:F3}" } }, "DRPrzTyp-T", eWidth.G025);
                double gradeTemp = left ? -RoadsData.RoadInclination_L_L : -RoadsData.RoadInclination_R;
                CADgen.AddGrade_fromCDM(CDM.Symetria(pLu, pRu), true, System.Math.Round(gradeTemp, 2), "DRPrzTyp-W", eWidth.G018);
            }
        }

        /// <summary>
        /// The top corners lie on one straight slope through the grade line. The left corner is
        /// moved PolarD by incl over widthL and the right by −incl over widthR, so they shift
        /// vertically in opposite senses; for example, 2.5% with widths 3 and 4 gives 0.075 and
        /// −0.1. The body below follows the same default-or-layers choice as the crowned section.
        /// </summary>
        private void AddRoadLayers_slopedCS(CDMPunkt gradeLinePoint, double widthL, double widthR, double incl, double scaleFactor, bool leftRoad, ElementyDoNarysowania elem, 
            out CDMPunkt pLu, out CDMPunkt pRu)
        {
            pLu = gradeLinePoint.PolarL(widthL * scaleFactor).PolarD(Give_dy_fromInclination(incl, widthL));   // Lewa górna krawędź
            pRu = gradeLinePoint.PolarP(widthR * scaleFactor).PolarD(Give_dy_fromInclination(-incl, widthR));   // Prawa górna krawędź

            // Do poprzeczek w DWG
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator || (ProgramWorkingMode == ProgramMode.BC_przeszkoda && (RoadLayerss?.CurrentUpperLayersGroup == null || RoadLayerss?.CurrentLowerLayersGroup == null)))
            {
                CDMKolekcjaPunktow col = GiveSingleRoadLayerPointCol_slopedCS(pLu, gradeLinePoint, pRu, 0.5, incl, scaleFactor, 1);      // GIVE DEFAULT LAYER 0.5m THICKNESS
                double devTemp = 0.5 * BridgeVarGen.Core.Drawing.Options.lineThicknessObstacle;
                elem.DodajPoligon(col, Core.Drawing.Options.roadObstacleTexture, Core.Drawing.Options.brushObstaclesMain, devTemp / drawingLinesScale);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    CADdoc.AddPolyline_fromCDM(col, true, true, "DRPrzTyp-L", eWidth.G035);
                    CDMPunkt RLpoint = col.listaPkt[^2];
                    CDMPunkt RPpoint = col.listaPkt[^4];
                    // ^2 and ^4 are the left and right bottom points; their IDs name the
                    // carriageway, with RL for left and RR for right.
                    RLpoint.ID = leftRoad ? "RLL" : "RRL";
                    RPpoint.ID = leftRoad ? "RLR":"RRR";
                    tempLowerSectionPointsForDWGpoprzeczki.Add(RLpoint);
                    tempLowerSectionPointsForDWGpoprzeczki.Add(RPpoint);
                }

                // Projekt
                if (CADgen != null && !definingObstacleDrawingMode)
                {
                    CADgen.AddPolyline_fromCDM(col, true, true, "DRPrzTyp-L", eWidth.G025);
                }
            }
            else
            {
                // Dodanie warstw jeśli są w RoadLayerss
                if (RoadLayerss != null)
                {
                    CDMPunkt grLineNew = null;
                    CDMPunkt pLUnew = null;
                    CDMPunkt pRUnew = null;
                    AddRoadLayersFromLayersObject_slopedCS(elem, RoadLayerss.CurrentUpperLayersGroup, RoadLayerss.CurrentLowerLayersGroup,
                        true, leftRoad, gradeLinePoint, pLu,pRu, incl, scaleFactor, ref grLineNew, ref pLUnew, ref pRUnew);
                    CDMPunkt grLineNew2, pLUnew2, pRUnew2;
                    grLineNew2 = pLUnew2 = pRUnew2 = null;  

                    // The lower group continues from the upper group's bottom points.
                    AddRoadLayersFromLayersObject_slopedCS(elem, RoadLayerss.CurrentLowerLayersGroup,null,
                        false,leftRoad, grLineNew, pLUnew, pRUnew, incl, scaleFactor, ref grLineNew2, ref pLUnew2, ref pRUnew2);
                }
            }
        }

        /// <summary>
        /// Stacks layers the same way as the crowned variant, with the grade line point as the
        /// middle point and one slope, incl, negated on the right side. Outside generator mode the
        /// last lower layer's bottom corners are tagged RLL/RLR or RRL/RRR according to leftRoad.
        /// </summary>
        private void AddRoadLayersFromLayersObject_slopedCS(ElementyDoNarysowania elem, SingleLayersGroup Group, SingleLayersGroup NextGroup,
            bool upper, bool leftRoad, CDMPunkt gradeLinePoint, CDMPunkt pLu, CDMPunkt pRu, double incl, double scaleFactor,
            ref CDMPunkt grLineNew, ref CDMPunkt pLUnew, ref CDMPunkt pRUnew)
        {
            double devTemp = 0;
            if (Group != null && Group.Layers != null)
            {
                devTemp=roadOds* BridgeVarGen.Core.Drawing.Options.lineThicknessObstacle;

                grLineNew = new CDMPunkt(gradeLinePoint.X, gradeLinePoint.Y);
                pLUnew = new CDMPunkt(pLu.X, pLu.Y);
                pRUnew = new CDMPunkt(pRu.X, pRu.Y);

                int currentLayerIndex = 0;

                foreach (var layer in Group.Layers)
                {
                    // warstwa
                    if (layer.Thickness > 0)
                    {
                        double thickCurrent = layer.Thickness * 0.01;
                        double edgeSlope = upper ? RoadLayerss.UpperLayersDic[layer.ID].EdgeSlope : RoadLayerss.BottomLayersDic[layer.ID].EdgeSlope;
                        CDMKolekcjaPunktow polygon = GiveSingleRoadLayerPointCol_slopedCS(pLUnew, grLineNew, pRUnew, thickCurrent, incl,scaleFactor, edgeSlope);

                        var lTemp = layer.ColorBrush != null ? (SolidColorBrush)layer.ColorBrush : Core.Drawing.Options.roadObstacleTexture;
                        elem.DodajPoligon(polygon, lTemp, Core.Drawing.Options.brushObstaclesMain, devTemp / drawingLinesScale);

                        if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                        {
                            CADdoc.AddPolyline_fromCDM(polygon, true, true, "DRPrzTyp-L", eWidth.G035);

                            // Ślad na warstwie.
                            var layerData = upper ? RoadLayerss.UpperLayersDic[layer.ID] : RoadLayerss.BottomLayersDic[layer.ID];
                            CADdoc.AddHatch_fromCDM(polygon, true, true, "DRPrzTyp-S", eWidth.G018, layerData.HatchPatterns,
                                layerData.HatchScale, layerData.R, layerData.G, layerData.B, layerData.HatchAngle);
                        }

                        // Next layer
                        double edgeOffsetFromNextlayer = GiveEdgeOffsetFromNextLayer(currentLayerIndex, Group.Layers.Count, Group, NextGroup, upper);
                        pLUnew = polygon.listaPkt[^2].PolarL(edgeOffsetFromNextlayer).PolarD(Give_dy_fromInclination(incl,edgeOffsetFromNextlayer));
                        grLineNew = polygon.listaPkt[^3];
                        pRUnew = polygon.listaPkt[^4].PolarP(edgeOffsetFromNextlayer).PolarD(Give_dy_fromInclination(-incl, edgeOffsetFromNextlayer));
                    }

                    if (ProgramWorkingMode != ProgramMode.BridgeGenerator && !upper && currentLayerIndex == Group.Layers.Count - 1)
                    {
                        pLUnew.ID = leftRoad ? "RLL" : "RRL";
                        pRUnew.ID = leftRoad ? "RLR" : "RRR";
                        tempLowerSectionPointsForDWGpoprzeczki.Add(pLUnew);
                        tempLowerSectionPointsForDWGpoprzeczki.Add(pRUnew);
                    }

                    currentLayerIndex++;
                }
            }
        }

        /// <summary>
        /// Uses the same six-point layout as GiveSingleRoadLayerPointCol_crownedCS, with the grade
        /// line in place of the crown and −incl on the right edge.
        /// </summary>
        private CDMKolekcjaPunktow GiveSingleRoadLayerPointCol_slopedCS(CDMPunkt pLu, CDMPunkt grLine, CDMPunkt pRu, double thickCurrent, double incl, double scaleFactor, double edgeSlope)
        {            
            CDMPunkt p2 = grLine.PolarD(thickCurrent);
            CDMPunkt p3 = pLu.PolarL(thickCurrent * edgeSlope * scaleFactor).PolarD(thickCurrent + Give_dy_fromInclination(incl, thickCurrent));
            CDMPunkt p4 = pRu.PolarP(thickCurrent * edgeSlope * scaleFactor).PolarD(thickCurrent + Give_dy_fromInclination(-incl, thickCurrent));
            CDMKolekcjaPunktow polygon = new CDMKolekcjaPunktow(); polygon.Add(grLine); polygon.Add(pRu); polygon.Add(p4); polygon.Add(p2); polygon.Add(p3); polygon.Add(pLu);

            return polygon;
        }

        /// <summary>
        /// Acts only in BC_przeszkoda mode, and only when all road layer collections and both
        /// current groups exist. It adds a layer ladder listing the upper then the lower group
        /// codes, starting (half the carriageway width − 0.75)·scale right of pLu and roadOds up,
        /// with a leader 2 long; width 7.0 puts it 2.75 right. The legend is added once, for the
        /// left carriageway: 5 below pLu on a single carriageway, or below p1 on a dual one.
        /// </summary>
        private void AddLadderRoadLayersDescriptionAndLegendToCAD(SingleRoadData data, CDMPunkt pLu, bool leftRoad, double scaleFactor)
        {
            if (RoadLayerss == null || RoadLayerss.UpperLayers == null || RoadLayerss.BottomLayers == null || 
                RoadLayerss.CurrentUpperLayersGroup == null || RoadLayerss.CurrentLowerLayersGroup == null) 
                return;

            // DWG.
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && RoadsData.RoadIsConsidered)
            {
                CDMPunkt startingPoint = pLu.PolarP((0.5 * (leftRoad ? data.JLtotalWidth : data.JPtotalWidth) - 0.75) * scaleFactor).PolarG(roadOds);

                List<string> upperCodesList = RoadLayerss.CurrentUpperLayersGroup.GiveGroupLadderDescriptionList();
                List<string> lowerCodesList = RoadLayerss.CurrentLowerLayersGroup.GiveGroupLadderDescriptionList();
                List<string> finalCodesList = upperCodesList.Concat(lowerCodesList).ToList();
                CADdoc.AddLader_fromCDM(startingPoint, startingPoint.PolarD(2), finalCodesList, true, eWidth.G025, "DRPrzTyp-T", eWidth.G018, 0.8);

                if (leftRoad)
                {
                    List<string> legendTemp = RoadLayerss.GiveLegendRoadLayersListToCAD();
                    CDMPunkt legendPoint = RoadsData.RoadTypeee == RoadType.singleCarriageway ? pLu : p1;
                    CADdoc.AddLegend_fromCDM(legendPoint.PolarD(5), legendTemp, "LEGENDA (droga):", true, eWidth.G025, eWidth.G035, "DRPrzTyp-T", eWidth.G018, 0.8);
                }
            }
        }

        /// <summary>
        /// Draws one carriageway's clearance outline and records its top. It starts at the
        /// carriageway's top corners, moved outward by GiveDistanceFromRoadEdgeToGauge, and rises
        /// HSK − 0.5 on each side. It then turns 0.5·scale inward over a further 0.5 rise, passing
        /// over crownPoint at HSK on a crowned section. For example, HSK 4.7 gives sides of 4.2 and
        /// a top at 4.7. The corners must already be set by the carriageway drawing.
        /// </summary>
        private void AddGauge(ElementyDoNarysowania elem, SingleRoadData data, bool leftRoad, double scaleFactor, double offsetX, double offsetY)
        {            
            double imposed_axis_ya = 0.5;
            double ga_h = data.HSK;
            CDMPunkt pLu, pRu;
            pLu = pRu = null;
            double Lodp = 0;                                                                        // Odległość lewego punktu obrysu od krawędzi drogi.
            double Rodp = 0;                                                                        // Odległość prawego punktu obrysu od krawędzi drogi.
            Lodp = GiveDistanceFromRoadEdgeToGauge(data, leftRoad, true);
            Rodp = GiveDistanceFromRoadEdgeToGauge(data, leftRoad, false);

            if (leftRoad)
            {
                pLu = road_L_LeftCorner.PolarL(Lodp);
                pRu = road_L_RightCorner.PolarP(Rodp);
            }
            else
            {
                pLu = road_R_LeftCorner.PolarL(Lodp);
                pRu = road_R_RightCorner.PolarP(Rodp);
            }

            // Rysowanie obrysu.
            CDMKolekcjaPunktow col = new CDMKolekcjaPunktow();

            CDMPunkt tempPunktL = pLu.PolarG(ga_h - imposed_axis_ya);
            CDMPunkt grLUP = tempPunktL.PolarP(imposed_axis_ya * scaleFactor).PolarG(imposed_axis_ya);
            CDMPunkt tempPunktR = pRu.PolarG(ga_h - imposed_axis_ya);
            CDMPunkt grRBD = tempPunktR.PolarL(imposed_axis_ya * scaleFactor).PolarG(imposed_axis_ya);
            CDMPunkt grRUP = crownPoint?.PolarG(ga_h);

            col.Add(pLu); col.Add(tempPunktL); col.Add(grLUP);
            if (RoadsData.RoadCSShape == RoadCrossSectionShape.crowned) col.Add(grRUP);
            col.Add(grRBD);
            col.Add(tempPunktR);
            col.Add(pRu);
            elem.DodajPolilinie(col, Core.Drawing.Options.brushObstaclesGauge, Core.Drawing.Options.lineThicknessObstacleThin / drawingLinesScale);

            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) CADdoc.AddPolyline_fromCDM(col, false, true, "DRPrzSkr-L", eWidth.G018, "DASHED");

            // The smallest Y is the outline's top. Both sides of the comparison are rounded to two
            // decimals so that Find can match it.
            double x2wlot = col.listaPkt.Min(b => b.Y);
            x2wlot = System.Math.Round(x2wlot, 2);
            // On a dual carriageway the left call sets topGaugePoint, and the right call replaces
            // it only when its own top has a smaller Y. The higher of the two is therefore kept.
            if (RoadsData.RoadTypeee == RoadType.singleCarriageway || topGaugePoint == null) topGaugePoint = col.listaPkt.Find(a => System.Math.Round(a.Y, 2) == x2wlot);
            else
            {
                if (leftRoad) topGaugePoint = col.listaPkt.Find(a => System.Math.Round(a.Y, 2) == x2wlot);
                else
                {
                    if (topGaugePoint != null && x2wlot < topGaugePoint.Y) topGaugePoint = col.listaPkt.Find(a => System.Math.Round(a.Y, 2) == x2wlot);
                }
            }
            // Generator top points are made relative to the offset and moved
            // DistanceGaugeSuperstructure towards smaller Y. TopObstaclePoints must already have
            // been created by GiveElementsToDraw.
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
            {
                TopObstaclePoints.Add(new CDMPunkt(grLUP.X - offsetX, grLUP.Y - offsetY - DistanceGaugeSuperstructure));
                if(RoadsData.RoadCSShape == RoadCrossSectionShape.crowned) TopObstaclePoints.Add(new CDMPunkt(grRUP.X - offsetX, grRUP.Y - offsetY - DistanceGaugeSuperstructure));
                TopObstaclePoints.Add(new CDMPunkt(grRBD.X - offsetX, grRBD.Y - offsetY - DistanceGaugeSuperstructure));
            }

            // Projekt
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddPolyline_fromCDM(col, false, true, "DRPrzSkr-L", eWidth.G018, "DASHED");
            }
        }

        /// <summary>
        /// On a dual carriageway, a straight line between the left carriageway's right corner and
        /// the right carriageway's left corner stands for the dividing strip.
        /// </summary>
        private void AddDividingStrip(ElementyDoNarysowania elem, SingleRoadData data)
        {
            if (RoadsData.RoadTypeee == RoadType.singleCarriageway) return;		// Rysujemy jak tylko dwa pasy...
            if (road_L_RightCorner == null || road_R_LeftCorner == null) return;

            elem.DodajLinie(road_L_RightCorner, road_R_LeftCorner, Core.Drawing.Options.brushObstaclesMain, Core.Drawing.Options.lineThicknessObstacle / drawingLinesScale);
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) CADdoc.AddLine_fromCDM(road_L_RightCorner, road_R_LeftCorner, true, "DRPrzTyp-L", eWidth.G050);

            // Projekt
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddLine_fromCDM(road_L_RightCorner, road_R_LeftCorner, true, "DRPrzTyp-L", eWidth.G050);
            }
        }

        /// <summary>
        /// Picks each shoulder's inner point. That is the sidewalk's outer end if that sidewalk
        /// exists, otherwise the road's outer corner, which is the right carriageway's corner on a
        /// dual road. This runs after the sidewalks so that their end points are set.
        /// </summary>
        private void ConsiderDrawingShoulders(ElementyDoNarysowania elem, SingleRoadData data, double scaleFactor)
        {
            if (!RoadsData.RoadIsConsidered && !SidewalkLeft.IsConsidered && !SidewalkRight.IsConsidered) return;		// Najwyższy może być tylko rów, więc nie rysujemy poboczy.

            CDMPunkt pSL = null;
            CDMPunkt pSR = null;
            if (SidewalkLeft.IsConsidered) pSL = sidewalk_L_endPoint;
            else
            {
                if (RoadsData.RoadIsConsidered) pSL = road_L_LeftCorner;
            }
            if (pSL != null) AddShoulder(elem, pSL, data, true, scaleFactor, ref shoulder_L_endPoint);

            if (SidewalkRight.IsConsidered) pSR = sidewalk_R_endPoint;
            else
            {
                if(RoadsData.RoadIsConsidered)
                {
                    if (RoadsData.RoadTypeee == RoadType.singleCarriageway) pSR = road_L_RightCorner;
                    else pSR = road_R_RightCorner;
                }                
            }
            if (pSR != null) AddShoulder(elem, pSR, data, false, scaleFactor, ref shoulder_R_endPoint);
        }

        /// <summary>
        /// Draws one shoulder from p1, a parameter that hides the p1 field, outward by PBL or PBP
        /// times scale. It drops by sPBL or sPBP over the unscaled width and returns its outer end;
        /// for example, PBL 1.25 at 6% drops 0.075. In BC_przeszkoda mode the left end goes to the
        /// front of the upper-section list and the right end to its back, which keeps the list
        /// ordered left to right.
        /// </summary>
        private void AddShoulder(ElementyDoNarysowania elem, CDMPunkt p1, SingleRoadData data, bool left, double scaleFactor, ref CDMPunkt shoulderEndPoint)
        {
            if (p1 == null || data == null) return;
            if (left)
            {
                CDMPunkt pleweTemp = p1;
                CDMPunkt pprzTemp;
                pprzTemp = p1.PolarL(data.PBL * scaleFactor).PolarD(Give_dy_fromInclination(RoadsData.sPBL, data.PBL));
                elem.DodajLinie(pprzTemp, pleweTemp, Core.Drawing.Options.brushObstaclesMain, Core.Drawing.Options.lineThicknessObstacle / drawingLinesScale);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    CADdoc.AddLine_fromCDM(pprzTemp, pleweTemp, true, "DRPrzTyp-L", eWidth.G050);
                    if (tempUpperSectionPointsForDWGpoprzeczki != null) tempUpperSectionPointsForDWGpoprzeczki.Insert(0, pprzTemp);
                }

                // Projekt
                if (CADgen != null && !definingObstacleDrawingMode)
                {
                    CADgen.AddLine_fromCDM(pprzTemp, pleweTemp, true, "DRPrzTyp-L", eWidth.G050);
                }

                shoulderEndPoint = pprzTemp;
                AddDimensions_shoulder(elem, pleweTemp, pprzTemp, data, true, scaleFactor);
            }
            else
            {
                CDMPunkt pleweTemp = p1;
                CDMPunkt pprzTemp;
                pprzTemp = p1.PolarP(data.PBP * scaleFactor).PolarD(Give_dy_fromInclination(RoadsData.sPBP, data.PBP));
                elem.DodajLinie(pleweTemp, pprzTemp, Core.Drawing.Options.brushObstaclesMain, Core.Drawing.Options.lineThicknessObstacle / drawingLinesScale);
                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda)
                {
                    CADdoc.AddLine_fromCDM(pleweTemp, pprzTemp, true, "DRPrzTyp-L", eWidth.G050);
                    if (tempUpperSectionPointsForDWGpoprzeczki != null) tempUpperSectionPointsForDWGpoprzeczki.Add(pprzTemp);
                }

                // Projekt
                if (CADgen != null && !definingObstacleDrawingMode)
                {
                    CADgen.AddLine_fromCDM(pleweTemp, pprzTemp, true, "DRPrzTyp-L", eWidth.G050);
                }

                shoulderEndPoint = pprzTemp;
                AddDimensions_shoulder(elem, pleweTemp, pprzTemp, data, false, scaleFactor);
            }
        }

        /// <summary>
        /// Each sidewalk starts at the road's outer corner, with that side's gauge distance as
        /// sidewalkDxAxis, or at p1 with 0 when no road is drawn. The sidewalk draws itself,
        /// returns its outer end and adds its points to the three temp lists through the refs.
        /// </summary>
        private void ConsiderDrawingSidewalks(ElementyDoNarysowania elem, SingleRoadData data, double scaleFactor)
        {
            if (!SidewalkLeft.IsConsidered && !SidewalkRight.IsConsidered) return;

            CDMPunkt pSL = null;
            CDMPunkt pSR = null;
            double sidewalkDxAxis = 0;
            if (SidewalkLeft.IsConsidered)
            {
                if (RoadsData.RoadIsConsidered) { pSL = road_L_LeftCorner; sidewalkDxAxis = GiveDistanceFromRoadEdgeToGauge(data, true, true); }
                else { pSL = p1; sidewalkDxAxis = 0; }
                if (pSL != null) SidewalkLeft.GiveElementsToDraw(elem, SidewalkLeftLayers, pSL, scaleFactor, definingObstacleDrawingMode, sidewalkDxAxis, 
                    CADdoc, CADgen, ref sidewalk_L_endPoint, ref tempBcDataForDrawing, ref tempUpperSectionPointsForDWGpoprzeczki, ref tempLowerSectionPointsForDWGpoprzeczki);
            }

            if (SidewalkRight.IsConsidered)
            {
                if (RoadsData.RoadIsConsidered)
                {
                    if (RoadsData.RoadTypeee == RoadType.singleCarriageway) { pSR = road_L_RightCorner; sidewalkDxAxis = GiveDistanceFromRoadEdgeToGauge(data, true, false); }
                    else { pSR = road_R_RightCorner; sidewalkDxAxis = GiveDistanceFromRoadEdgeToGauge(data, false, false); }
                }
                else { pSR=p1; sidewalkDxAxis = 0; }
                if (pSR != null) SidewalkRight.GiveElementsToDraw(elem, SidewalkRightLayers, pSR, scaleFactor, definingObstacleDrawingMode, sidewalkDxAxis, 
                    CADdoc, CADgen, ref sidewalk_R_endPoint, ref tempBcDataForDrawing, ref tempUpperSectionPointsForDWGpoprzeczki, ref tempLowerSectionPointsForDWGpoprzeczki);
            }
        }

        /// <summary>
        /// Each trench starts at GiveTrenchStartPoint and is given the grade line of its side, or
        /// p1 when there is no road. The trench is skipped when its start point is null.
        /// </summary>
        private void ConsiderDrawingTrenches(ElementyDoNarysowania elem, double scaleFactor)
        {
            if (!TrenchLeft.IsConsidered && !TrenchRight.IsConsidered) return;

            CDMPunkt pStartingL = null, pStartingR = null;

            if (TrenchLeft.IsConsidered)
            {
                pStartingL = GiveTrenchStartPoint(true);
                CDMPunkt gradeLinePoint = RoadsData.RoadIsConsidered ? road_gradeLine_L : p1;
                if (pStartingL != null) TrenchLeft.GiveElementsToDraw(elem, gradeLinePoint, pStartingL, scaleFactor, CADdoc, CADgen, definingObstacleDrawingMode);
            }
            if (TrenchRight.IsConsidered)
            {
                pStartingR = GiveTrenchStartPoint(false);
                // A single carriageway has only the left grade line, so the right trench uses it
                // too; on a dual road the right trench uses the right grade line.
                CDMPunkt gradeLinePoint = RoadsData.RoadIsConsidered ? RoadsData.RoadTypeee==RoadType.singleCarriageway ?  road_gradeLine_L : road_gradeLine_R : p1;
                if (pStartingR != null) TrenchRight.GiveElementsToDraw(elem, gradeLinePoint, pStartingR, scaleFactor, CADdoc, CADgen, definingObstacleDrawingMode);
            }
        }

        public CDMPunkt GiveTrenchStartPoint(bool left)
        {
            if (left)
            {
                // Returns the shoulder end whenever a sidewalk or the road exists on that side,
                // otherwise p1. That shoulder end is whatever the last shoulder drawing stored.
                if (SidewalkLeft.IsConsidered || (!SidewalkLeft.IsConsidered && RoadsData.RoadIsConsidered)) return shoulder_L_endPoint;
                else return p1;
            }
            else
            {
                if (SidewalkRight.IsConsidered || (!SidewalkRight.IsConsidered && RoadsData.RoadIsConsidered)) return shoulder_R_endPoint;
                else return p1;
            }
        }

        /// <summary>
        /// Draws the obstacle axis through axisP from 6 above to 3 below. Outside defining mode it
        /// adds a short line higher up and the RouteKm text with no decimals. BC_przeszkoda mode
        /// gets a centre line from 0.5 above to 1 below; the generator document gets one from 2.5
        /// above, plus the Name text turned 90.
        /// </summary>
        private void AddObstacleAxisLine(ElementyDoNarysowania elem, CDMPunkt axisP)
        {
            // Linia pomocnicza (tak, jak we wbudowanych przyczółkach czy filarach.
            CDMPunkt axisPminimal = axisP.PolarG(6);
            // Dash settings scale with drawingLinesScale, and roadOds sets one of them.
            elem.DodajLinieOsiowa(axisPminimal, axisP.PolarD(3), Core.Drawing.Options.brushObstaclesAxis,
                BridgeVarGen.Core.Drawing.Options.lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 0.5, 
                drawingLinesScale * roadOds, drawingLinesScale * 0.25);
            if (!definingObstacleDrawingMode)
            {
                elem.DodajLinie(axisPminimal.PolarG(2), axisPminimal.PolarG(6), Core.Drawing.Options.brushObstaclesAxis, BridgeVarGen.Core.Drawing.Options.lineThicknessObstacleAxis /
                    (1.5 * drawingLinesScale), 1, 2);
                elem.DodajTekst(axisPminimal.PolarG(7).PolarP(0.5), Core.Drawing.Options.brushObstaclesAxis, 
                    System.Windows.Media.Brushes.Transparent, Brushes.Transparent, 1, 8, String.Format("{0:F0}", RouteKm), 50, 16, Align.L, 0, HorizontalAlignment.Left);
            }

            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda) CADdoc.AddLine_fromCDM(axisP.PolarG(0.5), axisP.PolarD(1), true, "DRPrzTyp-L", eWidth.G025, "CENTER2");

            // Projekt
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddLine_fromCDM(axisP.PolarG(2.5), axisP.PolarD(1), true, "DRPrzTyp-L", eWidth.G025, "CENTER2");
                if (!string.IsNullOrEmpty(Name)) CADgen.AddText_fromCDM(Name, axisP.PolarL(0.15).PolarG(1), true, eWidth.G025, 90, MeasurementMode.EnumWidth, 
                    TextHorizontalJustification.Left, "DRPrzTyp-T", eWidth.G035, 0.8, false);
            }
        }

        /// <summary>
        /// Shows the superstructure level DistanceGaugeSuperstructure above the highest obstacle
        /// point; only in generator mode.
        /// </summary>
        private void AddSuperstructureLine(ElementyDoNarysowania elem)
        {
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && maxHeightPoint != null)
            {
                CDMPunkt newSupLinePnt = maxHeightPoint.PolarG(DistanceGaugeSuperstructure);
                elem.DodajLiniePrzerywana(newSupLinePnt.PolarL(3),newSupLinePnt.PolarP(3),Core.Drawing.Options.brushObstaclesSuperstructure,
                    BridgeVarGen.Core.Drawing.Options.lineThicknessObstacleAxis/drawingLinesScale,
                    drawingLinesScale*0.7, drawingLinesScale*0.3);
                if(definingObstacleDrawingMode)
                elem.DodajWymiar(maxHeightPoint, newSupLinePnt, KierOdsuniecia.Top, maxHeightPoint.PolarP(1.5), System.Windows.Media.Brushes.Black, "SUN", $"{DistanceGaugeSuperstructure:F2}",
                    true, 2, Core.Drawing.Options.obstacleDimsOpacity, 12, shortLabW);
            }
        }

        /// <summary>
        /// The inclination is in percent and only the size of dX counts: 2.5 over −4 gives 0.1, and
        /// −2.5 over 4 gives −0.1.
        /// </summary>
        private double Give_dy_fromInclination(double incl, double dX)
        {
            return incl * 0.01 * System.Math.Abs(dX);
        }      

        /// <summary>
        /// Returns the vertical step for a horizontal run dx starting at pL. On a dual or
        /// single-slope section it is the side's slope: RoadInclination_L_L for left,
        /// RoadInclination_R otherwise. On the remaining case, a crowned section, it uses the left
        /// slope up to the crown and the negated right slope beyond it. Returns 0 without pL or
        /// crownPoint.
        /// </summary>
        private double Give_dy_fromInclination_forLanesDims(double dx, bool left, CDMPunkt pL)
        {
            if (RoadsData.RoadTypeee == RoadType.dualCarriageway || (RoadsData.RoadTypeee == RoadType.singleCarriageway && RoadsData.RoadCSShape == RoadCrossSectionShape.singleCrossSlope))
            {
                double incTemp = left ? RoadsData.RoadInclination_L_L : RoadsData.RoadInclination_R;
                return Give_dy_fromInclination(incTemp, dx);
            }
            else
            {
                // Jednojezdniowy z daszkiem (dx jest w zasięgu - rys jest dodawany w drodze).
                // crownPoint is not null jesli RoadsData.RoadCSShape == RoadCrossSectionShape.crowned
                if (pL == null || crownPoint == null) return 0;

                double dy = 0;
                double pLx = pL.X;
                double pXx = pLx + dx;
                if (pXx <= crownPoint.X)
                {
                    // Cały po lewej
                    double inclinationTemp = RoadsData.RoadInclination_L_L;
                    return Give_dy_fromInclination(inclinationTemp, dx);
                }
                else if(pLx >= crownPoint.X)
                {
                    // Cały po prawej
                    double inclinationTemp = -RoadsData.RoadInclination_L_R;
                    return Give_dy_fromInclination(inclinationTemp, dx);
                }
                else
                {
                    // Przekroczona oś zwierciadła, spadek w obie strony
                    double dxL = crownPoint.X - pLx;
                    double dxR = pXx - crownPoint.X;

                    double inclinationL = RoadsData.RoadInclination_L_L; // % left slope
                    double inclinationR = -RoadsData.RoadInclination_L_R; // negative because going down on right side

                    dy = Give_dy_fromInclination(inclinationL, dxL) + Give_dy_fromInclination(inclinationR, dxR);
                    return dy;
                }
            }
        }
    }
}
