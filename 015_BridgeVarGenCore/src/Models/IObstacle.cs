/*
 * Defines what every obstacle model must expose: number, id and name; obstacle type; placement
 * values such as route km, angle and altitude; bottom and top point lists; drawing mode and line
 * scale; and a read-only results object. It also requires methods that calculate results, fill
 * support-height points from offsets, and build drawable elements for a canvas.
 */
using System;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System.Collections.Generic;

namespace BridgeVarGen.Core.Models
{
    public interface IObstacle
    {
        int Nr { get; set; }
        Guid Id { get; set; }
        string Name { get; set; }
        ObstacleType ObstacleType { get; set; }
        double DistanceGaugeSuperstructure { get; set; }
        double ObstacleAngle { get; set; }
        double RouteKm { get; set; }
        double AbsoluteAltitude { get; set; }
        bool definingObstacleDrawingMode { get; set; }
        double drawingLinesScale { get; set; }
        List<CDMPunkt> BottomObstaclePoints { get; set; }
        List<CDMPunkt> TopObstaclePoints { get; set; }
        ObstacleResults Results { get; }

        /// <summary>
        /// The trailing scale factor and offsets default to 0, so callers may leave them out.
        /// </summary>
        public ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY, Skala scale, Jednostki units, bool definingObstacle, CadDocument CAD, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0);

        void CalculateResults();
        void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY);
    }
}
