/*
 * Draws the road itself when RoadsData.RoadIsConsidered is set. There are two layouts: a single
 * carriageway starting at p1 with a crowned or single-slope section, or two single-slope
 * carriageways placed either side of p1 with a dividing strip between them. Each carriageway's
 * gauge outline and the axis line follow. The corner fields filled here are read afterwards by the
 * sidewalk, shoulder, trench and dimension steps.
 */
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
        private void ConsiderDrawingRoad(ElementyDoNarysowania elem, SingleRoadData data, double scaleFactor, double offsetX, double offsetY)
        {
            if (RoadsData.RoadIsConsidered)
            {
                if (RoadsData.RoadTypeee == RoadType.singleCarriageway)
                {
                    road_gradeLine_L = p1;
                    road_gradeLine_R = null;
                    if (RoadsData.RoadCSShape == RoadCrossSectionShape.crowned) AddRoad_crownedCS(elem, road_gradeLine_L, scaleFactor, ref road_L_LeftCorner, ref road_L_RightCorner);
                    else AddRoad_singleSlopeCS(elem, road_gradeLine_L, true, scaleFactor, ref road_L_LeftCorner, ref road_L_RightCorner);
                    AddGauge(elem, data, true, scaleFactor, offsetX, offsetY);
                }
                else
                {
                    road_gradeLine_L = p1.PolarL((0.5 * data.PDZ + RoadsData.RoadProfileLineDx_L) * scaleFactor);
                    road_gradeLine_R = p1.PolarP((0.5 * data.PDZ + RoadsData.RoadProfileLineDx_R) * scaleFactor);
                    AddRoad_singleSlopeCS(elem, road_gradeLine_L, true, scaleFactor, ref road_L_LeftCorner, ref road_L_RightCorner);
                    AddRoad_singleSlopeCS(elem, road_gradeLine_R, false, scaleFactor, ref road_R_LeftCorner, ref road_R_RightCorner);
                    // AddGauge reads the corners that the carriageway calls above have just
                    // stored, so it has to come after them.
                    AddGauge(elem, data, true, scaleFactor, offsetX, offsetY);
                    AddGauge(elem, data, false, scaleFactor, offsetX, offsetY);
                    AddDividingStrip(elem, data);
                }
                AddObstacleAxisLine(elem, p1);
            }
            else SetDims12LevelsInOptions();
        }
    }
}
