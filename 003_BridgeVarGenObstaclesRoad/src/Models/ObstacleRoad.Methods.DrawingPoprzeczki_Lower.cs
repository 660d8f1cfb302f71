/*
 * Builds the lower outline of the section for the BC drawing from bottom corner points tagged
 * during drawing, with IDs such as SLL, RLL and RRR. It handles the left sidewalk, the road and
 * the right sidewalk in turn, taking each part's bottom corners. Each end is joined up to the
 * upper surface through a vertical cut. The parts are joined left to right and passed through
 * HelpMet.RemoveLoops. Both temp section lists must be filled by the same drawing pass, so this
 * runs after the road, sidewalks and shoulders are drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using BridgeVarGen.Core;
using LC_CDM;
using LC_DWGJson.Document;
using LC_DWGJson.Helpers;
using LC_Szkicowniki;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public partial class ObstacleRoad
    {
        private List<CDMPunkt> GivePreparedTotalPointListForBCpoprzeczki_Lower()
        {
            List<CDMPunkt> result = new List<CDMPunkt>();
            // If either list is empty, nothing usable was drawn, so an empty outline is returned.
            if (tempLowerSectionPointsForDWGpoprzeczki == null || tempLowerSectionPointsForDWGpoprzeczki.Count == 0) return result;
            if (tempUpperSectionPointsForDWGpoprzeczki == null || tempUpperSectionPointsForDWGpoprzeczki.Count == 0) return result;

            // Osobne listy dla lewej i prawej strony
            List<CDMPunkt> leftPart = new List<CDMPunkt>();
            CDMPunkt sk_l1_pnt = tempLowerSectionPointsForDWGpoprzeczki.Find(a => a.ID == "SLL");
            if (SidewalkLeft.IsConsidered && sk_l1_pnt != null)
            {
                // Only the leftmost part starts from the upper point before the cut, so the
                // outline begins on the surface.
                AddSinglePointsToListForBCpoprzeczki_Lower(sk_l1_pnt, null, ref leftPart, true, false,true);
                leftPart.Add(sk_l1_pnt);
                AddSinglePointsToListForBCpoprzeczki_Lower(null, "SLR", ref leftPart, false, false,false);
            }

            List<CDMPunkt> currentLowerPart = new List<CDMPunkt>();
            CDMPunkt joz_l1_pnt = tempLowerSectionPointsForDWGpoprzeczki.Find(a => a.ID == "RLL");
            if (RoadsData.RoadIsConsidered && joz_l1_pnt != null)
            {
                // The road reaches back to that upper point only when no left sidewalk comes
                // before it.
                AddSinglePointsToListForBCpoprzeczki_Lower(joz_l1_pnt, null, ref currentLowerPart, !SidewalkLeft.IsConsidered, false,true);
                currentLowerPart.Add(joz_l1_pnt);
                AddSinglePointsToListForBCpoprzeczki_Lower(null, "RLR", ref currentLowerPart, false, false,false);
                // The right carriageway is added only for a dual carriageway with a positive
                // JPtotalWidth. Its outer end runs on to the next upper point only when no right
                // sidewalk follows.
                if (RoadsData.RoadTypeee == RoadType.dualCarriageway && RoadsData.CurrentRoadData?.JPtotalWidth > 0)
                {
                    CDMPunkt joz_p1_pnt = tempLowerSectionPointsForDWGpoprzeczki.Find(a => a.ID == "RRL");
                    AddSinglePointsToListForBCpoprzeczki_Lower(joz_p1_pnt, null, ref currentLowerPart, false, false,true);
                    currentLowerPart.Add(joz_p1_pnt);
                    AddSinglePointsToListForBCpoprzeczki_Lower(null, "RRR", ref currentLowerPart, false, !SidewalkRight.IsConsidered, false, !SidewalkRight.IsConsidered);
                }
            }

            List<CDMPunkt> rightPart = new List<CDMPunkt>();
            CDMPunkt sk_p1_pnt = tempLowerSectionPointsForDWGpoprzeczki.Find(a => a.ID == "SRL");
            if (SidewalkRight.IsConsidered && sk_p1_pnt != null)
            {
                AddSinglePointsToListForBCpoprzeczki_Lower(sk_p1_pnt, null, ref rightPart, false, false,true);
                rightPart.Add(sk_p1_pnt);
                // The last part also ends on the last upper point, unless that point shares the
                // next point's X.
                AddSinglePointsToListForBCpoprzeczki_Lower(null, "SRR", ref rightPart, false, true, false,true);
            }

            result.AddRange(leftPart);
            result.AddRange(currentLowerPart);
            result.AddRange(rightPart);

            List<CDMPunkt> finalResult = HelpMet.RemoveLoops(result);

            return finalResult;
        }
        /// <summary>
        /// Appends one end of a lower part. With leftSide true the low point is not added here,
        /// because the caller adds it next, so the list reads surface, cut, low point. With
        /// leftSide false it reads low point, cut, surface. The cut is where the line from the low
        /// point towards PolarG(5) meets the line between the upper points that
        /// HelpMet.FindNearestCDMPunktByX finds on either side of its X. addPrev and addNext also
        /// add those upper points.
        /// </summary>
        private void AddSinglePointsToListForBCpoprzeczki_Lower(CDMPunkt punkt, string pointID, ref List<CDMPunkt> lista, 
            bool addPrev, bool addNext, bool leftSide, bool forceAddingLast = false)
        {
            CDMPunkt newLowPoint = punkt != null ? punkt : tempLowerSectionPointsForDWGpoprzeczki.Find(a => a.ID == pointID);
            if(!leftSide) lista.Add(newLowPoint);
            CDMPunkt prevCutPoint = HelpMet.FindNearestCDMPunktByX(tempUpperSectionPointsForDWGpoprzeczki, newLowPoint.X, true);
            CDMPunkt nextCutPoint = HelpMet.FindNearestCDMPunktByX(tempUpperSectionPointsForDWGpoprzeczki, newLowPoint.X, false);

            if (prevCutPoint != null && nextCutPoint != null)
            {
                if (addPrev) lista.Add(prevCutPoint);
                CDMPunkt cutPoint = CDM.PunktPrzecieciaDwochProstych(newLowPoint, newLowPoint.PolarG(5), prevCutPoint, nextCutPoint, 3);
                if (cutPoint != null) lista.Add(cutPoint);
                if (addNext)
                {
                    // The next point is skipped when it matches the cut's X to three decimals, so
                    // no double vertex is written.
                    if (cutPoint == null || System.Math.Round(cutPoint.X,3)!=System.Math.Round(nextCutPoint.X,3)) lista.Add(nextCutPoint);

                    if (forceAddingLast)
                    {
                        CDMPunkt tempSection = tempUpperSectionPointsForDWGpoprzeczki.LastOrDefault();
                        if (tempSection != null && System.Math.Round(tempSection.X, 3) != System.Math.Round(nextCutPoint.X, 3))
                            lista.Add(tempSection);
                    }
                }
            }
            else
            {
                // Without both neighbours there is no cut. The left end takes the next point and
                // the right end the previous one, if found.
                if (leftSide && nextCutPoint != null) lista.Add(nextCutPoint);
                if (!leftSide && prevCutPoint != null) lista.Add(prevCutPoint);
            }
        }
    }
}
