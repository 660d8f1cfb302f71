/*
 * Holds drawing settings for the WPF canvases: a few per-instance button and window colors, plus
 * many static brushes, line thicknesses, dimension offsets, font sizes and scales that drawing
 * code reads directly. The static members are shared mutable state, so assigning one changes every
 * drawing made after that point, while the instance fields belong to each Options object.
 * DajVisualBrushObc builds a hatched tile brush from a given color, and GiveLineScale picks a
 * number by drawing mode. Static brushes are parsed from strings when the type is first
 * initialized, so a malformed color string would make the whole class fail at that moment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LC_CDM;
using LC_Szkicowniki;
using BridgeVarGen.Core.Drawing;

namespace BridgeVarGen.Core.Drawing
{
    public class Options
    {
        /// <summary>
        /// Unlike almost everything below, these are instance fields, so each new Options object
        /// parses and owns its own three brushes.
        /// </summary>
        public SolidColorBrush inactiveButtonColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#A9B7C0");
        public SolidColorBrush activeButtonColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#EFD9C1");
        public SolidColorBrush mainBackground = (SolidColorBrush)new BrushConverter().ConvertFrom("#C7D8C6");
        /// <summary>
        /// Holds a Color value rather than a brush, and is set in the constructor instead of by an
        /// initializer.
        /// </summary>
        public Color kolorOkno;
        public Options()
        {
            kolorOkno = (Color) ColorConverter.ConvertFromString("#7faab5");
        }
        /// <summary>
        /// Static auto-properties with no initializer here, so they keep their type's default until
        /// some code assigns them, and every user of Options sees the same two values.
        /// </summary>
        public static CDMPunkt dimsLower1point { get; set;}
        public static CDMPunkt dimsLower2point { get; set; }

        /// <summary>
        /// Returns a new VisualBrush on each call that tiles a 20 by 20 square. Viewport and
        /// Viewbox are both absolute and equal, so the canvas content maps one to one onto each
        /// tile. Both paths draw the same diagonal from the tile's lower-left corner to its
        /// upper-right corner. The colored stroke is 30 wide; the farthest tile corners lie about
        /// 14.1 from that diagonal, which is under its half-width of 15, so it covers the whole
        /// tile and acts as background. The thin black line is added to the canvas after it, so it
        /// is drawn on top and gives diagonal hatching as the tiles repeat.
        /// </summary>
        public static VisualBrush DajVisualBrushObc(SolidColorBrush kolor)
        {
            VisualBrush obszarChroniony = new VisualBrush();
            Canvas TL = new Canvas();
            Path areaOcTemp1 = new Path();  //czarne linie
            Path areaOcTemp2 = new Path();  //żółtawe pasy/tło

            // Ustawienia dla VisualBrush
            obszarChroniony.TileMode = TileMode.Tile;
            obszarChroniony.Viewport = new Rect(0, 0, 20, 20);
            obszarChroniony.ViewportUnits = BrushMappingMode.Absolute;
            obszarChroniony.Viewbox = new Rect(0, 0, 20, 20);
            obszarChroniony.ViewboxUnits = BrushMappingMode.Absolute;

            // Linie w tle (czarne, cienkie)
            areaOcTemp1.Stroke = Brushes.Black;
            areaOcTemp1.StrokeThickness = 0.2;
            areaOcTemp1.Data = Geometry.Parse("M 0 20 L 20 0");

            // Pasy w przód (grube)
            areaOcTemp2.Stroke = kolor;
            areaOcTemp2.StrokeThickness = 30;
            areaOcTemp2.Data = Geometry.Parse("M 0 20 L 20 0");

            // Dodawanie do canvasa
            TL.Children.Add(areaOcTemp2);
            TL.Children.Add(areaOcTemp1);
            obszarChroniony.Visual = TL; // Przypisanie do VisualBrush

            return obszarChroniony;
        }

        /// <summary>
        /// Returns 1 while an obstacle is being defined and 3 otherwise, so GiveLineScale(false)
        /// gives 3.
        /// </summary>
        public static double GiveLineScale(bool definingObstacle)
        {
            return definingObstacle ? 1 : 3;
        }
        /// <summary>
        /// The axis line is the thickest at 2.5, and the thin line is half the default of 2.
        /// </summary>
        public static double lineThicknessObstacle = 2;
        public static double lineThicknessObstacleThin = 1;
        public static double lineThicknessObstacleAxis = 2.5;
        public static double obstacleDimsOpacity = 0.7;

        // Obstacle drawing colors
        public static SolidColorBrush brushObstaclesMain = Brushes.Black;
        public static SolidColorBrush brushObstaclesMain2 = Brushes.DimGray;
        public static SolidColorBrush brushObstaclesAxis = (SolidColorBrush)new BrushConverter().ConvertFrom("#0D99FF");
        public static SolidColorBrush brushObstaclesSuperstructure = Brushes.Brown;
        public static SolidColorBrush brushObstaclesBorders = Brushes.Green;
        public static SolidColorBrush brushObstaclesGauge = Brushes.Gray;
        public static SolidColorBrush roadObstacleTexture = (SolidColorBrush)new BrushConverter().ConvertFrom("#102D6CEF");
        public static SolidColorBrush roadObstacleTexture2 = Brushes.SandyBrown;
        public static SolidColorBrush railwayTieObstacleTexture = Brushes.SaddleBrown;
        public static SolidColorBrush railwayBallastObstacleTexture = Brushes.DarkGray;
        public static SolidColorBrush railwayTrackbedObstacleTexture = Brushes.SandyBrown;

        // UI drawing colors
        public static SolidColorBrush brushDistinctColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#89aee8"));
        public static SolidColorBrush brushPickingScalePopUp = Brushes.Gray;
        public static SolidColorBrush brushPickingRoutePopUp = Brushes.LightPink;
        public static SolidColorBrush brushGripRectangle = Brushes.Gray;
        public static SolidColorBrush brushLineScale = Brushes.Black;
        public static SolidColorBrush brushLineRoute = Brushes.Purple;
        public static SolidColorBrush brushLineTerrain = Brushes.Brown;
        public static SolidColorBrush brushLineBottomTerrainForSupports = Brushes.DarkOrange;
        public static SolidColorBrush brushDesignedTerrainLine = Brushes.DarkGoldenrod;
        public static SolidColorBrush brushLineObstacleAxis = Brushes.Blue;
        public static SolidColorBrush brushLineBridgeAxis = Brushes.Black;
        public static SolidColorBrush brushBridgeArea = Brushes.LightPink;
        public static SolidColorBrush brushBridgeAreaKm = Brushes.MediumVioletRed;
        public static SolidColorBrush brushUNtopViewPolygon = Brushes.CadetBlue;
        public static SolidColorBrush brushSuperstructureDark = Brushes.LightSlateGray;
        public static SolidColorBrush brushSuperstructureLight = Brushes.Silver;
        public static SolidColorBrush brushSupportDark = Brushes.LightSlateGray;
        public static SolidColorBrush brushSupportLight = Brushes.Silver;
        /// <summary>
        /// Used through its own field, not the TBEventHandlers fields with the same name.
        /// </summary>
        public static SolidColorBrush kolorAktywnegoTB = (SolidColorBrush)new BrushConverter().ConvertFrom("#89aee8");
        /// <summary>
        /// TBEventHandlers keeps private fields with these names and sets its active color from
        /// PrimaryColor and its inactive color from Brushes.DarkGray, so reassigning these two
        /// static fields does not restyle its text box.
        /// </summary>
        public static SolidColorBrush kolorNieaktywnegoTB = Brushes.DarkGray;

        // ── Colors / Theme ──────────────────────────────────────────────────────────
        public static SolidColorBrush PrimaryColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#0D99FF");
        public static SolidColorBrush distinctColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#A9B7C0");
        public static SolidColorBrush mainBackgroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#C7D8C6");

        // ── Scale / Sizing ──────────────────────────────────────────────────────────
        public static Skala DrawingObstaclesScale = Skala.Skala_8cm;
        public static Skala DrawingInLevelsScale = Skala.Skala_12cm;
        // Top view drawn from the launching CAD program's route: the same km range as the levels
        public static Skala DrawingInTopViewMapBCScale = Skala.Skala_12cm;

        // ── Simple support drawing ──────────────────────────────────────────────────
        // Gap between support bridge-axis line and road symbol line (axis moves up)
        public static double supportAxisLineAboveRoadLineDy = 4.0;
        // Length of the piles drawn under a foundation (m)
        public static double pilesDrawingLength = 3.0;

        // ── Dimension positions ─────────────────────────────────────────────────────
        public static double dimsLower0 = 2.0;
        public static double dimsLower1 = 3.0;
        public static double dimsLower2 = 4.0;
        public static double dimsLower3 = 5.0;
        public static double dimsUpper1 = 1.25;
        public static double dimsUpper2 = 2.25;
        public static double dimsUpper3 = 3.25;
        public static double dimsVert1 = 1.0;
        public static double dimsVert2 = 3.5;
        public static double dimsVert3 = 6.0;

        // ── Label widths ────────────────────────────────────────────────────────────
        public static double shortLabW = 60;
        public static double mediumLabW = 65;

        // ── Inclination label ───────────────────────────────────────────────────────
        public static SolidColorBrush inclinationFontColor = Brushes.Black;
        public static SolidColorBrush inclinationBackground = Brushes.Transparent;
        public static SolidColorBrush inclinationBackground2 = (SolidColorBrush)new BrushConverter().ConvertFrom("#33C97F8F");
        public static double inclinationFontSize = 9;
        // Level marks (kota): on the levels canvas, and when an obstacle is being defined
        public static double levelsFontSize = 8;
        public static double levelsFontSizeML = 12;
        public static double inclinationDy = 0.45;
        public static double slopeDy = 0.15;
        public static double slopeDx = 0.5;

        // ── Special-obstacle dimension origins ──────────────────────────────────────
        public static CDMPunkt BCdim_upper_row0_point = new CDMPunkt(0, -2);
        public static CDMPunkt BCdim_lower_row0_Y = new CDMPunkt(0, 3);
    }
}
