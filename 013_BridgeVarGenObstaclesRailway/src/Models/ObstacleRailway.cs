/*
 * Models a railway crossing under a bridge as a cross-section made of ties, ballast, trackbed, an
 * optional trench on each side and the clearance gauge of one or two tracks. GiveElementsToDraw
 * builds the section in a fixed order: ties, axes and gauges, then ballast, trackbed, trenches,
 * results, superstructure line and result dimensions. Each step stores key points in private
 * fields that later steps and CalculateResults read, so those steps cannot be reordered or called
 * alone. In BridgeGenerator mode outside obstacle definition, the draw also fills the top and
 * bottom point lists used to place supports and check superstructure height. Whenever a CAD
 * document is supplied and the obstacle is not being defined, the same geometry is also written to
 * CAD.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Obstacles.Railway.Models.Gauges;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using static BridgeVarGen.Core.Drawing.CADoptions;
using static BridgeVarGen.Core.Drawing.Options;

namespace BridgeVarGen.Obstacles.Railway.Models
{
    /// <summary>
    /// Geometry uses the LC_CDM convention, where Y grows downward, so a higher point has a smaller
    /// Y and heights are computed as lower Y minus upper Y. CopyToOriginal writes this instance's
    /// state into another instance.
    /// </summary>
    public class ObstacleRailway : ObstacleBase, ICopyable<ObstacleRailway>
    {
        //CDM points
        private CDMPunkt basePoint, railway_axisLine_L, railway_axisLine_R, tie_L_L, tie_L_R, tie_R_L, tie_R_R, 
            pointUnderRailForDp, trackbedCrown, ballastL, ballastR, trackbedL, trackbedMid, trackbedR;
        /// <summary>
        /// topGaugePoint is cleared at the start of each tie and gauge pass and ends as the highest
        /// gauge vertex over both tracks. maxHeightPoint is set by CalculateResults to whichever
        /// candidate point gives the largest height above the left axis.
        /// </summary>
        private CDMPunkt topGaugePoint, maxHeightPoint;
        /// <summary>
        /// Replaced on every GiveElementsToDraw call; when it is null, or the obstacle is being
        /// defined, no CAD entities are added.
        /// </summary>
        private CadDocument CADgen { get; set; }

        //Input
        public ProgramMode ProgramWorkingMode { get; set; }
        /// <summary>
        /// SetStartData indexes this dictionary with a gauge Name taken from its values, so keys
        /// must match the gauges' Name values or the lookup throws KeyNotFoundException.
        /// </summary>
        public Dictionary<String, Gauge> GaugesDictionary { get; set; }

        /// <summary>
        /// Besides placing each rail 0.5 * RailsDist from its track axis, this value is the chord
        /// used by GiveRadAngleFromTilt to turn RailTilt into an angle.
        /// </summary>
        public double RailsDist { get; set; } = 1.505;        //Distance between middle of 2 rails
        /// <summary>
        /// The tie is drawn Spk * scaleFactor wide and Gpk tall, with its top edge RailH below the
        /// rail-head level of the axis point.
        /// </summary>
        public double Spk { get; set; } = 2.6;        // tie length [m]
        public double Gpk { get; set; } = 0.2;		 // tie height [m]
        public double RailH { get; set; } = 0.2;      //Height of rail
        /// <summary>
        /// Used as horizontal run per unit drop: the ballast side line runs 10 down and 10 *
        /// BallastSlope outward, so 1.5 gives a 1:1.5 face.
        /// </summary>
        public double BallastSlope { get; set; } = 1.5;

        //Options with dimensions
        public Trench TrenchLeft {  get; set; }
        /// <summary>
        /// These copy the global drawing options when the instance is created, so later changes to
        /// those options do not reach an existing instance.
        /// </summary>
        private double dimsLower1 = BridgeVarGen.Core.Drawing.Options.dimsLower1;
        private double dimsLower2 = BridgeVarGen.Core.Drawing.Options.dimsLower2;
        private double dimsUpper1 = BridgeVarGen.Core.Drawing.Options.dimsUpper1;
        private double dimsUpper2 = BridgeVarGen.Core.Drawing.Options.dimsUpper2;
        private double dimsUpper3 = BridgeVarGen.Core.Drawing.Options.dimsUpper3;
        private double shortLabW = BridgeVarGen.Core.Drawing.Options.shortLabW;
        private double mediumLabW = BridgeVarGen.Core.Drawing.Options.mediumLabW;
        public Trench TrenchRight {  get; set; }

        //Math variables or currentGuage
        public bool OneRailway { get; set; }
        /// <summary>
        /// Distance between the two track axes when OneRailway is false; each axis sits 0.5 *
        /// RailSpacing * scaleFactor from basePoint, so the default 4 gives ±2 at scale 1.
        /// </summary>
        public double RailSpacing { get; set; }
        public bool IfRailTilt { get; set; }
        public double RailTilt { get; set; }
        public RailTiltDirection RailTiltDir { get; set; }
        /// <summary>
        /// Sp is the ballast shoulder width beyond each outer tie corner, and Dp is the ballast
        /// depth measured down from the underside of the tie at the rail chosen by
        /// GivePointUnderRailForDp.
        /// </summary>
        public double Sp { get; set; }
        public double Dp { get; set; }
        /// <summary>
        /// SeL and SeP are the widths of trackbed left exposed beyond the left and right ballast
        /// toes.
        /// </summary>
        public double SeL { get; set; }
        public double SeP { get; set; }
        /// <summary>
        /// Crossfall in percent, applied through Give_dy_fromInclination; 5 means 0.05 m of fall
        /// per metre of horizontal distance.
        /// </summary>
        public double sPt { get; set; }
        public double TrackbedSlope { get; set; }
        /// <summary>
        /// HPt is the trackbed thickness under the crown, and XPt is the crown's horizontal offset
        /// from the axis, used only for a single track.
        /// </summary>
        public double HPt { get; set; }
        public double XPt { get; set; }
        public Gauge CurrentGauge { get; set; }
        public bool IsLineElectrified { get; set; }
        public ObservableCollection<string> GaugeTypes { get; set; }
        public string CurrentGaugeType { get; set; }

        //Constructors:
        public ObstacleRailway()
        {
            // Neither trenches nor start data are created here, so TrenchLeft and TrenchRight must
            // be set (for example via CopyToOriginal) before CalculateResults or drawing, both of
            // which read them without null checks.
            ObstacleType = ObstacleType.Railway;
            GaugesDictionary = GaugeDataLoader.LoadData();
        }

        public ObstacleRailway(ProgramMode programWorkingMode)
        {
            ProgramWorkingMode = programWorkingMode;
            ObstacleType = ObstacleType.Railway;
            GaugesDictionary = GaugeDataLoader.LoadData();
            TrenchLeft = new Trench(true, ProgramWorkingMode);
            TrenchRight = new Trench(false, ProgramWorkingMode); 
            // SetStartData runs after the trenches exist; the trenches are not touched by it.
            SetStartData();
        }

        /// <summary>
        /// Builds a BridgeGenerator obstacle and computes results before any drawing. At that point
        /// trackbed and gauge points are still null, so the widths come from considered trenches
        /// only, and the height is the trench height (or 0) plus the 0.5 clearance.
        /// </summary>
        public ObstacleRailway(int nr, string name, double km, double angle, double altitude)
        {
            Nr = nr;
            RouteKm = km;
            ObstacleAngle = angle;
            AbsoluteAltitude = altitude;
            ObstacleType = ObstacleType.Railway;
            ProgramWorkingMode = ProgramMode.BridgeGenerator;
            GaugesDictionary = GaugeDataLoader.LoadData();
            TrenchLeft = new Trench(true, ProgramWorkingMode);
            TrenchRight = new Trench(false, ProgramWorkingMode);
            SetStartData();
            // Name is assigned after SetStartData because that method overwrites Name with its
            // default.
            Name = name;
            CalculateResults();
        }

        //Methods
        private void SetStartData()
        {
            // Every call creates a fresh Id, so re-running this resets identity as well as
            // geometry parameters.
            Id = Guid.NewGuid();
            Name = "LK 300";
            DistanceGaugeSuperstructure = 0.5;
            OneRailway = true;
            RailSpacing = 4;
            IfRailTilt = false;
            RailTilt = 0;
            RailTiltDir = RailTiltDirection.left;
            Sp = 0.3;
            Dp = 0.3;
            SeL = 0.6;
            SeP = 0.6;
            sPt = 5;
            TrackbedSlope = 1.5;
            HPt = 0.5;
            XPt = 2;
            // IsLineElectrified must be set before the next call, because the gauge list is
            // filtered by it; with true, only gauges whose IsElectified is true are listed.
            IsLineElectrified = true;
            GaugeTypes = GiveCurrentListOfGaugeTypes();
            if (GaugeTypes != null && GaugeTypes.Count > 0)
            {
                // The first listed type becomes current and its Gauge is looked up by that name;
                // with an empty or null list, CurrentGauge stays unset and later tie and gauge
                // drawing depends on it.
                CurrentGaugeType = GaugeTypes.FirstOrDefault();
                CurrentGauge = GaugesDictionary[CurrentGaugeType];
            }

        }

        /// <summary>
        /// Copies this instance into target, field by field, then trenches, then a rebuilt gauge
        /// dictionary; a null target makes the call a no-op.
        /// </summary>
        public void CopyToOriginal(ObstacleRailway target)
        {
            if (target == null) return;

            // base type members 
            base.CopyToOriginal(target);

            // copy value types
            target.ProgramWorkingMode = this.ProgramWorkingMode;
            target.OneRailway = this.OneRailway;
            target.RailSpacing = this.RailSpacing;
            target.IfRailTilt = this.IfRailTilt;
            target.RailTilt = this.RailTilt;
            target.RailTiltDir = this.RailTiltDir;
            target.Sp = this.Sp;
            target.Spk = this.Spk;
            target.Gpk = this.Gpk;
            target.RailH = this.RailH;
            target.Dp = this.Dp;
            target.BallastSlope = this.BallastSlope;
            target.SeL = this.SeL;
            target.SeP = this.SeP;
            target.sPt = this.sPt;
            target.TrackbedSlope = this.TrackbedSlope;
            target.HPt = this.HPt;
            target.XPt = this.XPt;
            target.IsLineElectrified = this.IsLineElectrified;


            // GaugeTypes is an ObservableCollection reference, so both instances share the same
            // collection afterwards, and edits through one are seen through the other.
            target.CurrentGauge = this.CurrentGauge;
            target.CurrentGaugeType = this.CurrentGaugeType;
            target.GaugeTypes = this.GaugeTypes;

            // When the target lacks a trench one is created with the same side flag and this
            // instance's mode, then filled; when this instance's trench is null, the target's
            // trench is left unchanged.
            if (this.TrenchLeft != null)
            {
                target.TrenchLeft ??= new Trench(left: true, ProgramWorkingMode);
                this.TrenchLeft.CopyToOriginal(target.TrenchLeft);
            }
            if (this.TrenchRight != null)
            {
                target.TrenchRight ??= new Trench(left: false, ProgramWorkingMode);
                this.TrenchRight.CopyToOriginal(target.TrenchRight);
            }

            // deep copy of dictionary of Gauges
            if (this.GaugesDictionary != null)
                target.GaugesDictionary = this.GaugesDictionary.ToDictionary(kv => kv.Key, kv => { var newGauge = new Gauge(); kv.Value.CopyToOriginal(newGauge); return newGauge; });
            else
                target.GaugesDictionary = null;
        }

        /// <summary>
        /// Derives the left, right and total opening widths and the maximum height from points left
        /// by the last draw, and also sets maxHeightPoint, which AddSuperstructureLine and
        /// AddResultsDimensions need.
        /// </summary>
        public override void CalculateResults()
        {
            // Opening widths and height are only produced in BridgeGenerator mode; other modes
            // leave Results untouched.
            if (this.ProgramWorkingMode != ProgramMode.BridgeGenerator) return;

            // Horizontal distance from the obstacle axis to each trackbed toe, or 0 before the
            // trackbed has been drawn; for example basePoint.X 0 and trackbedL.X -6.2 give L1 6.2.
            double L1 = trackbedL != null ? Math.Abs(basePoint.X - trackbedL.X) : 0.0;
            double L2 = trackbedR != null ? Math.Abs(trackbedR.X - basePoint.X) : 0.0;

            // A considered trench widens its side by its total width, so with a 3.0 m trench L1 of
            // 6.2 becomes 9.2; both trenches must be non-null here.
            if (TrenchLeft.IsConsidered) L1 += TrenchLeft.TotalWidth;
            if (TrenchRight.IsConsidered) L2 += TrenchRight.TotalWidth;

            Results.LeftAxisDistans = Math.Round(L1, 2);
            Results.RightAxisDistans = Math.Round(L2, 2);
            // The total is rounded from the unrounded sum, so 4.004 + 4.004 gives TotalWidth 8.01
            // while each side shows 4.00.
            Results.TotalWidth = Math.Round(L1 + L2, 2);

            // The out argument writes straight into the maxHeightPoint field.
            var maxObstacleHeightFromLev = GiveMaxObstacleHeightAboveRailLevel(out maxHeightPoint);
            // The stored height is the obstacle height above rail level plus
            // DistanceGaugeSuperstructure, the clearance to the superstructure.
            Results.MaxHeightAboveAbsoluteAlt = maxObstacleHeightFromLev + DistanceGaugeSuperstructure;
        }

        /// <summary>
        /// Picks the largest height above the left track axis among the gauge top and the terrain
        /// behind each considered trench. With no candidate it returns 0 and an empty point rather
        /// than null.
        /// </summary>
        private double GiveMaxObstacleHeightAboveRailLevel(out CDMPunkt maxHeightPoint)
        {
            double maxObstacleHeightFromLev = 0.0;
            maxHeightPoint = new CDMPunkt();

            if (topGaugePoint != null && railway_axisLine_L != null)
            {
                // Axis Y minus point Y is positive for a point above the axis; an axis at Y 0 and
                // a gauge top at -6.5 give 6.5.
                maxObstacleHeightFromLev = railway_axisLine_L.Y - topGaugePoint.Y;
                maxHeightPoint = topGaugePoint;
            }
            if (TrenchLeft != null && TrenchLeft.IsConsidered && railway_axisLine_L != null && TrenchLeft.TerrainBehindTrenchPoint != null)
            {
                // A trench terrain point at Y -7 against axis Y 0 gives 7, which beats a gauge
                // height of 6.5 and moves maxHeightPoint to the terrain.
                double possibleMax = railway_axisLine_L.Y - TrenchLeft.TerrainBehindTrenchPoint.Y;
                if (possibleMax > maxObstacleHeightFromLev)
                {
                    maxObstacleHeightFromLev = possibleMax;
                    maxHeightPoint = TrenchLeft.TerrainBehindTrenchPoint;
                }
            }
            // The right trench is compared against the right track axis, or against the only
            // axis when there is a single track.
            CDMPunkt rightAxis = OneRailway ? railway_axisLine_L : railway_axisLine_R;
            if (TrenchRight != null && TrenchRight.IsConsidered && rightAxis != null && TrenchRight.TerrainBehindTrenchPoint != null)
            {
                double possibleMax = rightAxis.Y - TrenchRight.TerrainBehindTrenchPoint.Y;
                if (possibleMax > maxObstacleHeightFromLev)
                {
                    maxObstacleHeightFromLev = possibleMax;
                    maxHeightPoint = TrenchRight.TerrainBehindTrenchPoint;
                }
            }
            return maxObstacleHeightFromLev;
        }

        /// <summary>
        /// Rebuilds the bottom outline, left to right, in coordinates relative to the drawing
        /// offset: left trench terrain and bottom, the three trackbed points, then right trench
        /// bottom and terrain. trackbedL, trackbedMid and trackbedR must already be set by a draw.
        /// </summary>
        public override void FillListOfBottomPointsForSupportsHeightLocalization(double offsetX, double offsetY)
        {
            BottomObstaclePoints = new List<CDMPunkt>();
            // It stays 0, so the trackbed points are shifted only by the offset.
            double min_OffsetY_forTrenches = 0.0;
            if (TrenchLeft != null && TrenchLeft.IsConsidered)
            {
                //Supports must be below trench!
                BottomObstaclePoints.Add(new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX, TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY));
                BottomObstaclePoints.Add(new CDMPunkt(TrenchLeft.TrenchBottomPoint.X - offsetX, TrenchLeft.TrenchBottomPoint.Y - offsetY));
            }
            BottomObstaclePoints.Add(new CDMPunkt(trackbedL.X - offsetX, trackbedL.Y - offsetY + min_OffsetY_forTrenches));
            BottomObstaclePoints.Add(new CDMPunkt(trackbedMid.X - offsetX, trackbedMid.Y - offsetY + min_OffsetY_forTrenches));
            BottomObstaclePoints.Add(new CDMPunkt(trackbedR.X - offsetX, trackbedR.Y - offsetY + min_OffsetY_forTrenches));
            if (TrenchRight != null && TrenchRight.IsConsidered)
            {
                //Supports must be below trench!
                BottomObstaclePoints.Add(new CDMPunkt(TrenchRight.TrenchBottomPoint.X - offsetX, TrenchRight.TrenchBottomPoint.Y - offsetY));
                BottomObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX, TrenchRight.TerrainBehindTrenchPoint.Y - offsetY));
            }

        }

        /// <summary>
        /// Extends the top outline filled by AddGauge out to the terrain behind each considered
        /// trench. It needs at least two points, so it does nothing if the gauges added fewer.
        /// </summary>
        public void FillTrenchTopPointsIfNeededForSupersctructureHeightAnalysis(double offsetX, double offsetY)
        {
            if (TopObstaclePoints == null || TopObstaclePoints.Count < 2) return;
            if (TrenchLeft != null && TrenchLeft.IsConsidered)
            {
                var startPoint = TopObstaclePoints[0];
                double TopY_forTerenBetweenSupportsAndTrench = TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY;
                // With Y pointing down, a smaller terrain Y means terrain above the first top
                // point; it is then inserted lifted by the clearance. For example, start Y -7 and
                // terrain -8 insert at -8.5 with a 0.5 clearance.
                if (TopY_forTerenBetweenSupportsAndTrench < startPoint.Y)
                {
                    //insert at first
                    TopObstaclePoints.Insert(0, new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX,
                        TrenchLeft.TerrainBehindTrenchPoint.Y - offsetY - DistanceGaugeSuperstructure));
                }
                else
                {
                    // Terrain at or below the current first point gives a flat extension at the
                    // first point's height, so the outline never drops toward lower terrain.
                    TopObstaclePoints.Insert(0, new CDMPunkt(TrenchLeft.TerrainBehindTrenchPoint.X - offsetX,
                        startPoint.Y));
                }
            }
            if (TrenchRight != null && TrenchRight.IsConsidered)
            {
                // Same rule as on the left, comparing with the last top point and appending at the
                // end of the list.
                var endPoint = TopObstaclePoints.Last();
                double TopY_forTerenBetweenSupportsAndTrench = TrenchRight.TerrainBehindTrenchPoint.Y - offsetY;
                if (TopY_forTerenBetweenSupportsAndTrench < endPoint.Y)
                {
                    //insert at last
                    TopObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX,
                        TrenchRight.TerrainBehindTrenchPoint.Y - offsetY - DistanceGaugeSuperstructure));
                }
                else
                {
                    TopObstaclePoints.Add(new CDMPunkt(TrenchRight.TerrainBehindTrenchPoint.X - offsetX,
                        endPoint.Y));
                }
            }
        }

        /// <summary>
        /// Returns the names of gauges whose electrification flag matches IsLineElectrified, in
        /// dictionary value order. It returns null, not an empty list, when no dictionary is
        /// loaded.
        /// </summary>
        public ObservableCollection<string> GiveCurrentListOfGaugeTypes()
        {
            ObservableCollection<string> list = new ObservableCollection<string>();
            if (GaugesDictionary == null)
                return null;

            foreach (Gauge lev in GaugesDictionary.Values)
            {
                if (lev.IsElectified == this.IsLineElectrified)
                    list.Add(lev.Name);
            }
            return list;
        }

        //draw in editing editor
        public override ElementyDoNarysowania GiveElementsToDraw(int canvasH, int canvasW, double coordX, double coordY,
            Skala scale, Jednostki units, bool definingObstacle, CadDocument CAD, double imposedScaleFactor = 0, double offsetX = 0, double offsetY = 0)
        {
            // These fields are read by every drawing helper during this call, so they are set
            // before any geometry is built.
            definingObstacleDrawingMode = definingObstacle;
            drawingLinesScale = GiveLineScale(definingObstacle);
            CADgen = CAD;
            // Only this mode collects top points; AddGauge appends to this fresh list, so points
            // from earlier draws do not accumulate.
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
                TopObstaclePoints = new List<CDMPunkt>();

            ElementyDoNarysowania elem = new ElementyDoNarysowania(canvasH, canvasW, coordX, coordY, units, scale);

            double scaleFactor;
            // In definition mode the section is drawn at the origin with unit scale, so rail level
            // is Y 0. Otherwise it is placed at the given offset, and horizontal widths are
            // multiplied by the imposed factor.
            if (definingObstacle)
            {
                basePoint = new CDMPunkt(0, 0);
                scaleFactor = 1;
            }
            else
            {
                basePoint = new CDMPunkt(offsetX, offsetY);
                scaleFactor = imposedScaleFactor;
            }

            // The tilt angle is computed once, in radians, and passed to every step that rotates
            // rails, ties or gauges.
            double radAngleFromTilt = GiveRadAngleFromTilt();
            // Order matters: ties set the axis and tie corners that ballast needs; ballast sets
            // the crown and toes that trackbed needs; trackbed sets the toes used by trenches and
            // CalculateResults; CalculateResults sets maxHeightPoint used by the two steps after
            // it.
            Add_Railroad_Ties_Axis_Gauges(elem, scaleFactor, radAngleFromTilt, offsetX, offsetY);
            Add_Ballast(elem, scaleFactor, radAngleFromTilt);
            Add_trackbed(elem, scaleFactor);
            ConsiderDrawingTrenches(elem, scaleFactor);
            CalculateResults();
            AddSuperstructureLine(elem);
            AddResultsDimensions(elem, basePoint, scaleFactor);

            if (this.ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacle)
            {
                // Runs after drawing so the trackbed and trench points exist, and the trench top
                // points are added to the list AddGauge has just filled.
                FillListOfBottomPointsForSupportsHeightLocalization(offsetX, offsetY);
                FillTrenchTopPointsIfNeededForSupersctructureHeightAnalysis(offsetX, offsetY);
            }

            return elem;
        }

        private void Add_Railroad_Ties_Axis_Gauges(ElementyDoNarysowania elem, double scaleFactor, double angle, double offsetX, double offsetY)
        {
            // Also requires CurrentGauge to be non-null, because the axis line height below reads
            // CurrentGauge.Height before AddGauge checks it.
            topGaugePoint = null;  //Every time reset - to avoid polutions

            if (OneRailway)//just 1 railway 
            {
                // A single track is centred on basePoint and has no right axis; later code treats
                // a null right axis as meaning one track.
                railway_axisLine_L = this.basePoint; 
                railway_axisLine_R = null;

                //axis altitude
                AddSingeTie(elem, railway_axisLine_L, angle, scaleFactor, out tie_L_L, out tie_L_R);
                // The vertical axis line reaches from gauge height + 1 above rail level down to 3
                // below it.
                AddObstacleAxisLine_alwaysVertical(elem, railway_axisLine_L, CurrentGauge.Height + 1, 3);
                AddGauge(elem, railway_axisLine_L, angle, scaleFactor, true, offsetX, offsetY);
            }
            else //2 railways
            {
                // Each track axis is offset half the spacing from basePoint, so RailSpacing 4 at
                // scale 1 puts axes at X -2 and +2, and the shared axis line stays at basePoint.
                railway_axisLine_L = basePoint.PolarL(0.5 * RailSpacing * scaleFactor);
                railway_axisLine_R = basePoint.PolarP(0.5 * RailSpacing * scaleFactor);

                AddSingeTie(elem, railway_axisLine_L, angle, scaleFactor, out tie_L_L, out tie_L_R);
                AddSingeTie(elem, railway_axisLine_R, angle, scaleFactor, out tie_R_L, out tie_R_R);
                AddObstacleAxisLine_alwaysVertical(elem, basePoint, CurrentGauge.Height + 1, 3);
                AddGauge(elem, railway_axisLine_L, angle, scaleFactor, true, offsetX, offsetY);
                // The left gauge goes first, which fixes the order of its top points and lets only
                // the left gauge draw the Hsk dimension.
                AddGauge(elem, railway_axisLine_R, angle, scaleFactor, false, offsetX, offsetY);
            }
        }

        /// <summary>
        /// Draws one tie below a rail-head point and returns its top-left and top-right corners
        /// through out parameters, which Add_Ballast uses as shoulder anchors.
        /// </summary>
        private void AddSingeTie(ElementyDoNarysowania elem, CDMPunkt gradeLinePoint, double angle, double scaleFactor, 
            out CDMPunkt leftCorner, out CDMPunkt rightCorner)
        {
            //Create tie
            CDMKolekcjaPunktow kPunktow = null;
            // The tie's top edge is centred RailH below the rail head; with the defaults it is 2.6
            // wide and 0.2 tall, spanning ±1.3 about the axis.
            CDMKolekcjaPunktow kPunktow2 = GiveSimpleRectangle(gradeLinePoint.PolarD(this.RailH), Gpk, Spk, scaleFactor); //gradeLinePoint - rail level (rail head)
            // Rotation around the rail-head point happens only when tilt is enabled, the angle is
            // non-zero and RailTilt is positive; otherwise the tie stays level.
            if (IfRailTilt && angle != 0 && RailTilt > 0)
                kPunktow = kPunktow2.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
            else
                kPunktow = kPunktow2;

            // GiveSimpleRectangle lists the top-left and top-right corners first, so indices 0 and
            // 1 are the tie's top corners.
            leftCorner = kPunktow.listaPkt[0];
            rightCorner = kPunktow.listaPkt[1];

            double drawingObstacleLineThick = 0.5 * lineThicknessObstacle;
            elem.DodajPoligon(kPunktow, railwayTieObstacleTexture, brushObstaclesMain, drawingObstacleLineThick / drawingLinesScale, 1, 3);

            //Cad
            bool isItClosed = true;
            if (CADgen != null && !definingObstacleDrawingMode)
                CADgen.AddPolyline_fromCDM(kPunktow, isItClosed, true, layerObst + "-L", ObsLineNormal);
        }

        /// <summary>
        /// Draws one track's gauge profile at a rail-head point, updates topGaugePoint and, in
        /// BridgeGenerator mode, adds top outline points. It returns at once when no gauge is
        /// selected.
        /// </summary>
        private void AddGauge(ElementyDoNarysowania elem, CDMPunkt gradeLinePoint, double angle, double scaleFactor, bool left, double offsetX, double offsetY)
        {
            if (CurrentGauge == null) return;
            CDMKolekcjaPunktow railwayGaugeKP = null; 
            // The marker line runs from 0.6 below rail level to CurrentGauge.Height + 1.5 above
            // it.
            CDMPunkt horizontalMarkPoint = gradeLinePoint.PolarD(0.6);
            CDMPunkt	verticalMarkPoint = horizontalMarkPoint.PolarG(CurrentGauge.Height + 1.5);
            CDMKolekcjaPunktow gaugeLOrigCDMV = CurrentGauge.points.OdwrocZnakWspY(); //for LC_CDM - Y axis points down
            // Outside definition mode the profile is stretched along X only when the scale factor
            // exceeds 1; in definition mode it is used unscaled.
            CDMKolekcjaPunktow gaugeLOutCDMV = !definingObstacleDrawingMode ? (scaleFactor > 1 ? gaugeLOrigCDMV.SkalujPoX(scaleFactor) : gaugeLOrigCDMV) :
                gaugeLOrigCDMV;  // custom object scaling (rail spacing option)

            // In definition mode the profile is only shifted by the axis X, since rail level is Y
            // 0. Outside it, the profile is shifted by both X and Y of the rail-head point.
            if (definingObstacleDrawingMode)
            {
                if (OneRailway)//just 1 railway 
                {
                    if (IfRailTilt == false)
                        railwayGaugeKP = gaugeLOutCDMV;
                    // Tilt is compared after rounding to three decimals, so a RailTilt of 0.0004
                    // counts as none and the gauge is not rotated.
                    if (IfRailTilt == true && (Math.Round(RailTilt, 3) == 0))  //negligible tilt
                        railwayGaugeKP = gaugeLOutCDMV;
                    if (IfRailTilt == true && (Math.Round(RailTilt, 3) != 0)) //some tilt
                        railwayGaugeKP = gaugeLOutCDMV.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
                }
                else
                {
                    CDMKolekcjaPunktow gaugePArounZP = gaugeLOutCDMV.PolarP(gradeLinePoint.X);
                    if (IfRailTilt == false)
                        railwayGaugeKP = gaugePArounZP;
                    if (IfRailTilt == true && (Math.Round(RailTilt, 3) == 0))  //negligible tilt
                        railwayGaugeKP = gaugePArounZP;
                    if (IfRailTilt == true && (Math.Round(RailTilt, 3) != 0)) //some tilt
                        railwayGaugeKP = gaugePArounZP.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
                }
            }
            else
            {
                railwayGaugeKP = gaugeLOutCDMV.PolarP(gradeLinePoint.X).PolarD(gradeLinePoint.Y);  //gradeLinePoint - rail level (rail head)
                if (IfRailTilt && Math.Round(RailTilt, 3) != 0)
                    railwayGaugeKP = railwayGaugeKP.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
            }

            //vertical axis line
            if (definingObstacleDrawingMode)
            {
                // In definition mode the gauge marker is drawn for a tilted single track or for
                // any double track; it is rotated only when the tilt is positive and the angle
                // non-zero.
                if ((OneRailway && IfRailTilt && angle != 0) || (!OneRailway))
                {
                    if (IfRailTilt && angle != 0 && RailTilt > 0)
                    {
                        horizontalMarkPoint = horizontalMarkPoint.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
                        verticalMarkPoint = verticalMarkPoint.Rotacja(gradeLinePoint, CDM.Rad_Deg(angle));
                    }
                    elem.DodajLinie(horizontalMarkPoint, verticalMarkPoint, brushObstaclesAxis, 0.8 * lineThicknessObstacleThin / drawingLinesScale);
                }
            }

            //Add Altitue - AbsoluteAltitude]
            double fontsize = this.definingObstacleDrawingMode ? 12 : BridgeVarGen.Core.Drawing.Options.levelsFontSize;
            // The level mark shows AbsoluteAltitude rounded to two decimals at each track's rail
            // head, so both tracks show the same value.
            elem.DodajZnakKoty(gradeLinePoint, Math.Round(AbsoluteAltitude, 2), drawingLinesScale * 0.5,
                0.5 / drawingLinesScale, fontsize, fontsize + 4, Brushes.Black, brushDistinctColor, Brushes.Black);

            //Add Gauge
            elem.DodajPolilinie(railwayGaugeKP, brushObstaclesGauge, lineThicknessObstacleThin / drawingLinesScale);
            //Find highest point
            CDMPunkt highestPoint = railwayGaugeKP.listaPkt.MinBy(a => a.Y);   //min - because Y axis points down
            // topGaugePoint was reset once before the gauges, so after both tracks it holds the
            // higher of the two profile tops.
            if (topGaugePoint == null || highestPoint.Y < topGaugePoint.Y)
                topGaugePoint = highestPoint;

            // Top outline points are relative to the offset and lifted by the clearance, so they
            // mark the lowest allowed underside of the superstructure above this gauge.
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && !definingObstacleDrawingMode)
            {
                var lowestPoint = new CDMPunkt(highestPoint.X - offsetX, highestPoint.Y - offsetY - DistanceGaugeSuperstructure);
                // A single track contributes two points 0.5 to either side of its top. With two
                // tracks, each gauge adds one point, offset by PolarL(+0.5) for the left gauge and
                // PolarL(-0.5) for the right.
                if (OneRailway == true) 
                    {
                        this.TopObstaclePoints.Add(lowestPoint.PolarL(0.5));
                        this.TopObstaclePoints.Add(lowestPoint.PolarP(0.5));
                    }
                else
                    {
                        double left1or_1 = left ? +1.0 : -1.0;
                        this.TopObstaclePoints.Add(lowestPoint.PolarL(left1or_1*0.5));
                    }
                }

            //DODAWANIE WYMIARÓW TYLKO DO WSTĘPNEGO DEFINIOWANIA PRZESZKÓD !!!
            if (definingObstacleDrawingMode && left)
            {
                //OOL - obstacle optimal limits
                double distanceToAxis = Math.Abs(highestPoint.Y); //In LC_CDM - down flame - plus value, up flame - minus value (compare to LC_forms, here opposite!!!)
                // In definition mode the rail level is Y 0, so the absolute Y of the highest gauge
                // point is its height above rail level, shown as Hsk.
                elem.DodajWymiar(railway_axisLine_L, highestPoint, KierOdsuniecia.NORMALNY, railway_axisLine_L.PolarL(5), Brushes.Black,
                    "Hsk", String.Format("{0:F2}", distanceToAxis),
                    false, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
            }

            //Cad
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                bool isItClosed = false;
                // CAD gets the gauge as an open dashed polyline plus a level block whose attribute
                // holds AbsoluteAltitude to two decimals.
                CADgen.AddPolyline_fromCDM(railwayGaugeKP, isItClosed, true, layerObst + "-L", ObsLineThin, DashedLineName);
                CADgen.AddInsert_fromCDM(kotaObst, gradeLinePoint, true, 1.0, 1.0, 1.0, 0.0, new List<LC_DWGJson.Helpers.BlockAttribute>() { new LC_DWGJson.Helpers.BlockAttribute() { sTag = kotaObstTag, sValue = String.Format("{0:F2}", AbsoluteAltitude) } }, layerObst + "-T", TextHeightNormal);

            }
        }

        /// <summary>
        /// Draws the vertical axis between distUp above and distDown below the given point; outside
        /// definition mode it adds a kilometre mark and, in CAD, the obstacle name.
        /// </summary>
        private void AddObstacleAxisLine_alwaysVertical(ElementyDoNarysowania elem, CDMPunkt axisP, double distUp, double distDown)
        {
            CDMPunkt horizontalLinePoint = axisP.PolarG(distUp);
            elem.DodajLinieOsiowa(horizontalLinePoint, axisP.PolarD(distDown), brushObstaclesAxis,
                lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 0.5, drawingLinesScale * 0.2, drawingLinesScale * 0.25);
            if (!definingObstacleDrawingMode)   //mark and km - outside obstacle definition
            {
                elem.DodajLinie(horizontalLinePoint.PolarG(2), horizontalLinePoint.PolarG(6), brushObstaclesAxis,
                lineThicknessObstacleAxis / (1.5 * drawingLinesScale), 1, 5);
                // The route kilometre is shown with one decimal, seven units above the top of the
                // axis line.
                elem.DodajTekst(horizontalLinePoint.PolarG(7).PolarP(0.5), brushObstaclesAxis, Brushes.Transparent, Brushes.Transparent, 1, 8,
                    String.Format("{0:F1}", RouteKm), 50, 16, 0, 0.0, HorizontalAlignment.Left, VerticalAlignment.Center, 10);
            }


            //Cad
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddLine_fromCDM(horizontalLinePoint, axisP.PolarD(distDown), true, layerObst + "-L", ObsAxisLine, ObsAxisLineName);
                // The name is written only when non-empty, as text rotated 90 degrees beside the
                // axis.
                if (!String.IsNullOrEmpty(Name))
                    CADgen.AddText_fromCDM(Name, axisP.PolarL(0.15).PolarG(1), true, TextHeightNormal, 90.0,
                        LC_DWGJson.MeasurementMode.EnumWidth, LC_DWGJson.TextHorizontalJustification.Left, layerObst + "-T", TextColorThick, TextWidthFactor, false);
            }
        }

        /// <summary>
        /// Builds the ballast polygon from the tie corners down to a crossfall line through the
        /// crown, and stores trackbedCrown, ballastL and ballastR for Add_trackbed.
        /// </summary>
        private void Add_Ballast(ElementyDoNarysowania elem, double scaleFactor, double angle)
        {
            //basePoint.X - railway axis - between 2 rails, or at rail if oneRail type - calculations -  middle of scheme
            TrackbedMinDpPoint trackbedMinDpP = TrackbedMinDpPoint.trackL_railL;
            // The default rail choice is replaced by the out value, which picks the side and
            // target of the Dp dimension.
            pointUnderRailForDp = GivePointUnderRailForDp(angle, scaleFactor, out trackbedMinDpP);
            // Without a reference point no ballast is built, and Add_trackbed checks the ballast
            // points it would have used.
            if (pointUnderRailForDp == null) return;

            //Point under rail  +Dp
            CDMKolekcjaPunktow punktyTF = null;
            var lineThick = 0.5 * lineThicknessObstacle;
            // Shows the depth Dp straight down from the underside of the tie at the chosen rail.
            elem.DodajLinie(pointUnderRailForDp, pointUnderRailForDp.PolarD(Dp), Brushes.Gray, lineThick / drawingLinesScale, 1, 2);

            //Common parts calcualations
            double ZNasypu = 0.0;
            double oddalenie = 0.0;
            if (OneRailway)
            {
                // The crown sits XPt (scaled) right of the single axis and Dp below the reference
                // point, raised by the crossfall over the gap. Defaults: the right rail at X
                // 0.7525 and XPt 2 give a gap of 1.2475 and a rise of 0.0624.
                ZNasypu = railway_axisLine_L.X + XPt * scaleFactor;
                oddalenie = ZNasypu - pointUnderRailForDp.X;
                trackbedCrown = new CDMPunkt(ZNasypu, pointUnderRailForDp.Y + Dp - Give_dy_fromInclination(sPt, oddalenie));
                // Shoulder corners lie Sp outward from the tie's top corners, measured along the
                // tilt direction when tilt is enabled and horizontally otherwise.
                CDMPunkt tieLeftLCorner = IfRailTilt ? CDM.Polar(tie_L_L, angle, -Sp) : tie_L_L.PolarL(Sp);
                CDMPunkt tieLeftRCorner = IfRailTilt ? CDM.Polar(tie_L_R, angle, +Sp) : tie_L_R.PolarP(Sp);
                // Each toe is where the ballast face (10 down, 10 * BallastSlope outward from the
                // shoulder) meets the line falling from the crown at sPt percent over 20 units.
                ballastL = CDM.PunktPrzecieciaDwochProstych(tieLeftLCorner, tieLeftLCorner.PolarD(10).PolarL(10 * BallastSlope), trackbedCrown,
                    trackbedCrown.PolarL(20).PolarD(Give_dy_fromInclination(sPt, 20)));
                ballastR = CDM.PunktPrzecieciaDwochProstych(tieLeftRCorner, tieLeftRCorner.PolarD(10).PolarP(10 * BallastSlope), trackbedCrown,
                    trackbedCrown.PolarP(20).PolarD(Give_dy_fromInclination(sPt, 20)));
                // The polygon runs from the left tie corner over the left shoulder, toe, crown and
                // right toe back to the right tie corner, so the tie top forms its upper edge.
                punktyTF = new CDMKolekcjaPunktow()
                {
                    listaPkt = new List<CDMPunkt>() { tie_L_L, tieLeftLCorner, ballastL, trackbedCrown, ballastR, tieLeftRCorner, tie_L_R }
                };

                if (definingObstacleDrawingMode)
                {
                    elem.DodajWymiarNormalny(tieLeftLCorner, tie_L_L, 1.0, Brushes.Black, "Sp", String.Format("{0:F2}", Sp),
                        true, 2, 0.9, 12, shortLabW, 20); //adding here for convenince

                    // The Dp dimension is drawn on the normal side only when the left rail of the
                    // left track was chosen, and ends 3.5 beyond that rail.
                    KierOdsuniecia dims2location = trackbedMinDpP == TrackbedMinDpPoint.trackL_railL ? KierOdsuniecia.NORMALNY : KierOdsuniecia.ODWROCONY;
                    CDMPunkt dims2loctarget = trackbedMinDpP == TrackbedMinDpPoint.trackL_railL ? pointUnderRailForDp.PolarL(3.5) : pointUnderRailForDp.PolarP(3.5);
                    //dimension to 3.5 m
                    elem.DodajWymiar(pointUnderRailForDp.PolarD(Dp), pointUnderRailForDp, dims2location, dims2loctarget, Brushes.Black,
                        "Dp", String.Format("{0:F2}", Dp),
                        true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                };
            }
            else
            {
                // With two tracks the crown is at basePoint, midway between the axes, so XPt is
                // not used here.
                ZNasypu = this.basePoint.X;
                oddalenie = ZNasypu - pointUnderRailForDp.X;
                trackbedCrown = new CDMPunkt(ZNasypu, pointUnderRailForDp.Y + Dp - Give_dy_fromInclination(sPt, oddalenie));
                CDMPunkt tieL_LcornerL = IfRailTilt ? CDM.Polar(tie_L_L, angle, -Sp) : tie_L_L.PolarL(Sp);
                CDMPunkt tieL_LcornerR = IfRailTilt ? CDM.Polar(tie_L_R, angle, +Sp) : tie_L_R.PolarP(Sp);
                CDMPunkt tieP_LcornerL = IfRailTilt ? CDM.Polar(tie_R_L, angle, -Sp) : tie_R_L.PolarL(Sp);
                CDMPunkt tieP_LcornerR = IfRailTilt ? CDM.Polar(tie_R_R, angle,  Sp) : tie_R_R.PolarP(Sp);
                // Only the outer shoulders (left of the left tie, right of the right tie) produce
                // toes; the inner corners just close the polygon between the two ties.
                ballastL = CDM.PunktPrzecieciaDwochProstych(tieL_LcornerL, tieL_LcornerL.PolarD(10).PolarL(10 * BallastSlope), trackbedCrown,
                    trackbedCrown.PolarL(20).PolarD(Give_dy_fromInclination(sPt, 20)));
                ballastR = CDM.PunktPrzecieciaDwochProstych(tieP_LcornerR, tieP_LcornerR.PolarD(10).PolarP(10 * BallastSlope), trackbedCrown,
                    trackbedCrown.PolarP(20).PolarD(Give_dy_fromInclination(sPt, 20)));
                punktyTF = new CDMKolekcjaPunktow()
                {
                    listaPkt = new List<CDMPunkt>() { tieL_LcornerR, tie_L_R, tie_L_L, tieL_LcornerL, ballastL, trackbedCrown, ballastR, tieP_LcornerR, tie_R_R, tie_R_L, tieP_LcornerL }
                };

                if (definingObstacleDrawingMode)
                {
                    elem.DodajWymiarNormalny(tieL_LcornerL, tie_L_L, 1.0, Brushes.Black, "Sp", String.Format("{0:F2}", Sp)
                        , true, 2, 0.9, 12, shortLabW, 20); //adding here for convenince

                    //dimensions for drawing to 3.5 outside- on left rail it velue, on right rail vala >3.5!!!!
                    KierOdsuniecia dims2location = trackbedMinDpP == TrackbedMinDpPoint.trackL_railL ||
                        trackbedMinDpP == TrackbedMinDpPoint.trackL_railR ? KierOdsuniecia.NORMALNY : KierOdsuniecia.ODWROCONY;
                    // When the chosen rail is an inner one, the target is pushed a further
                    // RailsDist out, so the dimension still ends about 3.5 beyond the outer rail
                    // of that track.
                    CDMPunkt dims2loctarget = null;
                    if (trackbedMinDpP == TrackbedMinDpPoint.trackL_railL) dims2loctarget = pointUnderRailForDp.PolarL(3.5);
                    if (trackbedMinDpP == TrackbedMinDpPoint.trackL_railR) dims2loctarget = pointUnderRailForDp.PolarL(3.5+ RailsDist);
                    if (trackbedMinDpP == TrackbedMinDpPoint.trackR_railL) dims2loctarget = pointUnderRailForDp.PolarP(3.5 + RailsDist);
                    if (trackbedMinDpP == TrackbedMinDpPoint.trackR_railR) dims2loctarget = pointUnderRailForDp.PolarP(3.5);
                    elem.DodajWymiar(pointUnderRailForDp.PolarD(Dp), pointUnderRailForDp, dims2location, dims2loctarget, Brushes.Black,
                        "Dp", String.Format("{0:F2}", Dp),
                        true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                };
            }

            //Add railway ballast
            elem.DodajPoligon(punktyTF, railwayBallastObstacleTexture, brushObstaclesMain, lineThick / drawingLinesScale);

            //Cad
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                bool isItClosed = true;
                CADgen.AddPolyline_fromCDM(punktyTF, isItClosed, true, layerObst + "-L", ObsLineNormal);
            }
        }

        /// <summary>
        /// Builds the trackbed under the ballast and stores trackbedMid, trackbedL and trackbedR,
        /// which trenches, CalculateResults and the bottom outline read.
        /// </summary>
        private void Add_trackbed(ElementyDoNarysowania elem, double scaleFactor)
        {
            // If the ballast step produced no toes or crown, the trackbed is skipped and the
            // earlier trackbed fields keep their values.
            if (ballastL == null || ballastR == null || trackbedCrown == null) return;

            var lineThick = 0.5 * lineThicknessObstacle;

            //trackbedMid
            trackbedMid = trackbedCrown.PolarD(HPt);

            //trackbedL
            var SeL_lverCornerL = ballastL.PolarL(SeL * scaleFactor);
            // The edge corner lies SeL (scaled) beyond the left toe and drops by the crossfall
            // over the unscaled SeL; 0.6 at 5% drops 0.03.
            var SeL_lverCorner = SeL_lverCornerL.PolarD(Give_dy_fromInclination(sPt, SeL));
            // The left trackbed toe is where a 1:TrackbedSlope face from the edge corner meets the
            // crossfall line through trackbedMid, which lies HPt below the crown.
            trackbedL = CDM.PunktPrzecieciaDwochProstych(SeL_lverCorner, SeL_lverCorner.PolarD(10).PolarL(10 * TrackbedSlope), trackbedMid,
                trackbedMid.PolarL(20).PolarD(Give_dy_fromInclination(sPt, 20)));

            //trackbedR
            var SeP_lverCornerR = ballastR.PolarP(SeP * scaleFactor);
            var SeP_lverCorner = SeP_lverCornerR.PolarD(Give_dy_fromInclination(sPt, SeP));
            trackbedR = CDM.PunktPrzecieciaDwochProstych(SeP_lverCorner, SeP_lverCorner.PolarD(10).PolarP(10 * TrackbedSlope), trackbedMid,
                trackbedMid.PolarP(20).PolarD(Give_dy_fromInclination(sPt, 20)));

            // The polygon traces crown, left edge, left toe, mid, right toe and right edge, so its
            // top edge follows the ballast crossfall.
            CDMKolekcjaPunktow punktyTF = new CDMKolekcjaPunktow()
            {
                listaPkt = new List<CDMPunkt>() { trackbedCrown, SeL_lverCorner, trackbedL, trackbedMid, trackbedR, SeP_lverCorner }
            };
            elem.DodajPoligon(punktyTF, railwayTrackbedObstacleTexture, brushObstaclesMain, lineThick / drawingLinesScale);


            bool isItClosed = true;
            //Add dimensions to trackbed only at design step
            if (definingObstacleDrawingMode)
            {
                //HPt
                elem.DodajWymiar(trackbedMid, trackbedCrown, KierOdsuniecia.NORMALNY, trackbedCrown.PolarL(1), Brushes.Black,
                    "HPt", String.Format("{0:F2}", HPt),
                    true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                //SeL
                elem.DodajWymiar(SeL_lverCorner, ballastL, KierOdsuniecia.DOPUNKTU, ballastL.PolarG(Dp + 2), Brushes.Black,
                    "SeL", String.Format("{0:F2}", SeL),
                    true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                //SeP
                elem.DodajWymiar(ballastR, SeP_lverCorner, KierOdsuniecia.DOPUNKTU, ballastR.PolarG(Dp + 2), Brushes.Black,
                    "SeP", String.Format("{0:F2}", SeP),
                    true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);

                //At this  point is valid only for trackbed!
                if (this.OneRailway)
                {
                    //Xpt at railway axis
                    if (XPt < 0)
                    {
                        // The XPt dimension spans from the crown's vertical to the axis; a
                        // negative XPt means the axis is to the right of the crown, so the span is
                        // built rightward.
                        elem.DodajWymiar(trackbedMid, trackbedMid.PolarP(-XPt), KierOdsuniecia.DOGORY, trackbedMid.PolarD(1.5), Brushes.Black,
                            "XPt", String.Format("{0:F2}", XPt),
                            true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                    }
                    else
                    {
                        elem.DodajWymiar(trackbedMid.PolarL(XPt), trackbedMid, KierOdsuniecia.DOGORY, trackbedMid.PolarD(1.5), Brushes.Black,
                            "XPt", String.Format("{0:F2}", XPt),
                            true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                    }
                }


                //Incilnations
                string incliText1 = String.Format("1:{0:F1}", TrackbedSlope);
                // Slope labels sit at the midpoint of each side face, shifted by the global slope
                // label offsets; the text shows TrackbedSlope as 1:n with one decimal.
                CDMPunkt inclTextPos1L = CDM.Symetria(SeL_lverCorner, trackbedL).PolarG(slopeDy).PolarP(slopeDx);
                elem.DodajTekst1(inclTextPos1L, inclinationFontColor, inclinationBackground,
                    Brushes.Transparent, 0.8, inclinationFontSize, incliText1,
                    40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);
                CDMPunkt inclTextPos1R = CDM.Symetria(SeP_lverCorner, trackbedR).PolarG(slopeDy).PolarL(slopeDx);
                elem.DodajTekst1(inclTextPos1R, inclinationFontColor, inclinationBackground,
                    Brushes.Transparent, 0.8, inclinationFontSize, incliText1,
                    40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 2);

                // The crossfall label shows sPt as a percentage with one decimal, placed above the
                // middle of each half of the trackbed top.
                string incliText2 = String.Format("{0:F1}%", sPt);
                CDMPunkt inclTextPos2L = CDM.Symetria(SeL_lverCorner, trackbedCrown).PolarG(inclinationDy);
                elem.DodajTekst1(inclTextPos2L, inclinationFontColor, inclinationBackground2,
                    Brushes.Transparent, 0.8, inclinationFontSize, incliText2,
                    30, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 4);
                CDMPunkt inclTextPos2R = CDM.Symetria(trackbedCrown, SeP_lverCorner).PolarG(inclinationDy);
                elem.DodajTekst1(inclTextPos2R, inclinationFontColor, inclinationBackground2,
                    Brushes.Transparent, 0.8, inclinationFontSize, incliText2,
                    30, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center, 4);

            }


            //Cad
            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddPolyline_fromCDM(punktyTF, isItClosed, true, layerObst + "-L", ObsLineMid);
            }
        }

        /// <summary>
        /// Both trenches must be non-null. Each considered trench is attached to the trackbed toe
        /// on its side and to an axis point: the left axis for the left trench, and the right axis,
        /// or the only axis on a single track, for the right trench.
        /// </summary>
        private void ConsiderDrawingTrenches(ElementyDoNarysowania elem, double scaleFactor)
        {
            if ((TrenchLeft.IsConsidered || TrenchRight.IsConsidered))
            {
                CDMPunkt trenchLeftTrackBedPoint = null, trenchRightTrackBedPoint = null;
                if (TrenchLeft.IsConsidered)
                {
                    //determine trackbedPoint
                    trenchLeftTrackBedPoint = trackbedL;
                    CDMPunkt tLA = railway_axisLine_L;  //Point at axis used for trench structure
                                                        //lets draw LEFT trench
                    if (trenchLeftTrackBedPoint != null)
                        TrenchLeft.GiveElementsToDraw(elem, tLA, trenchLeftTrackBedPoint, scaleFactor, CADgen, definingObstacleDrawingMode);
                }
                if (TrenchRight.IsConsidered)
                {
                    trenchRightTrackBedPoint = trackbedR;
                    CDMPunkt tRA = OneRailway ? railway_axisLine_L : railway_axisLine_R; //Point at axis used for trench structure
                    //Lets draw right Trench
                    if (trenchRightTrackBedPoint != null)
                        TrenchRight.GiveElementsToDraw(elem, tRA, trenchRightTrackBedPoint, scaleFactor, CADgen, definingObstacleDrawingMode);
                }

            }

        }

        private void AddSuperstructureLine(ElementyDoNarysowania elem)
        {
            if (ProgramWorkingMode == ProgramMode.BridgeGenerator && maxHeightPoint != null)
            {
                CDMPunkt horizLinePoint = maxHeightPoint.PolarG(DistanceGaugeSuperstructure);
                elem.DodajLiniePrzerywana(horizLinePoint.PolarL(3), horizLinePoint.PolarP(3), brushObstaclesSuperstructure,
                    lineThicknessObstacleAxis / drawingLinesScale, drawingLinesScale * 0.7, drawingLinesScale * 0.3);

                //Add dimension
                if (definingObstacleDrawingMode)
                {
                    elem.DodajWymiar(maxHeightPoint, horizLinePoint, KierOdsuniecia.ODWROCONY, maxHeightPoint.PolarP(1.5), Brushes.Black,
                    "SUN", String.Format("{0:F2}", DistanceGaugeSuperstructure),
                    true, 2, obstacleDimsOpacity, 12, shortLabW, 20, 7);
                }
            }
        }

        //dida liczenia punktu, pod którym stosuje się odległość Dp
        private CDMPunkt GivePointUnderRailForDp(double angle, double scaleFactor, out TrackbedMinDpPoint trackbedMinDpP)
        {
                // Each reference point sits RailH + Gpk below the rail head, which matches the
                // underside of the tie built in AddSingeTie.
                CDMPunkt railHeadLaxisCorner = railway_axisLine_L.PolarD(RailH + Gpk); //corner of rail head
                // A null right axis marks a single track, so this point is only available for two
                // tracks.
                CDMPunkt railHeadPaxisCorner = railway_axisLine_R != null ? railway_axisLine_R.PolarD(RailH + Gpk) : null;
                CDMPunkt givedPoint = null;

                // Tilt enabled with RailTilt 0 also lands here, since GiveRadAngleFromTilt then
                // returns an angle of 0.
                if (IfRailTilt == false || (IfRailTilt && angle == 0 && Math.Round(RailTilt, 3) == 0))  //no tilt
                {
                    // Both options use the left track: a positive crossfall takes its right rail,
                    // and zero or negative takes its left rail, each 0.5 * RailsDist from the
                    // axis.
                    if (!OneRailway)
                    {
                        //railway = spacing/2 - object with default scale 1
                        if (sPt > 0)
                        {
                            givedPoint = railHeadLaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor);
                            trackbedMinDpP = TrackbedMinDpPoint.trackL_railR;
                        } //rail on left - + probe right
                        else
                        {
                            //rail on right, negative probes slope, but OUTEMOST rail!
                            givedPoint = railHeadLaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor);
                            trackbedMinDpP = TrackbedMinDpPoint.trackL_railL;
                        }

                        return givedPoint;
                    }
                    else   //  1 RAILWAY
                    {
                        // The left rail is taken when crossfall and crown offset have opposite
                        // signs, or when either rounds to 0. The defaults sPt 5 and XPt 2 take the
                        // right rail at X 0.7525 and report trackL_railR.
                        if (sPt > 0 && XPt < 0 || (sPt < 0 && XPt > 0) ||
                            (Math.Round(XPt, 3) == 0 || Math.Round(sPt, 3) == 0)) //lev left
                        {
                            givedPoint = railHeadLaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor);
                            trackbedMinDpP = TrackbedMinDpPoint.trackL_railL;
                            //Positive,PositiveS and negative,NegativeS
                        } //rail on left - + probe right
                        else
                        {
                            givedPoint = railHeadLaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor);
                            trackbedMinDpP = TrackbedMinDpPoint.trackL_railR;
                        } //rail on right, negative probes slope, but OUTEMOST rail!
                        return givedPoint;
                    }
                }
                else
                {
                    //there is IfRaiTilt
                    if (!OneRailway)
                    {
                        //test for no transition through perpendicullar line 3mb
                        //tunnel traffic!  near 3mb only for Sp - fairly  too small probes for negative to do such change..
                        if (Math.Round(sPt, 3) == 0)
                        {
                            //probes are horizontally
                            if (RailTiltDir == RailTiltDirection.left)
                            {
                                //rotated angle - only rail is rotated, axis of track remains -here taken arbitrary on leftRail corner
                                givedPoint = railHeadLaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor);
                                // With no crossfall the rail on the tilt side of the left track is
                                // used, rotated about the left axis by the tilt angle.
                                givedPoint = givedPoint.Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                                trackbedMinDpP = TrackbedMinDpPoint.trackL_railL;
                            }
                            else
                            {
                                givedPoint = railHeadLaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor);
                                givedPoint = givedPoint.Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                                trackbedMinDpP = TrackbedMinDpPoint.trackL_railR;
                            }
                        }
                        else
                        {
                            //from 0 to 3 mb
                            if (sPt > 0)
                            {
                                // With positive crossfall and left tilt, the left rail of the
                                // right track is used and rotated about the right axis; right tilt
                                // uses the right rail of the left track.
                                if (RailTiltDir == RailTiltDirection.left)
                                {
                                    givedPoint = railHeadPaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor);
                                    givedPoint = givedPoint.Rotacja(railway_axisLine_R, CDM.Rad_Deg(angle));
                                    trackbedMinDpP = TrackbedMinDpPoint.trackR_railL;
                                }
                                else
                                {
                                    givedPoint = railHeadLaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor);
                                    givedPoint = givedPoint.Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                                    trackbedMinDpP = TrackbedMinDpPoint.trackL_railR;
                                }
                            }
                            else
                            {
                                // With negative crossfall the choice mirrors: left tilt uses the
                                // left rail of the left track, and right tilt the right rail of
                                // the right track, each rotated about its own axis.
                                if (RailTiltDir == RailTiltDirection.left)
                                {
                                    givedPoint = railHeadLaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor);
                                    givedPoint = givedPoint.Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                                    trackbedMinDpP = TrackbedMinDpPoint.trackL_railL;
                                }
                                else
                                {
                                    givedPoint = railHeadPaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor);
                                    givedPoint = givedPoint.Rotacja(railway_axisLine_R, CDM.Rad_Deg(angle));
                                    trackbedMinDpP = TrackbedMinDpPoint.trackR_railR;
                                }
                            }
                        }


                        return givedPoint;
                    }
                    else
                    {
                        //!!!!ONERAIL!!!!!
                        CDMPunkt L_RotatedP = railHeadLaxisCorner.PolarL((0.5 * RailsDist) * scaleFactor).Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                        // For one track both rail-side points are rotated about the single axis,
                        // giving the two candidates compared below.
                        CDMPunkt R_RotatedP = railHeadLaxisCorner.PolarP((0.5 * RailsDist) * scaleFactor).Rotacja(railway_axisLine_L, CDM.Rad_Deg(angle));
                        CDMPunkt highestPoint = null, probeLowerPoint = null;
                        double wdepth = Math.Abs(R_RotatedP.X - L_RotatedP.X);  //horizontal defth of rail between rails
                        highestPoint = L_RotatedP.PolarD(Dp);// highest point projectoin down - is a floor for both
                        // The probe point is the projection Dp below the left point, moved across
                        // the rail span and raised or lowered by the crossfall according to where
                        // the crown lies relative to the rails.
                        if (XPt < 0)
                    {
                        // XPt is compared unscaled with the rotated point's X.
                        if (XPt < L_RotatedP.X)
                        {
                            //xpt is outside depth of rail construction - for sure lower point is Railway (+Dp) from "R" corner
                            probeLowerPoint = highestPoint.PolarP(wdepth).PolarD(Give_dy_fromInclination(sPt, wdepth)); //R point -> angle oo
                        }
                        else
                        {
                            // The crown lies within the rail span, so the probe rises to the crown
                            // over deltaX and then falls over the rest of the span.
                            double deltaX = Math.Abs(L_RotatedP.X - XPt * scaleFactor);   //X from railway start till right end - left in cross-section diagram
                            probeLowerPoint = highestPoint.PolarP(deltaX).
                                PolarG(Give_dy_fromInclination(sPt, deltaX)).PolarP(wdepth - deltaX).
                                PolarD(Give_dy_fromInclination(sPt, wdepth - deltaX));  //goign from alwasy lower hleft corner then probe  formula optimalized  less functions!
                        }
                    }
                    else
                    //positivXPT
                    {
                        // The crown lies right of the rotated right rail, so the probe rises by
                        // the crossfall over the whole span.
                        if (XPt > R_RotatedP.X)
                        {
                            //// positive probing leading to rail Head,lower rail than left (rail has tilt), probeing from left t corner by angle in desginFor- we are on top for sure!
                            //treak angle as from negative, but mirroring by X - lower is outter (right)
                            probeLowerPoint = highestPoint.PolarP(wdepth).PolarG(Give_dy_fromInclination(sPt, wdepth)); //R point
                        }
                        else
                        {
                            //X close to railway railway, but still > 0 - left from railway in cross section diagram!
                            double deltaX = Math.Abs(-L_RotatedP.X + XPt * scaleFactor);
                            probeLowerPoint = highestPoint.PolarP(deltaX).
                                PolarG(Give_dy_fromInclination(sPt, deltaX)).PolarP(wdepth - deltaX).
                                PolarD(Give_dy_fromInclination(sPt, wdepth - deltaX));  //goign from alwasy lower hleft corner then probe  formula optimalized  less functions!
                        }
                    }

                    // If the probe sits more than Dp below the right point, the left rail governs;
                    // for example 0.35 against Dp 0.3 chooses the left rail, and otherwise the
                    // right rail is reported as trackR_railR.
                    double distanceH = probeLowerPoint.Y - R_RotatedP.Y;
                    givedPoint = distanceH > Dp ? L_RotatedP : R_RotatedP;  //R if probe distance is greater than default le higher - left from railway 
                    trackbedMinDpP = distanceH > Dp ? TrackbedMinDpPoint.trackL_railL : TrackbedMinDpPoint.trackR_railR;
                    return givedPoint;
                }
            }
        }

        /// <summary>
        /// Returns a rectangle whose top edge is centred on middleUp, W * scaleFactor wide and H
        /// tall (height unscaled), listed top-left, top-right, bottom-right, bottom-left.
        /// </summary>
        private CDMKolekcjaPunktow GiveSimpleRectangle(CDMPunkt middleUp, double H, double W, double scaleFactor)
        {
            CDMPunkt railTieCornerL = middleUp.PolarL(0.5 * W * scaleFactor);
            CDMPunkt railTieCornerR = middleUp.PolarP(0.5 * W * scaleFactor);
            CDMPunkt railTieCornerlowerL = railTieCornerL.PolarD(H);
            CDMPunkt railTieCornerlowerR = railTieCornerR.PolarD(H);

            return new CDMKolekcjaPunktow()
            {
                listaPkt = new List<CDMPunkt>() { railTieCornerL, railTieCornerR, railTieCornerlowerR, railTieCornerlowerL }
            };
        }

        /// <summary>
        /// Vertical change for a percentage slope over a horizontal distance; sign comes only from
        /// incl, so 5% over -20 or 20 gives 1.0 and -5% gives -1.0.
        /// </summary>
        private double Give_dy_fromInclination(double incl, double dX)
        {
            return incl * 0.01 * Math.Abs(dX);
        }

        /// <summary>
        /// Returns the rail tilt angle in radians from the cant over the rail spacing; 0.15 over
        /// 1.505 gives about 0.0998 rad. RailTilt must lie within ±RailsDist, otherwise Math.Asin
        /// returns NaN.
        /// </summary>
        private double GiveRadAngleFromTilt()
        {
            double angle = Math.Asin(0.5 * RailTilt / (0.5 * RailsDist));
            if (RailTiltDir == RailTiltDirection.left) angle = -angle;  //az - left, right + (in general Rad-Deg LC_CDM system), but opposite in rotation -because rotation is inverted in Wpf flaim!
            return angle; //here result in rad
        }

        /// <summary>
        /// Needs both the gauge top and the governing height point, and runs only in
        /// BridgeGenerator mode. It draws the opening-width dimensions and the dashed border lines
        /// at the result widths.
        /// </summary>
        private void AddResultsDimensions(ElementyDoNarysowania elem, CDMPunkt axis, double scaleFactor)
        {
            if (topGaugePoint == null || maxHeightPoint == null) return;
            if (ProgramWorkingMode != ProgramMode.BridgeGenerator) return;
            double dimsLower = 0.5;

            // The dimension line sits at the obstacle axis, 0.5 above the superstructure line,
            // which is itself the clearance above the governing point.
            CDMPunkt axisUp = new CDMPunkt(axis.X, maxHeightPoint.Y - DistanceGaugeSuperstructure - dimsLower);
            // Result widths are in metres, so they are multiplied by the scale factor to land on
            // the drawn trackbed edges.
            CDMPunkt cornerL = axisUp.PolarL(Results.LeftAxisDistans * scaleFactor);
            CDMPunkt cornerR = axisUp.PolarP(Results.RightAxisDistans * scaleFactor);

            if (definingObstacleDrawingMode)
            {
                elem.DodajWymiar(cornerL, axisUp, KierOdsuniecia.DOPUNKTU, axisUp.PolarG(1), Brushes.Black,
                    "OOL", String.Format("{0:F2}", Results.LeftAxisDistans),
                    false, 2, obstacleDimsOpacity, 12, 80, 20, 7);

                elem.DodajWymiar(axisUp, cornerR, KierOdsuniecia.DOPUNKTU, axisUp.PolarG(1), Brushes.Black,
                    "OOP", String.Format("{0:F2}", Results.RightAxisDistans),
                    false, 2, obstacleDimsOpacity, 12, 80, 20, 7);

                elem.DodajWymiar(cornerL, cornerR, KierOdsuniecia.DOPUNKTU, axisUp.PolarG(2.25), Brushes.Black,
                    "CSP", String.Format("{0:F2}", Results.TotalWidth),
                    false, 2, obstacleDimsOpacity, 12, 80, 20, 7);
            }

            //lines to crated trench (or standard CSP lines for definingObstacle)
            double distDown = 0;
            CDMPunkt leftPoint, rightPoint;
            if (definingObstacleDrawingMode)
            {
                // distDown is chosen so that the line ends at absolute Y 1, one unit below rail
                // level in definition mode; for example axisUp.Y -7.5 gives distDown 8.5.
                distDown =-axisUp.Y+ 1;

                leftPoint = GivePointDownForBorderLines(cornerL, distDown, true);
                elem.DodajLiniePrzerywana(cornerL, leftPoint, brushObstaclesBorders, lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale * 1, drawingLinesScale * 0.4);

                rightPoint = GivePointDownForBorderLines(cornerR, distDown, false);
                elem.DodajLiniePrzerywana(cornerR, rightPoint, brushObstaclesBorders, lineThicknessObstacleAxis / drawingLinesScale,
                    drawingLinesScale * 1, drawingLinesScale * 0.4);
            }
            else
            {
                // Outside definition mode the border lines run down to absolute Y 10, with shorter
                // dash and gap lengths.
                distDown =-axisUp.Y+ 10;
                leftPoint = GivePointDownForBorderLines(cornerL, distDown, true);
                elem.DodajLiniePrzerywana(cornerL, leftPoint, brushObstaclesBorders, lineThicknessObstacleAxis / drawingLinesScale,
                    0.5 * drawingLinesScale * 1, 0.5 * drawingLinesScale * 0.4);

                rightPoint = GivePointDownForBorderLines(cornerR, distDown, false);
                elem.DodajLiniePrzerywana(cornerR, rightPoint, brushObstaclesBorders, lineThicknessObstacleAxis / drawingLinesScale,
                    0.5 * drawingLinesScale * 1, 0.5 * drawingLinesScale * 0.4); 
            }
        }

        /// <summary>
        /// Returns the lower end for a border line: normally distDown below the upper point, but
        /// extended to 1 below the trench terrain when that terrain lies lower. A null upper point
        /// gives null.
        /// </summary>
        private CDMPunkt GivePointDownForBorderLines(CDMPunkt upperPoint, double distDown, bool left)
        {
            if (upperPoint == null) return null;
            double geometricDownPoint = upperPoint.Y + distDown;
            // With Y downward, a larger terrain Y means lower terrain; a geometric end at Y 1 and
            // terrain at Y 2.5 give an end at Y 3.5.
            if (left && TrenchLeft != null && TrenchLeft.IsConsidered && TrenchLeft.TerrainBehindTrenchPoint.Y > geometricDownPoint)
            return new CDMPunkt(upperPoint.X, TrenchLeft.TerrainBehindTrenchPoint.Y + 1);
            if (!left && TrenchRight != null && TrenchRight.IsConsidered && TrenchRight.TerrainBehindTrenchPoint.Y > geometricDownPoint)
                return new CDMPunkt(upperPoint.X, TrenchRight.TerrainBehindTrenchPoint.Y + 1);
            
            return upperPoint.PolarD(distDown);
        }
    }
}
