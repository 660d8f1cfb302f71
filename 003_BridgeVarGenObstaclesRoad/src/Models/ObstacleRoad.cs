/*
 * Holds the road obstacle's state: its working mode, the road data with optional sidewalks,
 * trenches and layer sets, and the two CAD documents. It also holds the points that each drawing
 * pass leaves behind for dimensions, results and later passes. The constructors prepare the object
 * for BC editing, generator use or test data. CopyToOriginal writes this object's settings into
 * another instance, part by part. CalculateResults turns the road data into width results and,
 * from the last drawn gauge and trench points, the maximum obstacle height.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Road.Models.Layers;
using LC_CDM;
using LC_DWGJson;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using BridgeVarGen.Core;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public partial class ObstacleRoad : Core.Models.ObstacleBase, Core.Models.ICopyable<ObstacleRoad>
    {
        /// <summary>
        /// Decides what drawing writes: BC_przeszkoda fills CADdoc, while BridgeGenerator fills
        /// CADgen and the generator point lists.
        /// </summary>
        public Core.Models.ProgramMode ProgramWorkingMode { get; set; }
        /// <summary>
        /// Rebuilt on every draw outside generator mode.
        /// </summary>
        private CadDocument CADdoc { get; set; }                    // CAD, ktory budujemy od nowa, przy przeszukiwaniu i wymaga konwersji
        /// <summary>
        /// Set from the CAD argument of each GiveElementsToDraw call, and written to only outside
        /// defining mode.
        /// </summary>
        private CadDocument CADgen { get; set; }                    // Przekazane dwgjson wygenerowane z pionu i planu.
        public bool UsualCS { get; set; }

        public string? CurrentRoadType { get; set; }
        public ObservableCollection<string> RoadTypes { get; set; }

        public RoadsData RoadsData { get; set; }
        public Sidewalk SidewalkLeft { get; set; }
        public Sidewalk SidewalkRight { get; set; }
        public Trench TrenchLeft { get; set; }
        public Trench TrenchRight { get; set; }
        /// <summary>
        /// The carriageway layer set. When it or one of its current groups is null, BC_przeszkoda
        /// mode draws the default 0.5 body instead.
        /// </summary>
        public RoadLayers RoadLayerss { get; set; }
        public RoadLayers SidewalkLeftLayers { get; set; }
        public RoadLayers SidewalkRightLayers { get; set; }

        const double roadThick = 0.5;
        /// <summary>
        /// roadOds (0.2) serves as the default layer edge offset, a layer outline factor, the
        /// ladder lift and one axis dash setting.
        /// </summary>
        const double roadOds = 0.2;
        /// <summary>
        /// Copied from Core.Drawing.Options when the object is created.
        /// </summary>
        private double dimsUpper1 = Core.Drawing.Options.dimsUpper1;
        private double dimsUpper2 = Core.Drawing.Options.dimsUpper2;
        private double dimsUpper3 = Core.Drawing.Options.dimsUpper3;
        private double shortLabW = Core.Drawing.Options.shortLabW;
        private double mediumLabW = Core.Drawing.Options.mediumLabW;

        /// <summary>
        /// The drawing origin for the current pass: (0,0) when defining, the offset otherwise.
        /// </summary>
        private CDMPunkt p1 = null;
        private CDMPunkt road_L_LeftCorner = null;      // Lewy górny narożnik lewej jezdni
        private CDMPunkt road_L_RightCorner = null;     // Prawy górny narożnik lewej jezdni
        private CDMPunkt road_R_LeftCorner = null;      // Lewy górny narożnik prawej jezdni
        private CDMPunkt road_R_RightCorner = null;     // Prawy górny narożnik prawej jezdni
        private CDMPunkt road_gradeLine_L = null;       // Punkt pomiaru niwelety dla drogi lub lewej jezdni
        private CDMPunkt road_gradeLine_R = null;       // Punkt pomiaru niwelety dla prawej jezdni (bo może być albo lub)
        private CDMPunkt sidewalk_L_endPoint = null;    // Lewy zewnętrzny koniec chodnika
        private CDMPunkt sidewalk_R_endPoint = null;    // Prawy zewnętrzny koniec chodnika
        private CDMPunkt shoulder_L_endPoint = null;    // Lewy zewnętrzny koniec pobocza
        private CDMPunkt shoulder_R_endPoint = null;    // Prawy zewnętrzny koniec pobocza
        /// <summary>
        /// Set only by the crowned section; AddGauge and the lane dimensions read it.
        /// </summary>
        private CDMPunkt crownPoint = null;
        /// <summary>
        /// The highest gauge point of the last pass, meaning the one with the smallest Y.
        /// </summary>
        private CDMPunkt topGaugePoint = null;
        /// <summary>
        /// Set by CalculateResults through GiveMaxObstacleHeightAboveRoadLevel.
        /// </summary>
        private CDMPunkt maxHeightPoint = null;

        public ObstacleRoad()
        {
            // The default setup is BC_przeszkoda, with fresh road data, the type list, sidewalks,
            // trenches and CADdoc; no layer sets are created.
            ProgramWorkingMode = ProgramMode.BC_przeszkoda;
            this.RoadsData = new RoadsData();
            
            this.RoadTypes = GiveListOfRoadTypes();
            
            this.SidewalkLeft = new Sidewalk(true, ProgramWorkingMode);
            this.SidewalkRight = new Sidewalk(false, ProgramWorkingMode);
            this.TrenchLeft=new Trench(true, ProgramWorkingMode);
            this.TrenchRight = new Trench(false, ProgramWorkingMode);

            if (ProgramWorkingMode != ProgramMode.BridgeGenerator) this.CADdoc = new CadDocument();
        }

        public ObstacleRoad(string Name)
        {
            // Sets only Nr and Name; RoadsData, the sidewalks and the trenches stay null.
            base.Nr = 1;
            base.Name = Name;
        }

        public ObstacleRoad(ProgramMode _programWorkingMode, int nr, int routeKm, double absoluteAlt, double angle, int roadTypeID)
        {
            this.ProgramWorkingMode = _programWorkingMode;

            base.Nr = nr;
            UsualCS = true;
            base.Name = "Droga1";
            base.ObstacleType = ObstacleType.Road;
            base.DistanceGaugeSuperstructure = 0.5;
            base.AbsoluteAltitude = absoluteAlt;
            base.RouteKm = routeKm;
            base.ObstacleAngle = angle;

            // Loads the catalogue entry roadTypeID. CurrentRoadType becomes the key at that
            // position in the dictionary's key list. Sidewalks and trenches are not created here.
            this.RoadsData = RoadsData.CreateTestData(roadTypeID);
            this.RoadTypes = GiveListOfRoadTypes();
            CurrentRoadType = RoadTypes[roadTypeID];
        }

        /// <summary>
        /// A road imported from the launching CAD program: generator mode, with sidewalks and
        /// trenches, and the catalogue road at roadTypeIdx.
        /// </summary>
        public ObstacleRoad(int nr, string name, double km, double angle, double altitude, int roadTypeIdx)
            : this(ProgramMode.BridgeGenerator, nr, 0, altitude, angle, roadTypeIdx)
        {
            base.Id = System.Guid.NewGuid();
            base.Name = name;
            base.RouteKm = km;
            // Sidewalks and trenches are created here because the chained constructor does not
            // create them.
            SidewalkLeft = new Sidewalk(true, ProgramWorkingMode);
            SidewalkRight = new Sidewalk(false, ProgramWorkingMode);
            TrenchLeft = new Trench(true, ProgramWorkingMode);
            TrenchRight = new Trench(false, ProgramWorkingMode);
            // This runs before any drawing, so no gauge or grade line point exists yet.
            // MaxHeightAboveAbsoluteAlt therefore equals DistanceGaugeSuperstructure, 0.5, and
            // maxHeightPoint is an empty point.
            CalculateResults();
        }

        public ObstacleRoad(ProgramMode _programWorkingMode, bool skipLoadingRoadCSV = false)
        {
            this.ProgramWorkingMode = _programWorkingMode;


            base.Id=System.Guid.NewGuid();  // Bo jeśli wczytamy wcześniej zapisane projekty z tras, to jest zduplikowany identyfikator obiektu... I wtedy się sypie.

            UsualCS = true;
            base.Name = "Droga";
            base.ObstacleType = ObstacleType.Road;
            base.DistanceGaugeSuperstructure = 0.5;
            base.AbsoluteAltitude = 0;

            RoadsData = new RoadsData();
            RoadTypes = GiveListOfRoadTypes();
            SidewalkLeft = new Sidewalk(true, ProgramWorkingMode);
            SidewalkRight = new Sidewalk(false, ProgramWorkingMode);
            TrenchLeft = new Trench(true, ProgramWorkingMode);
            TrenchRight = new Trench(false, ProgramWorkingMode);

            if (ProgramWorkingMode != ProgramMode.BridgeGenerator)
            {
                if (!skipLoadingRoadCSV)
                {
                    // Layer sets are created only outside generator mode, and only when CSV
                    // loading is not skipped.
                    RoadLayerss = new RoadLayers(0, false);
                    SidewalkLeftLayers = new RoadLayers(0, true);
                    SidewalkRightLayers = new RoadLayers(0, true);
                }
            }
        }

        /// <summary>
        /// Builds a generator-mode test obstacle and draws it once, so its corner and gauge points
        /// exist.
        /// </summary>
        public static ObstacleRoad CreateTestData(int nr, int routeKm, double absoluteAlt, double angle, int roadTypeID, bool isLeftSidewalk, 
            bool isRightSidewalk, bool isTrenchLeft, bool isTrenchRight)
        {
            ProgramMode programMode = ProgramMode.BridgeGenerator;
            var result = new ObstacleRoad(programMode, nr, routeKm, absoluteAlt, angle, roadTypeID);
            result.SidewalkLeft = new Sidewalk(true, programMode, isLeftSidewalk);
            result.SidewalkRight = new Sidewalk(false, programMode, isRightSidewalk);
            result.TrenchLeft = new Trench(true, programMode, isTrenchLeft);
            result.TrenchRight = new Trench(false, programMode, isTrenchRight);
            // GiveElementsToDraw calls CalculateResults again after drawing, unless nothing is
            // considered, so the results then include the drawn gauge and trench points.
            result.CalculateResults();

            // Drawn in defining mode with no generator document, so only the canvas list is built,
            // and it is not kept.
            ElementyDoNarysowania temp1 = result.GiveElementsToDraw(5000, 10000, 0.5, 0.5,
                Skala.Skala50, Jednostki.Centymetry, true, null);

            return result;
        }

        /// <summary>
        /// Copies this object's settings into target: the scalar settings, the base fields, then
        /// each part into target's existing part or a new one. RoadTypes is assigned by reference,
        /// so both objects share that collection. Parts that are null here are left as they are in
        /// target.
        /// </summary>
        public void CopyToOriginal(ObstacleRoad target)
        {
            if (target == null) return;

            target.ProgramWorkingMode=this.ProgramWorkingMode;
            target.UsualCS = this.UsualCS;
            target.RoadTypes = this.RoadTypes;
            target.CurrentRoadType = this.CurrentRoadType;

            base.CopyToOriginal(target);

            if (this.RoadsData != null)
            {
                target.RoadsData ??= new RoadsData();
                this.RoadsData.CopyToOriginal(target.RoadsData);
            }

            if (this.SidewalkLeft != null)
            {
                target.SidewalkLeft ??= new Sidewalk(true, this.ProgramWorkingMode);
                this.SidewalkLeft.CopyToOriginal(target.SidewalkLeft);
            }

            if (this.SidewalkRight != null)
            {
                target.SidewalkRight ??= new Sidewalk(false, this.ProgramWorkingMode);
                this.SidewalkRight.CopyToOriginal(target.SidewalkRight);
            }

            if (this.TrenchLeft != null)
            {
                target.TrenchLeft ??= new Trench(true, this.ProgramWorkingMode);
                this.TrenchLeft.CopyToOriginal(target.TrenchLeft);
            }

            if (this.TrenchRight != null)
            {
                target.TrenchRight ??= new Trench(false, this.ProgramWorkingMode);
                this.TrenchRight.CopyToOriginal(target.TrenchRight);
            }

            if (this.RoadLayerss != null)
            {
                target.RoadLayerss ??= new RoadLayers(true, false);
                this.RoadLayerss.CopyToOriginal(target.RoadLayerss);
            }
            if (this.SidewalkLeftLayers != null)
            {
                target.SidewalkLeftLayers ??= new RoadLayers(true, true);
                this.SidewalkLeftLayers.CopyToOriginal(target.SidewalkLeftLayers);
            }
            if (this.SidewalkRightLayers != null)
            {
                target.SidewalkRightLayers ??= new RoadLayers(true, true);
                this.SidewalkRightLayers.CopyToOriginal(target.SidewalkRightLayers);
            }
        }

        /// <summary>
        /// Only runs in generator mode. It reads points stored by the last drawing pass, so results
        /// lag behind until the obstacle is drawn again.
        /// </summary>
        public override void CalculateResults()
        {
            if (this.ProgramWorkingMode != ProgramMode.BridgeGenerator) return;

            var data = RoadsData.CurrentRoadData;
            double distanceLeft = 0;
            double distanceRight = 0;
            if (RoadsData.RoadTypeee == RoadType.singleCarriageway)
            {
                // Distances from the axis on a single carriageway: left is PBL +
                // RoadProfileLineDx_L, right is the rest of JLtotalWidth plus PBP. For example,
                // 1.25, 3.5, 7.0 and 1.25 give 4.75 on each side.
                distanceLeft = data.PBL + RoadsData.RoadProfileLineDx_L;
                distanceRight = data.JLtotalWidth - RoadsData.RoadProfileLineDx_L + data.PBP;
                Results.RoadDividingStripWidth_Left = 0;
                Results.RoadDividingStripWidth_Right = 0;
            }
            else
            {
                // On a dual road: half PDZ, plus the carriageway width, plus the shoulder. For
                // example, PDZ 4, JLtotalWidth 7.5 and PBL 1.25 give 10.75; a strip width from PDZ
                // 4, OWL 0.5 and Sk2L 1.0 is 1.5.
                distanceLeft = 0.5 * data.PDZ + data.JLtotalWidth + data.PBL;
                distanceRight = 0.5 * data.PDZ + data.JPtotalWidth + data.PBP;
                Results.RoadDividingStripWidth_Left = System.Math.Round(0.5 * data.PDZ + data.OWL - data.Sk2L, 2);
                Results.RoadDividingStripWidth_Right = System.Math.Round(0.5 * data.PDZ + data.OWP - data.Sk2P, 2);
            }

            if (SidewalkLeft.IsConsidered) distanceLeft += SidewalkLeft.TotalWidth;
            if (TrenchLeft.IsConsidered) distanceLeft += TrenchLeft.TotalWidth;
            if (SidewalkRight.IsConsidered) distanceRight += SidewalkRight.TotalWidth;
            if (TrenchRight.IsConsidered) distanceRight += TrenchRight.TotalWidth;

            Results.LeftAxisDistans = System.Math.Round(distanceLeft, 2);
            Results.RightAxisDistans = System.Math.Round(distanceRight, 2);
            Results.TotalWidth = System.Math.Round(distanceLeft + distanceRight, 2);

            // The out argument writes the maxHeightPoint field.
            double resTemp = GiveMaxObstacleHeightAboveRoadLevel(out maxHeightPoint);
            Results.MaxHeightAboveAbsoluteAlt = resTemp + DistanceGaugeSuperstructure;
        }

        /// <summary>
        /// Returns the height above the left grade line of the highest candidate, measured as grade
        /// Y minus point Y. The candidates are the gauge top and the terrain behind each considered
        /// trench. Because it starts from 0 with an empty point, a candidate must lie above grade
        /// level to be chosen. For example, grade Y 0, gauge top −4.7 and trench terrain −5.0 give
        /// 5.0, with the trench point.
        /// </summary>
        private double GiveMaxObstacleHeightAboveRoadLevel(out CDMPunkt maxHeightPoint)
        {
            double result=0;
            maxHeightPoint = new CDMPunkt();
            // Droga
            if(RoadsData.RoadIsConsidered && topGaugePoint != null && road_gradeLine_L != null)
            {
                result = road_gradeLine_L.Y - topGaugePoint.Y;
                maxHeightPoint = topGaugePoint;
            }

            // Rów lewy
            if(TrenchLeft!=null && TrenchLeft.IsConsidered && road_gradeLine_L!=null && TrenchLeft.TerrainBehindTrenchPoint != null)
            {
                double tempDy = road_gradeLine_L.Y - TrenchLeft.TerrainBehindTrenchPoint.Y;
                if(tempDy > result) 
                { 
                    result = tempDy;
                    maxHeightPoint = TrenchLeft.TerrainBehindTrenchPoint;
                }
            }
            // Rów prawy
            if (TrenchRight != null && TrenchRight.IsConsidered && road_gradeLine_L != null && TrenchRight.TerrainBehindTrenchPoint != null)
            {
                double tempDy = road_gradeLine_L.Y - TrenchRight.TerrainBehindTrenchPoint.Y;
                if (tempDy > result)
                {
                    result = tempDy;
                    maxHeightPoint = TrenchRight.TerrainBehindTrenchPoint;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when RoadsData is missing, an empty list when there is no dictionary, and
        /// otherwise the dictionary keys in enumeration order.
        /// </summary>
        private ObservableCollection<string> GiveListOfRoadTypes()
        {
            ObservableCollection<string> result = new ObservableCollection<string>();
            if (RoadsData == null) return null;

            if (RoadsData.RoadsDictionary == null) return result;

            foreach (string key in RoadsData.RoadsDictionary.Keys)
            {
                result.Add(key);
            }

            return result;
        }
    }
}
