/*
 * Converts a deserialized BC DTO into a new GeneratorModel. Map copies the object name, road
 * class, widths and equipment counts into the initial data, appends road and terrain points when
 * those collections exist, turns the chainage ranges into percentage bounds on the levels, and
 * then builds the obstacles. Obstacle heights are looked up in the terrain points, so points must
 * be loaded before MapObstacles runs. Finally the obstacles and the outer range kmSta1 to kmEnd2
 * go to the top view map.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.CoreValidation;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Models;
using BridgeVarGen.Obstacles.Road.Models;
using BridgeVarGen.Obstacles.Railway.Models;
using BridgeVarGen.Obstacles.River.Models;
using BridgeVarGen.Obstacles.Canyon.Models;
using BridgeVarGen.Obstacles.Others.Models;
using LC_CDM;
using System;
using System.Linq;

namespace BridgeVarGen.Services
{
    public class JsonBcMapper
    {
        public static GeneratorModel Map(JsonBcDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));

            var model = new GeneratorModel();

            // InitialData
            model.initialData.BridgeName = dto.NazwaObiektu;
            model.initialData.CurrentRoadClass = dto.KategoriaDrogi;
            // ZabudowaPomostu and Zakresy are dereferenced without a check, so the file must
            // contain both.
            model.initialData.TotalWidth = dto.ZabudowaPomostu.BZab;
            model.initialData.InitialRouteKm = dto.Zakresy.kmSta1;

            model.initialData.BridgeRoadWidth = dto.ZabudowaPomostu.BJez;
            model.initialData.BridgeSidewalksWidth = dto.ZabudowaPomostu.BKap;

            model.initialData.NrOfBarriers = dto.ZabudowaPomostu.nBar;
            model.initialData.NrOfHandBarriers = dto.ZabudowaPomostu.nBPo;
            model.initialData.NrOfBalustrades = dto.ZabudowaPomostu.nBal;
            model.initialData.NrOfAcousticScreens = dto.ZabudowaPomostu.nEkr;

            // Points
            if (model.levels.RoadLinePoints != null)
            {
                // Each point entry needs at least two numbers; a shorter one throws when indexed.
                foreach (var p in dto.PktNiw)
                {
                    var punkt = new CDMPunkt(p[0], p[1]);
                    model.levels.RoadLinePoints.Add(punkt);
                }

                model.levels.RoadLineAlreadyLoaded = true;
            }

            if (model.levels.TerrainLinePoints != null)
            {
                foreach (var p in dto.PktTer)
                {
                    var punkt = new CDMPunkt(p[0], p[1]);
                    model.levels.TerrainLinePoints.Add(punkt);
                }

                model.levels.TerrainLineAlreadyLoaded = true;
            }

            // Zakresy
            Pass_Zakresy_toLevels(dto, model);

            // Only the obstacle list is guarded, and only after points and ranges have already
            // been copied into the model.
            Guard.NotNull(dto.Przeszkody,"ERR_NULL_REFERENCE","Przeszkody z pliku *.json są nullem",true);

            // Obstacles
            MapObstacles(dto, model);

            model.topViewMap.PassDataFromBC(model.obstacles.ObstaclesList.ToList(),
                                            dto.Zakresy.kmSta1,
                                            dto.Zakresy.kmEnd2);

            return model;
        }

        /// <summary>
        /// Turns the inner chainages into integer percentages of the full range for the levels' P1
        /// bounds. Example: kmSta1 0, kmSta2 12.5, kmEnd1 87.3, kmEnd2 100 gives a length of 100, a
        /// start of floor(12.5) = 12 and an end of floor(87.3) + 1 = 88. kmEnd2 must differ from
        /// kmSta1, or the ratios are not finite.
        /// </summary>
        private static void Pass_Zakresy_toLevels(JsonBcDto dto, GeneratorModel model)
        {
            double totalLength = dto.Zakresy.kmEnd2 - dto.Zakresy.kmSta1;

            int Pocz_p1 = (int)Math.Floor(((dto.Zakresy.kmSta2 - dto.Zakresy.kmSta1) / totalLength) * 100);
            if (Pocz_p1 < 0)
                Pocz_p1 = 0;

            double kmEndDifference = (dto.Zakresy.kmEnd1 - dto.Zakresy.kmSta1);
            double mapSegment = kmEndDifference / totalLength;
            double rawPoint = mapSegment * 100;
            // Adding 1 puts the end past the inner chainage even when it falls on a whole percent:
            // 87.0 also gives 88.
            int Kon_p1 = (int)Math.Floor(rawPoint) + 1;

            if (Kon_p1 > 100)
                Kon_p1 = 100;

            model.levels.SetP1MinMaxRangesFromBCFile(Pocz_p1, Kon_p1);
        }

        /// <summary>
        /// Builds one obstacle per DTO entry in file order, numbered from 1, with a height taken
        /// from the terrain line at the obstacle's chainage.
        /// </summary>
        private static void MapObstacles(JsonBcDto dto, GeneratorModel model)
        {
            int index = 1;

            foreach (var ob in dto.Przeszkody)
            {
                double y = 0;

                if (model.levels.TerrainLinePoints != null)
                {
                    var left = HelpMet.FindNearestCDMPunktByX(
                        model.levels.TerrainLinePoints.listaPkt,
                        ob.Km,
                        true);

                    var right = HelpMet.FindNearestCDMPunktByX(
                        model.levels.TerrainLinePoints.listaPkt,
                        ob.Km,
                        false);

                    // The height is the Y of CDM.Symetria applied to the nearest terrain points
                    // returned for the true and false flags, rounded to 2 decimals; if either
                    // lookup returns null it stays 0.
                    if (left != null && right != null)
                        y = Math.Round(CDM.Symetria(left, right).Y, 2);
                    else
                        y = 0;
                }
                else
                {
                    y = 0;
                }

                IObstacle newObs;

                // Type names are matched exactly and case-sensitively; both spellings of the
                // network type map to Others, and an unknown or null type falls back to Others as
                // well.
                switch (ob.Type)
                {
                    case "Droga":

                        int scale = 7;

                        newObs = new ObstacleRoad(
                            index,
                            ob.Name,
                            ob.Km,
                            ob.Angle,
                            y,
                            scale
                        );
                        break;

                    case "Kolej":
                        newObs = new ObstacleRailway(index, ob.Name, ob.Km, ob.Angle, y);
                        break;

                    case "Ciek":
                        newObs = new ObstacleRiver(index, ob.Name, ob.Km, ob.Angle, y);
                        break;

                    case "Jar":
                        newObs = new ObstacleCanyon(index, ob.Name, ob.Km, ob.Angle, y);
                        break;

                    case "Inne":
                    case "Siec":
                    case "Sieć":
                        newObs = new ObstacleOthers(index, ob.Name, ob.Km, ob.Angle, y);
                        break;

                    default:
                        newObs = new ObstacleOthers(index, ob.Name, ob.Km, ob.Angle, y);
                        break;
                }

                model.obstacles.ObstaclesList.Add(newObs);
                index++;
            }
        }
    }
}
