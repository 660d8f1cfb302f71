/*
 * Stores the road and terrain lines as point collections whose X is a route kilometre, plus a
 * permitted kilometre window for P1. The window is held twice: as percentages of the road line's
 * span in P1_minRange and P1_maxRange, and as whole kilometres in P1_minKM and P1_maxKM.
 * CalculateP1MinMaxKM derives the kilometres from the percentages.
 */
using BridgeVarGen.Core.Models;
using LC_CDM;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BridgeVarGen.Models
{
    public class Levels : INotifyPropertyChanged
    {
        public CDMKolekcjaPunktow RoadLinePoints { get; set; }
        public CDMKolekcjaPunktow TerrainLinePoints { get; set; }
        public bool RoadLineAlreadyLoaded { get; set; }
        public bool TerrainLineAlreadyLoaded { get; set; }
        public int P1_minKM { get; set; }
        public int P1_maxKM { get; set; }
        /// <summary>
        /// Percentages of the road line's X span, measured from its first point; they are 0 and 100
        /// by default.
        /// </summary>
        public int P1_minRange { get; set; }
        public int P1_maxRange { get; set; }
        public OuterSupportsTerrainDefinition TerrainDefForOuterSup { get; set; }
        public double DesignedTerrainLevel_left { get; set; }
        public double DesignedTerrainLevel_right { get; set; }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        public Levels()
        {
            P1_minRange = 0;
            P1_maxRange = 100;

            RoadLinePoints = new ();
            TerrainLinePoints = new ();
            TerrainDefForOuterSup = OuterSupportsTerrainDefinition.obstaclesLevel;
        }
        /// <summary>
        /// This constructor sets only the ranges and kilometre bounds; the point collections stay
        /// null until they are assigned.
        /// </summary>
        public Levels(int minKM, int maxKM)
        {
            P1_minRange = 0;
            P1_maxRange = 100;
            P1_minKM = minKM;
            P1_maxKM = maxKM;
        }

        public static Levels CreateTestData()
        {
            Levels data = new(minKM: 10500, maxKM: 10700);

            CDMKolekcjaPunktow RoadLinePoints = new();
            RoadLinePoints.Add(new CDMPunkt(10500, 99.00));
            RoadLinePoints.Add(new CDMPunkt(10700, 102.00));

            CDMKolekcjaPunktow TerrainLinePoints = new();
            TerrainLinePoints.Add(new CDMPunkt(10500, 97.00));
            TerrainLinePoints.Add(new CDMPunkt(10513.56, 93.47));
            TerrainLinePoints.Add(new CDMPunkt(10527.56, 91.58));
            TerrainLinePoints.Add(new CDMPunkt(10551.77, 91.71));
            TerrainLinePoints.Add(new CDMPunkt(10580.08, 94.57));
            TerrainLinePoints.Add(new CDMPunkt(10588, 97.00));
            TerrainLinePoints.Add(new CDMPunkt(10606.71, 97.00));
            TerrainLinePoints.Add(new CDMPunkt(10625.61, 91.82));
            TerrainLinePoints.Add(new CDMPunkt(10646.92, 91.82));
            TerrainLinePoints.Add(new CDMPunkt(10663.45, 93.17));
            TerrainLinePoints.Add(new CDMPunkt(10700.00, 100.00));

            data.RoadLinePoints = RoadLinePoints;
            data.TerrainLinePoints = TerrainLinePoints;
            data.RoadLineAlreadyLoaded = true;
            data.TerrainLineAlreadyLoaded = true;

            data.DesignedTerrainLevel_left = 94;
            data.DesignedTerrainLevel_right = 96;
            return data;
        }


        public int CalculateP1MinMaxKM(bool min)
        {
            // Without a loaded road line of at least two points there is nothing to scale, so 0 is
            // returned.
            if(!RoadLineAlreadyLoaded || RoadLinePoints == null || RoadLinePoints?.Count < 2) { return 0; }

            // if nontrivial:
            double val0_start = RoadLinePoints.listaPkt[0].X;
            int result = 0;

            // borders of road line. P1 cannot have a KMperon outsite these.
            double bordLeft = RoadLinePoints.listaPkt[0].X;
            // Only the first and last points set the span; the points between them are not read.
            double bordRight = RoadLinePoints.listaPkt.Last().X;

            if (min)
            {
                // Example: a road line from 10500.4 to 10700 with P1_minRange 0 gives
                // Floor(10500.4) = 10500. That is below the left border, so the result becomes
                // 10501, the first whole kilometre inside the line.
                result = (int)Math.Floor(val0_start + P1_minRange * 0.01 * (bordRight - bordLeft));
                if (result < bordLeft) { result = (int)bordLeft + 1; }
            }
            else
            {
                // Example: P1_maxRange 100 on a line from 10500 to 10700 gives Floor(10700) =
                // 10700. The clamp applies only when the range exceeds 100, and it truncates
                // bordRight to an integer.
                result = (int)Math.Floor(val0_start + P1_maxRange * 0.01 * (bordRight - bordLeft));
                if (result > bordRight) { result = (int)bordRight; }
            }
            return result;
        }

        public void SetP1MinMaxRangesFromBCFile(int P1min, int P1max)
        {
            // The ranges are stored first because CalculateP1MinMaxKM reads them; the kilometre
            // bounds are then recomputed from the current road line.
            P1_minRange = P1min;
            P1_maxRange = P1max;

            P1_minKM = CalculateP1MinMaxKM(true);
            P1_maxKM = CalculateP1MinMaxKM(false);
        }

        void NotifyChange([CallerMemberName] string propertyChange = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyChange)); } }
    }
}
