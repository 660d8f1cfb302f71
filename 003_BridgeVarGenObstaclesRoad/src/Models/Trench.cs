/*
 * Models one side's ditch beside a road from its slopes, bottom width, terrain level and bottom
 * level, and produces a horizontal TotalWidth and a drawn outline. GiveElementsToDraw stores the
 * grade point, start point and scale. It then builds a five-point polyline down a slope, across
 * the bottom, up the far slope and along a fixed terrain strip, and adds dimensions and CAD
 * polylines. CalculateTotalWidth repeats that geometry without scaling, from the setters and after
 * drawing, using the points that drawing last stored. LeftSide mirrors the outline toward
 * decreasing X and swaps which slope sits next to the start point.
 */
using LC_CDM;
using System.Windows;
using System.Windows.Media;
using LC_Szkicowniki;
using LC_DWGJson.Document;
using LC_DWGJson;
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Drawing;

namespace BridgeVarGen.Obstacles.Road.Models
{
    public class Trench : RoadsBase, ICopyable<Trench>
    {
        #region Properties

        /// <summary>
        /// Cached by GiveElementsToDraw. CalculateTotalWidth reads _gradePoint and _startPoint from
        /// here, so a width recalculation follows the last drawn geometry.
        /// </summary>
        private CDMPunkt _gradePoint;
        private CDMPunkt _startPoint;
        private double _scaleFactor;
        /// <summary>
        /// Label widths copied from Options at the start of each drawing and used by AddDimensions.
        /// </summary>
        private double shortLabW;
        private double mediumLabW;

        public ProgramMode ProgramWorkingMode { get; set; }

        /// <summary>
        /// When false, GiveElementsToDraw draws nothing and leaves the bottom and terrain points as
        /// they were.
        /// </summary>
        private bool _isConsidered;
        public bool IsConsidered
        {
            get { return _isConsidered; }
            set { _isConsidered = value; }
        }


        private bool _leftSide { get; set; }
        /// <summary>
        /// Sets the drawing direction and the slope order. CopyToOriginal does not copy it, so a
        /// target keeps its own side.
        /// </summary>
        public bool LeftSide 
        {
            get { return _leftSide; }
            set { _leftSide = value; }
        }

        /// <summary>
        /// Each geometric setter notifies and then recalculates TotalWidth, which has no effect
        /// until a grade point has been stored.
        /// </summary>
        private double _rightSideSlope;
        public double RightSideSlope
        {
            get { return _rightSideSlope; }
            set
            {
                _rightSideSlope = value;
                NotifyChange("RightSideSlope");
                CalculateTotalWidth();
            }
        }

        private double _leftSideSlope;
        public double LeftSideSlope
        {
            get { return _leftSideSlope; }
            set
            {
                _leftSideSlope = value;
                NotifyChange("LeftSideSlope");
                CalculateTotalWidth();
            }
        }

        private double _bottomWidth;
        public double BottomWidth
        {
            get { return _bottomWidth; }
            set
            {
                _bottomWidth = value;
                NotifyChange("BottomWidth");
                CalculateTotalWidth();
            }
        }

        private double _terrainLevel;
        public double TerrainLevel
        {
            get { return _terrainLevel; }
            set
            {
                _terrainLevel = value;
                NotifyChange("TerrainLevel");
                CalculateTotalWidth();

            }
        }

        private double _bottomLevel;
        public double BottomLevel
        {
            get { return _bottomLevel; }
            set
            {
                _bottomLevel = value;
                NotifyChange("BottomLevel");
                CalculateTotalWidth();
            }
        }

        /// <summary>
        /// Unscaled width of the flat terrain strip added past the far slope, both in TotalWidth
        /// and as the last polyline segment.
        /// </summary>
        private double _terrainWidth { get; set; } = 0.5;
        
        private double _totalWidth;
        /// <summary>
        /// Settable directly. CopyToOriginal sets it after the setters have recalculated, so the
        /// copied value wins.
        /// </summary>
        public double TotalWidth
        {
            get { return _totalWidth; }
            set { _totalWidth = value; }
        }

        /// <summary>
        /// Range values stored with the trench and carried over by CopyToOriginal.
        /// </summary>
        public double Slope_min { get; set; } = 1;
        public double Slope_max { get; set; } = 3;
        public double BotWidth_min { get; set; } = 0.2;
        public double BotWidth_max { get; set; } = 1;
        public double BotLev_min { get; set; } = 0.1;
        public double BotLev_max { get; set; } = 10;
        public double TerrainLev_min { get; set; } = -10;
        public double TerrainLev_max { get; set; } = 10;


        /// <summary>
        /// Set by each GiveElementsToDraw call that draws: the end of the terrain strip and the far
        /// end of the bottom.
        /// </summary>
        public CDMPunkt TerrainBehindTrenchPoint { get; set; }
        public CDMPunkt TrenchBottomPoint { get; set; }

        #endregion

        #region Constructors
        public Trench(){ }

        /// <summary>
        /// The defaults pass through the setters, but no grade point is stored yet, so their
        /// CalculateTotalWidth calls return early and TotalWidth stays 0.
        /// </summary>
        public Trench(bool left, ProgramMode programWorkingMode)
        {
            ProgramWorkingMode = programWorkingMode;

            LeftSide = left;
            // A new ditch is considered by default only in the generator mode.
            IsConsidered = ProgramWorkingMode == ProgramMode.BridgeGenerator ? true : false;

            RightSideSlope = 1.5;
            LeftSideSlope = 1.5;
            BottomWidth = 0.5;
            TerrainLevel = -0.6;
            BottomLevel = 1;
        }

        /// <summary>
        /// Applies the same defaults, then overrides IsConsidered with the given flag whatever the
        /// mode.
        /// </summary>
        public Trench(bool left, ProgramMode programWorkingMode, bool isConsidered)
            : this(left, programWorkingMode)
        {
            IsConsidered = isConsidered;
        }
        #endregion

        /// <summary>
        /// Copies through the target's setters, so each geometric assignment recalculates the
        /// target's TotalWidth from its own cached points; TotalWidth is then overwritten with this
        /// instance's value. LeftSide, ProgramWorkingMode and the cached drawing points stay the
        /// target's own. A null target is ignored.
        /// </summary>
        public void CopyToOriginal(Trench target)
        {
            if (target == null)
                return;
            target.IsConsidered = IsConsidered;
            target.RightSideSlope = RightSideSlope;
            target.LeftSideSlope = LeftSideSlope;
            target.BottomWidth = BottomWidth;
            target.TerrainLevel = TerrainLevel;
            target.BottomLevel = BottomLevel;
            target.TotalWidth = TotalWidth;
            target.Slope_min = Slope_min;
            target.Slope_max = Slope_max;
            target.BotWidth_min = BotWidth_min;
            target.BotWidth_max = BotWidth_max;
            target.BotLev_min = BotLev_min;
            target.BotLev_max = BotLev_max;
            target.TerrainLev_min = TerrainLev_min;
            target.TerrainLev_max = TerrainLev_max;
            target._terrainWidth = _terrainWidth;
            target.TrenchBottomPoint = TrenchBottomPoint;
            target.TerrainBehindTrenchPoint = TerrainBehindTrenchPoint;

        }

        #region Methods

        /// <summary>
        /// A grade point passed in replaces the cached one; with none cached, it returns without
        /// changing TotalWidth. The start point comes from the last GiveElementsToDraw call.
        /// </summary>
        public void CalculateTotalWidth(CDMPunkt gradePoint = null)
        {
            if (gradePoint != null)
                _gradePoint = gradePoint;
            if (_gradePoint == null)
                return;

            // h is the larger Y of the start point and the terrain, and the bottom lies
            // BottomLevel beyond it, so hh2 is at least BottomLevel. Example: grade Y 0,
            // TerrainLevel -0.6, start Y 0.2 and BottomLevel 1 give h1 0.6, h 0.6, h2 1.6, hh1 1.4
            // and hh2 1.0.
            double h1 = _gradePoint.Y - TerrainLevel;
            double h = System.Math.Max(_startPoint.Y, h1);
            double h2 = h + BottomLevel;
            double hh1 = System.Math.Abs(h2 - _startPoint.Y);
            double hh2 = h2 - h1;

            // rslope is the slope next to the start point: RightSideSlope on the left side and
            // LeftSideSlope on the right, matching GiveElementsToDraw.
            double rslope = LeftSide ? RightSideSlope : LeftSideSlope;
            double lslope = LeftSide ? LeftSideSlope : RightSideSlope;

            double panelDistance = hh1 * rslope;
            double botDistance = BottomWidth;
            double terrainDistance = hh2 * lslope;
            double extraTerrain = _terrainWidth;

            // Unscaled sum. With both slopes 1.5, BottomWidth 0.5 and the example above: 2.1 + 0.5
            // + 1.5 + 0.5 = 4.6.
            TotalWidth = panelDistance + botDistance + terrainDistance + extraTerrain;
        }

        /// <summary>
        /// Returns at once unless the trench is considered and both points are given. The caching
        /// below must stay ahead of the AddDimensions and CalculateTotalWidth calls, which read the
        /// cached start point.
        /// </summary>
        public void GiveElementsToDraw(ElementyDoNarysowania elem, CDMPunkt gradePoint, CDMPunkt startPoint, double scaleFactor, CadDocument CADdoc, CadDocument CADgen, bool definingObstacleDrawingMode = false)
        {
            if (!(IsConsidered && gradePoint != null && startPoint != null))
                return;

            shortLabW = Options.shortLabW;
            mediumLabW = Options.mediumLabW;
            double lineScale = Options.GiveLineScale(definingObstacleDrawingMode);

            _gradePoint = gradePoint;
            _startPoint = startPoint;
            _scaleFactor = scaleFactor;

            // sin is only a direction sign: -1 sends the outline toward decreasing X on the left
            // side.
            double sin = LeftSide ? -1 : 1;
            double h1 = gradePoint.Y - TerrainLevel;
            double h = System.Math.Max(startPoint.Y, h1);
            double h2 = h + BottomLevel;

            CDMPunkt p1 = new CDMPunkt(startPoint.X, startPoint.Y);
            double dy1 = h2 - p1.Y;
            double slope1 = LeftSide ? RightSideSlope : LeftSideSlope;
            // Horizontal offsets are height times slope times scaleFactor, while Y values stay
            // unscaled. Abs keeps this offset pointing outward whatever the sign of dy1.
            double dx1 = System.Math.Abs(dy1) * slope1 * scaleFactor;
            CDMPunkt p2 = new CDMPunkt(p1.X + sin * dx1, h2);
            CDMPunkt p3 = new CDMPunkt(p2.X + sin * BottomWidth*scaleFactor, h2);
            TrenchBottomPoint = p3;

            double slope2 = LeftSide ? LeftSideSlope : RightSideSlope;
            double hh = h2 - h1;
            double dx2 = hh * slope2 * scaleFactor;
            // p4 is where the far slope meets the terrain level h1, and p4_2 adds the terrain
            // strip beyond it.
            CDMPunkt p4 = new CDMPunkt(p3.X + sin * dx2, h1);
            CDMPunkt p4_2 = new CDMPunkt(p4.X + sin * _terrainWidth * scaleFactor, h1);
            TerrainBehindTrenchPoint = p4_2;

            

            // Outline order: start, foot of the first slope, end of the bottom, top of the far
            // slope, end of the terrain strip.
            CDMKolekcjaPunktow colRL = new CDMKolekcjaPunktow();
            colRL.Add(p1);
            colRL.Add(p2);
            colRL.Add(p3);
            colRL.Add(p4);
            colRL.Add(p4_2);

            // Line thickness is divided by the scale that Options gives for the current drawing
            // mode.
            elem.DodajPolilinie(colRL, Options.brushObstaclesMain, Options.lineThicknessObstacle / lineScale);
            AddDimensions(elem, p2, p3, p4, gradePoint, LeftSide, scaleFactor, definingObstacleDrawingMode,CADdoc);
            // Recomputes TotalWidth using the points just cached.
            CalculateTotalWidth();

            // The CAD document gets the outline only in BC mode. The generated document
            // gets it in every mode except obstacle-definition drawing.
            if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null)
            {
                CADdoc.AddPolyline_fromCDM(colRL, false, true, "DRPrzSka-L", eWidth.G050, "Continuous", 0, 0);
            }

            if (CADgen != null && !definingObstacleDrawingMode)
            {
                CADgen.AddPolyline_fromCDM(colRL, false, true, "DRPrzSka-L", eWidth.G050, "Continuous", 0, 0);
            }

        }

        /// <summary>
        /// Adds labels only when drawing to define the obstacle. Its p1, p2 and p3 are the caller's
        /// p2, p3 and p4: the two ends of the bottom and the top of the far slope.
        /// </summary>
        private void AddDimensions(ElementyDoNarysowania elem, CDMPunkt p1, CDMPunkt p2, CDMPunkt p3, CDMPunkt gradePoint, bool left, double scaleFactor, bool definingObstacleDrawingMode, CadDocument CADdoc)
        {
            if (!definingObstacleDrawingMode)
                return;

            string opis;
            double waartosc;
            // The left side passes the bottom's ends in reverse order and offsets from p2 instead
            // of p1. The label shows BottomWidth with two decimals, so 0.5 reads 0.50.
            if (left)
            {
                opis = "RLd";
                waartosc = BottomWidth;
                elem.DodajWymiar(p2, p1, KierOdsuniecia.Dol, p2.PolarD(Options.dimsLower0), Brushes.Black, opis, $"{waartosc:F2}", true, 2, Options.obstacleDimsOpacity, 12, shortLabW, 20, 7);
            }
            else
            {
                opis = "RPd";
                waartosc = BottomWidth;
                elem.DodajWymiar(p1, p2, KierOdsuniecia.Dol, p1.PolarD(Options.dimsLower0), Brushes.Black, opis, $"{waartosc:F2}", true,2, Options.obstacleDimsOpacity, 12, shortLabW, 20, 7);
            }

            // The BottomLevel dimension runs from the bottom to whichever of the start point and
            // the terrain point has the larger Y, the same h used for the bottom, so its length
            // equals BottomLevel.
            double h1 = gradePoint.Y - TerrainLevel;
            if (left)
            {
                // H-poziom denka
                CDMPunkt topPanelPoint = _startPoint.Y > h1 ? _startPoint : p3;
                opis = "RLH";
                waartosc = BottomLevel;
                elem.DodajWymiar(p2, topPanelPoint, KierOdsuniecia.Lewo, p3.PolarL(Options.dimsVert1), Brushes.Black, opis,$"{waartosc:F2}", true, 2, Options.obstacleDimsOpacity, 12, shortLabW, 20, 7);
            }
            else
            {
                CDMPunkt topPanelPoint = _startPoint.Y > h1 ? _startPoint : p3;
                opis = "RPH";
                waartosc = BottomLevel;
                elem.DodajWymiar(p2, topPanelPoint, KierOdsuniecia.Prawo, p3.PolarP(Options.dimsVert1), Brushes.Black, opis, $"{waartosc:F2}",true, 2, Options.obstacleDimsOpacity, 12, shortLabW, 20, 7);
            }

            // N - poziom terenu
            opis = left ? "RLN" : "RPN";
            waartosc = TerrainLevel;
            if (left)
            {
                // The terrain dimension spans the grade point and the top of the far slope, and
                // the order of its ends flips when TerrainLevel is negative.
                CDMPunkt beg = TerrainLevel < 0 ? p3 : gradePoint;
                CDMPunkt end = TerrainLevel < 0 ? gradePoint : p3;
                elem.DodajWymiar(beg, end, KierOdsuniecia.Lewo, p3.PolarL(Options.dimsVert2), Brushes.Black, opis, $"{waartosc:F2}", true, 2, Options.obstacleDimsOpacity, 12, mediumLabW, 20, 7);
            }
            else
            {
                CDMPunkt beg = TerrainLevel < 0 ? p3 : gradePoint;
                CDMPunkt end = TerrainLevel < 0 ? gradePoint : p3;
                elem.DodajWymiar(beg, end, KierOdsuniecia.Prawo, p3.PolarP(Options.dimsVert2), Brushes.Black, opis, $"{waartosc:F2}", true, 2, Options.obstacleDimsOpacity, 12, mediumLabW, 20, 7);
            }

            // nachylenie skarpy
            string opis1 = $"1:{LeftSideSlope:F1}", opis2 = $"1:{RightSideSlope:F1}";
            // Labels read 1:n with one decimal, so 1.5 reads 1:1.5. The start-side slope gets
            // RightSideSlope on the left and LeftSideSlope on the right, matching the drawing.
            // Each label is anchored at CDM.Symetria of the slope's ends, shifted by
            // Options.slopeDy and slopeDx.
            CDMPunkt hp1 = null, hp2 = null;

            if (left)
            {
                hp1 = CDM.Symetria(_startPoint, p1).PolarG(Options.slopeDy).PolarP(Options.slopeDx);
                elem.DodajTekst1(hp1, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, opis2, 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center);
                hp2 = CDM.Symetria(p2, p3).PolarG(Options.slopeDy).PolarL(Options.slopeDx);
                elem.DodajTekst1(hp2, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, opis1, 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center);

                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null && hp1 != null && hp2 != null)
                {
                    // In BC mode the CAD slope symbols use the same pairing, with RightSideSlope
                    // passed negated.
                    CADdoc.AddSlope_fromCDM(CDM.Symetria(_startPoint, p1), true, -RightSideSlope, "DRPrzSka-W", eWidth.G018, 0);
                    CADdoc.AddSlope_fromCDM(CDM.Symetria(p2, p3), true, LeftSideSlope, "DRPrzSka-W", eWidth.G018, 0);
                }
            }
            else
            {
                hp1 = CDM.Symetria(_startPoint, p1).PolarG(Options.slopeDy).PolarL(Options.slopeDx);
                elem.DodajTekst1(hp1, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, opis1, 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center);
                hp2 = CDM.Symetria(p2, p3).PolarG(Options.slopeDy).PolarP(Options.slopeDx);
                elem.DodajTekst1(hp2, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent, 0.8, Options.inclinationFontSize, opis2, 40, 14, 1, 0, HorizontalAlignment.Center, VerticalAlignment.Center);

                if (ProgramWorkingMode == ProgramMode.BC_przeszkoda && CADdoc != null && hp1 != null && hp2 != null)
                {
                    CADdoc.AddSlope_fromCDM(CDM.Symetria(_startPoint, p1), true, LeftSideSlope, "DRPrzSka-W", eWidth.G018, 0);
                    CADdoc.AddSlope_fromCDM(CDM.Symetria(p2, p3), true, -RightSideSlope, "DRPrzSka-W", eWidth.G018, 0);
                }
            }


        }
        #endregion



    }
}
