/*
 * Describes a trench cut on one side of a section and draws it as a five-point polyline. Setting a
 * slope, the bottom width, the terrain level or the bottom level raises PropertyChanged and
 * recomputes TotalWidth. That recomputation needs the grade and start points that
 * GiveElementsToDraw caches, so TotalWidth stays unchanged until the first draw.
 * GiveElementsToDraw builds the contour outward from the start point: down a slope, across the
 * bottom, up a second slope to the terrain level, then along a fixed strip of terrain. It stores
 * two of those points for later use. AddDimensions then labels the contour, but only in
 * obstacle-defining mode, and a CAD polyline is added only outside that mode.
 */
using BridgeVarGen.Core;
using BridgeVarGen.Core.Drawing;
using BridgeVarGen.Core.Models;
using LC_CDM;
using LC_DWGJson.Document;
using LC_Szkicowniki;
using System;
using System.Windows;
using System.Windows.Media;

namespace BridgeVarGen.Obstacles.Railway.Models
{
    public class Trench : ICopyable<Trench>
    {
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without
        /// arguments.
        /// </summary>
        protected void NotifyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyChange = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyChange));
            }
        }

        public ProgramMode ProgramWorkingMode { get; set; }
        /// <summary>
        /// These three values are cached by the last GiveElementsToDraw call and reused by
        /// CalculateTotalWidth and AddDimensions.
        /// </summary>
        CDMPunkt _gradePoint;
        CDMPunkt _startPoint;
        double _scaleFactor;
        /// <summary>
        /// The label widths are refreshed from Options on each draw.
        /// </summary>
        double shortLabW;
        double mediumLabW;

        /// <summary>
        /// This is the width of the terrain strip drawn past the outer top edge. It is added
        /// unscaled to TotalWidth and scaled in the drawing.
        /// </summary>
        private double _terrainWidth { get; set; } = 0.5;
        /// <summary>
        /// The min/max pairs travel with the trench and are copied by CopyToOriginal; the setters
        /// in this class do not check values against them.
        /// </summary>
        public double Slope_min { get; set; } = 1;
        public double Slope_max { get; set; } = 3;
        public double BotWidth_min { get; set; } = 0.2;
        public double BotWidth_max { get; set; } = 1;
        public double BotLev_min { get; set; } = 0.1;
        public double BotLev_max { get; set; } = 10;
        public double TerrainLev_min { get; set; } = -10;
        public double TerrainLev_max { get; set; } = 10;
        bool _isConsidered = false;
        public bool IsConsidered
        {
            get => _isConsidered;
            set
            {
                _isConsidered = value;
            }
        }
        bool _leftSide { get; set; }
        /// <summary>
        /// Changing the side neither recomputes TotalWidth nor notifies; the new side takes effect
        /// on the next draw or width calculation.
        /// </summary>
        public bool LeftSide
        {
            get => _leftSide;
            set
            {
                _leftSide = value;
            }
        }

        double _rightSideSlope = 0;
        /// <summary>
        /// Slopes are the run per unit of height, shown in labels as "1:n". Each slope is
        /// multiplied by a height to give a horizontal width.
        /// </summary>
        public double RightSideSlope
        {
            get => _rightSideSlope;
            set
            {
                _rightSideSlope = value;
                NotifyChange();
                CalculateTotalWidth();
            }
        }
        double _leftSideSlope = 0;
        public double LeftSideSlope
        {
            get => _leftSideSlope;
            set
            {
                _leftSideSlope = value;
                NotifyChange();
                CalculateTotalWidth();
            }
        }
        double _bottomWidth = 0;
        public double BottomWidth
        {
            get => _bottomWidth;
            set
            {
                _bottomWidth = value;
                NotifyChange();
                CalculateTotalWidth();
            }
        }
        double _terrainLevel = 0;
        public double TerrainLevel
        {
            get => _terrainLevel;
            set
            {
                _terrainLevel = value;
                NotifyChange();
                CalculateTotalWidth();
            }
        }
        double _bottomLevel = 0;
        public double BottomLevel
        {
            get => _bottomLevel;
            set
            {
                _bottomLevel = value;
                NotifyChange();
                CalculateTotalWidth();
            }
        }

        double _totalWidth = 0;
        public double TotalWidth { get => _totalWidth; set => _totalWidth = value; }
        public CDMPunkt TerrainBehindTrenchPoint { get; set; } = null;
        public CDMPunkt TrenchBottomPoint { get; set; } = null;
        /// <summary>
        /// Because the event starts with a no-op delegate, NotifyChange works even when nothing has
        /// subscribed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };
        public Trench()
        {
            
        }
        /// <summary>
        /// These setters run while _gradePoint is still null, so CalculateTotalWidth returns at
        /// once and TotalWidth stays 0 until the trench is drawn.
        /// </summary>
        public Trench(bool left, ProgramMode programWorkingMode)
        {
            ProgramWorkingMode = programWorkingMode;
            LeftSide = left;
            // A trench is included in the drawing by default only in BridgeGenerator mode.
            IsConsidered = ProgramWorkingMode == ProgramMode.BridgeGenerator;
            RightSideSlope = 1.5;
            LeftSideSlope = 1.5;
            BottomWidth = 0.5;
            TerrainLevel = -0.6;
            BottomLevel = 1;
        }

        /// <summary>
        /// The explicit flag overrides the mode-based default set by the chained constructor.
        /// </summary>
        public Trench(bool left, ProgramMode programWorkingMode, bool isConsidered) : this(left, programWorkingMode)
        {
            IsConsidered = isConsidered;
        }

        /// <summary>
        /// The geometry setters on the target recompute its width from its own cached points.
        /// TotalWidth is copied after them, so the copied value is the one kept. The two stored
        /// points are assigned by reference. LeftSide and ProgramWorkingMode are not copied.
        /// </summary>
        public void CopyToOriginal(Trench target)
        {
            if(target == null) return;
            target.IsConsidered = this.IsConsidered;
            target.RightSideSlope = this.RightSideSlope;
            target.LeftSideSlope = this.LeftSideSlope;
            target.BottomWidth = this.BottomWidth;
            target.TerrainLevel = this.TerrainLevel;
            target.BottomLevel = this.BottomLevel;
            target.TotalWidth = this.TotalWidth;
            target.Slope_min = this.Slope_min;
            target.Slope_max = this.Slope_max;
            target.BotWidth_min = this.BotWidth_min;
            target.BotWidth_max = this.BotWidth_max;
            target.BotLev_min = this.BotLev_min;
            target.BotLev_max = this.BotLev_max;
            target.TerrainLev_min = this.TerrainLev_min;
            target.TerrainLev_max = this.TerrainLev_max;
            target._terrainWidth = this._terrainWidth;
            target.TrenchBottomPoint = this.TrenchBottomPoint;
            target.TerrainBehindTrenchPoint = this.TerrainBehindTrenchPoint;
        }

        /// <summary>
        /// Sums four unscaled widths: near slope, bottom, far slope and terrain strip. For example,
        /// with grade Y 0, TerrainLevel -0.6, start Y 0.2, BottomLevel 1, both slopes 1.5 and
        /// BottomWidth 0.5: trench level is 0.6 and bottom level is max(0.2, 0.6) + 1 = 1.6. That
        /// gives 1.4·1.5 + 0.5 + 1.0·1.5 + 0.5 = 4.6.
        /// </summary>
        public void CalculateTotalWidth(CDMPunkt gradePoint = null)
        {
            if(gradePoint != null) _gradePoint = gradePoint;
            if (_gradePoint == null) return;

            double localTrenchLevel = _gradePoint.Y - TerrainLevel;

            // BottomLevel is measured from whichever Y is greater, the start point's or the local
            // terrain level.
            double localBottomLevel = Math.Max(_startPoint.Y, localTrenchLevel) + this.BottomLevel;

            double trenchHeight = Math.Abs(localBottomLevel - _startPoint.Y);

            // This is at least BottomLevel, because localBottomLevel already includes the larger
            // of the two Y values.
            double trenchheight2 = localBottomLevel - localTrenchLevel;

            // The contour runs toward decreasing X on the left side. The first slope met from the
            // start point is then the one on the right of the bottom, so RightSideSlope applies
            // there; the right side mirrors this.
            double trenchSlope = LeftSide ? this.RightSideSlope : this.LeftSideSlope;
            double trenchSlope2 = LeftSide ? this.LeftSideSlope : this.RightSideSlope;


            double width1 = trenchHeight * trenchSlope;

            double width2 = this.BottomWidth;

            double width3 = trenchheight2 * trenchSlope2;

            double width4 = _terrainWidth;
            this.TotalWidth = width1 + width2 + width3 + width4;
        }

        public void GiveElementsToDraw(ElementyDoNarysowania elem, CDMPunkt gradePoint, CDMPunkt startPoint, double scaleFactor, CadDocument? CADgen, bool definingObstacleDrawingMode = false)
        {
            // When skipped, nothing is drawn and the previously stored points and cached values
            // stay as they were.
            if (!this.IsConsidered || gradePoint == null || startPoint == null) return;
            this.shortLabW = Options.shortLabW;
            this.mediumLabW = Options.mediumLabW;
            double lineScale = Options.GiveLineScale(definingObstacleDrawingMode);

            this._gradePoint = gradePoint;
            this._startPoint = startPoint;
            this._scaleFactor = scaleFactor;
            

            // A value of -1 makes every horizontal offset run toward decreasing X for a left-side
            // trench.
            double modifierSide = LeftSide ? -1 : 1;

            double localTrenchLevel = gradePoint.Y - TerrainLevel;

            double localBottomLevel = Math.Max(startPoint.Y, localTrenchLevel) + this.BottomLevel;

            CDMPunkt p1 = new CDMPunkt(startPoint.X, startPoint.Y);

            double trenchHeight = localBottomLevel - p1.Y;

            double trenchSlope = LeftSide ? this.RightSideSlope : this.LeftSideSlope;

            // Only horizontal offsets are multiplied by scaleFactor; the Y levels are used
            // unscaled.
            double firstStep = Math.Abs(trenchHeight) * trenchSlope * scaleFactor;

            CDMPunkt p2 = new CDMPunkt(p1.X + modifierSide * firstStep, localBottomLevel);
            CDMPunkt p3 = new CDMPunkt(p2.X + modifierSide * this.BottomWidth * scaleFactor, localBottomLevel);

            // This is the outer end of the bottom, the corner farther from the start point.
            this.TrenchBottomPoint = p3;

            double trenchheight2 = localBottomLevel - localTrenchLevel;

            double trenchSlope2 = LeftSide ? this.LeftSideSlope : this.RightSideSlope;

            double secondStep = trenchheight2 * trenchSlope2 * scaleFactor;

            CDMPunkt p4 = new CDMPunkt(p3.X + modifierSide * secondStep, localTrenchLevel);
            CDMPunkt p5 = new CDMPunkt(p4.X + modifierSide * _terrainWidth * scaleFactor, localTrenchLevel);

            this.TerrainBehindTrenchPoint = p5;

            CDMKolekcjaPunktow contour = new CDMKolekcjaPunktow();
            contour.Add(p1);
            contour.Add(p2);
            contour.Add(p3);
            contour.Add(p4);
            contour.Add(p5);
            // The line thickness is divided by lineScale, so the drawn weight follows the current
            // drawing mode.
            elem.DodajPolilinie(contour, Options.brushObstaclesMain, Options.lineThicknessObstacle / lineScale, 1, 1);

            // AddDimensions receives p2, p3 and p4 under its own names p1, p2 and p3.
            this.AddDimensions(elem, p2, p3, p4, gradePoint, LeftSide, scaleFactor, definingObstacleDrawingMode);


            // This runs after the grade and start points are cached, so TotalWidth matches the
            // contour just drawn.
            this.CalculateTotalWidth();
            // The CAD copy goes on the obstacle layer with a "-L" suffix, and only outside
            // obstacle-defining mode.
            if (CADgen != null && !definingObstacleDrawingMode)
                CADgen.AddPolyline_fromCDM(contour, false, true, CADoptions.layerObst + "-L", CADoptions.ObsLineThick, "Continuous", 0);
        }

        #region Dims
        /// <summary>
        /// Here p1 and p2 are the bottom corners near and far from the start point, and p3 is the
        /// top of the outer slope. Tags begin with "RL" on the left side and "RP" on the right.
        /// </summary>
        void AddDimensions(ElementyDoNarysowania elem, CDMPunkt p1, CDMPunkt p2, CDMPunkt p3, CDMPunkt gradePoint, bool left, double scaleFactor, bool definingObstacleDrawingMode)
        {
            if (!definingObstacleDrawingMode) return;
            string dimTag;
            double dimValue;
            // Dimension of trench width
            if (left)
            {
                dimTag = "RLd";
                dimValue = this.BottomWidth;
                // The points are swapped on the left so that both sides pass the bottom corners in
                // order of increasing X.
                elem.DodajWymiar(p2, p1, 
                    KierOdsuniecia.dol, p2.PolarD(Options.dimsLower0), 
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, shortLabW, 20, xScaleValue: 7);

            }
            else
            {
                dimTag = "RPd";
                dimValue = this.BottomWidth;
                elem.DodajWymiar(p1, p2,
                    KierOdsuniecia.dol, p1.PolarD(Options.dimsLower0), 
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, 
                    shortLabW, 20, xScaleValue: 7);
            }

            double localTrenchLevel = gradePoint.Y - TerrainLevel;

            if (left)
            {
                // The BottomLevel dimension ends at the start point when it lies below the terrain
                // level (greater Y), otherwise at the outer top corner. This matches the Math.Max
                // used to place the bottom.
                CDMPunkt p1Local = _startPoint.Y > localTrenchLevel ? _startPoint : p3;
                dimTag = "RLH";
                dimValue = this.BottomLevel;
                elem.DodajWymiar(p2, p1Local, 
                    KierOdsuniecia.lewo, p3.PolarL(Options.dimsVert1), 
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, 
                    shortLabW, 20, xScaleValue: 7);
            }
            else
            {
                CDMPunkt p1Local = _startPoint.Y > localTrenchLevel ? _startPoint : p3;
                dimTag = "RPH";
                dimValue = this.BottomLevel;
                elem.DodajWymiar(p2, p1Local,
                    KierOdsuniecia.prawo, p3.PolarP(Options.dimsVert1), 
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, 
                    shortLabW, 20, xScaleValue: 7);
            }

            dimTag = left ? "RLN" : "RPN";
            dimValue = this.TerrainLevel;
            if (left)
            {
                // The TerrainLevel dimension spans the outer top corner and the grade point, with
                // the order set by the sign of TerrainLevel.
                CDMPunkt p1Local = TerrainLevel < 0 ? p3: gradePoint;
                CDMPunkt p2Local = TerrainLevel < 0 ? gradePoint : p3;
                elem.DodajWymiar(p1Local, p2Local,
                    KierOdsuniecia.lewo, p3.PolarL(Options.dimsVert2),
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, mediumLabW, 20, xScaleValue: 7);
            }
            else
            {
                CDMPunkt p1Local = TerrainLevel < 0 ? p3 : gradePoint;
                CDMPunkt p2Local = TerrainLevel < 0 ? gradePoint : p3;
                elem.DodajWymiar(p1Local, p2Local,
                    KierOdsuniecia.prawo, p3.PolarP(Options.dimsVert2),
                    Brushes.Black, dimTag,
                    $"{dimValue:F2}", true, 2,
                    Options.obstacleDimsOpacity, 12, mediumLabW, 20, xScaleValue: 7);
            }

            // Dim slope
            string valueSlope1 = $"1:{LeftSideSlope:F1}";
            // Each label sits beside its slope, placed from CDM.Symetria of that slope's end
            // points and shifted by Options.slopeDy and slopeDx. The near slope shows the same
            // slope value that GiveElementsToDraw used for it on that side.
            string valueSlope2 = $"1:{RightSideSlope:F1}";
            CDMPunkt text1 = null;
            CDMPunkt text2 = null;
            if (left)
            {
                text1 = CDM.Symetria(_startPoint, p1).PolarG(Options.slopeDy).PolarP(Options.slopeDx);
                elem.DodajTekst1(text1, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent,
                    0.8, Options.inclinationFontSize, valueSlope2, 40, 14);

                text2 = CDM.Symetria(p2, p3).PolarG(Options.slopeDy).PolarL(Options.slopeDx);
                elem.DodajTekst1(text2, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent,
                    0.8, Options.inclinationFontSize, valueSlope1, 40, 14);
            }
            else
            {
                text1 = CDM.Symetria(_startPoint, p1).PolarG(Options.slopeDy).PolarL(Options.slopeDx);
                elem.DodajTekst1(text1, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent,
                    0.8, Options.inclinationFontSize, valueSlope1, 40, 14);

                text2 = CDM.Symetria(p2, p3).PolarG(Options.slopeDy).PolarP(Options.slopeDx);
                elem.DodajTekst1(text2, Options.inclinationFontColor, Options.inclinationBackground, Brushes.Transparent,
                    0.8, Options.inclinationFontSize, valueSlope2, 40, 14);
            }
        }
        #endregion
    }
}
