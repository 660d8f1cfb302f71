/*
 * Builds the point lists the bridge generator uses to place supports and to check superstructure
 * height, plus two small output helpers. Each point is shifted back by the drawing offset, so the
 * lists are relative to the obstacle origin. The bottom list is rebuilt left to right from trench,
 * shoulder and carriageway points stored by the last drawing pass. The top list, started by
 * AddGauge, gets one more point at each end for a considered trench. Both fill methods therefore
 * have to run after the road, shoulders and trenches are drawn.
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
        /// <summary>
        /// The order is left terrain, left trench bottom, left shoulder end, carriageway corners,
        /// right shoulder end, right trench bottom, right terrain. Points that are not set are
        /// skipped, and the right carriageway's corners count only on a dual carriageway.
        /// </summary>
        public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY)
        {
            this.BottomObstaclePoints = new List<CDMPunkt>();
            // Road and shoulder points get this 1 added to Y; trench points do not.
            double addingValueToPoints = 1;
            // Najpierw lewy rów.
            if (TrenchLeft != null && TrenchLeft.IsConsidered)
            {
                this.BottomObstaclePoints.Add(new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX, TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY));
                this.BottomObstaclePoints.Add(new CDMPunkt(TrenchLeft.TrenchBottomPoint.X - offsetX, TrenchLeft.TrenchBottomPoint.Y - offsetY));
            }

            if (shoulder_L_endPoint != null) this.BottomObstaclePoints.Add(new CDMPunkt(shoulder_L_endPoint.X - offsetX, shoulder_L_endPoint.Y - offsetY+ addingValueToPoints));
            
            if (road_L_LeftCorner != null) this.BottomObstaclePoints.Add(new CDMPunkt(road_L_LeftCorner.X - offsetX, road_L_LeftCorner.Y - offsetY + addingValueToPoints));
            if (road_L_RightCorner != null) this.BottomObstaclePoints.Add(new CDMPunkt(road_L_RightCorner.X - offsetX, road_L_RightCorner.Y - offsetY + addingValueToPoints));
           
            if(RoadsData.RoadTypeee == RoadType.dualCarriageway)
            {
                if (road_R_LeftCorner != null) this.BottomObstaclePoints.Add(new CDMPunkt(road_R_LeftCorner.X - offsetX, road_R_LeftCorner.Y - offsetY + addingValueToPoints));
                if (road_R_RightCorner != null) this.BottomObstaclePoints.Add(new CDMPunkt(road_R_RightCorner.X - offsetX, road_R_RightCorner.Y - offsetY + addingValueToPoints));
            }

            if (shoulder_R_endPoint != null) this.BottomObstaclePoints.Add(new CDMPunkt(shoulder_R_endPoint.X - offsetX, shoulder_R_endPoint.Y - offsetY + addingValueToPoints));
            
            if (TrenchRight != null && TrenchRight.IsConsidered)
            {
                this.BottomObstaclePoints.Add(new CDMPunkt(TrenchRight.TrenchBottomPoint.X - offsetX, TrenchRight.TrenchBottomPoint.Y - offsetY));
                this.BottomObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX, TrenchRight.TerrainBehindTrenchPoint.Y - offsetY));
            }
        }

        public void FillTrenchTopPointsIfNeededForSupersctructureHeightAnalysis(double offsetX, double offsetY)
        {
            // With fewer than two gauge points in the list, nothing is added.
            if (this.TopObstaclePoints == null || this.TopObstaclePoints.Count < 2) return;

            if(TrenchLeft != null && TrenchLeft.IsConsidered)
            {
                CDMPunkt TopObPoint = this.TopObstaclePoints[0];
                // If the terrain point has a smaller Y than the first top point, it is taken and
                // moved a further DistanceGaugeSuperstructure to smaller Y. Otherwise the new
                // point takes the first point's Y at the terrain X. For example, with first Y −4.5
                // and distance 0.5, terrain −6 gives −6.5 and terrain −2 gives −4.5.
                if(TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY < TopObPoint.Y)
                this.TopObstaclePoints.Insert(0, new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX, TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY - DistanceGaugeSuperstructure));
                else this.TopObstaclePoints.Insert(0, new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX, TopObPoint.Y));
            }
            if (TrenchRight != null && TrenchRight.IsConsidered)
            {
                // The same rule applies on the right side, compared against the last point and
                // appended at the end.
                CDMPunkt TopObPoint = this.TopObstaclePoints.Last();
                if (TrenchRight.TerrainBehindTrenchPoint.Y - offsetY < TopObPoint.Y)
                    this.TopObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX, TrenchRight.TerrainBehindTrenchPoint.Y - offsetY - DistanceGaugeSuperstructure));
                else this.TopObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX, TopObPoint.Y));
            }
        }

        private List<List<string>> PrepareTestDataToSaveToCSV(List<CDMPunkt> list)
        {
            List<List<string>> result = new List<List<string>>();
            if(list != null)
            {
                foreach (CDMPunkt p in list)
                {
                    // Each point becomes two strings with three decimals, formatted in the current
                    // culture. A null list gives an empty result.
                    result.Add(new List<string> { p.X.ToString("F3"), p.Y.ToString("F3") });
                }
            }

            return result;
        }

        public void SaveJsonFileForCadDrawing(string filePath)
        {
            // Does nothing when CADdoc was never created.
            CADdoc?.SaveToJson(filePath);
        }
    }
}
