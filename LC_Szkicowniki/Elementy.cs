/*
 * Holds plain records for the display list: polygons, lines, polylines, circles, arcs, three kinds
 * of labels and framed text boxes. ElementyDoNarysowania fills them with values already converted
 * to canvas units, so whoever draws them only has to place them. The fields are public and are not
 * checked.
 */
using System.Windows;
using System.Windows.Media;

namespace LC_Szkicowniki
{
    // The items of the display list, in canvas units, read by the code that puts them on a Canvas.

    public class Poligon
    {
        /// <summary>
        /// Vertices in canvas units.
        /// </summary>
        public PointCollection PC;
        public bool czyJestWykresem;
        public SolidColorBrush kolorWypelnienia;
        public Brush kolorObrysu;
        /// <summary>
        /// przezroczystosc starts at 1, so items built without setting it are fully opaque.
        /// </summary>
        public double grubosc, przezroczystosc = 1;
        public int ZIndex;
        /// <summary>
        /// Starts true; ElementyDoNarysowania sets it false for the level-mark triangle.
        /// </summary>
        public bool czyDoDWG = true;
    }

    public class Linia
    {
        /// <summary>
        /// End points in canvas units.
        /// </summary>
        public double X1, Y1, X2, Y2;
        public Brush kolor;
        public double grubosc, przezroczystosc = 1;
        public int ZIndex;
    }

    public class Polilinia
    {
        public PointCollection PC;
        public Brush kolor;
        public double grubosc, przezroczystosc = 1;
        public int ZIndex;
    }

    public class Okrag
    {
        public double X1, Y1, R;
        public Brush kolorObrysu, kolorWypelnienia;
        public double grubosc, przezroczystosc = 1;
        public int ZIndex;
    }

    public class Luk
    {
        public double x, y, radius, start_angle, end_angle;
        public SweepDirection lukDir;
        public Brush kolor;
        public double grubosc;
    }

    /// <summary>A dimension value label; its name is the key the canvas editing looks the value up by.</summary>
    public class EtykietaZmiennej
    {
        /// <summary>
        /// nazwaZmiennej is the lookup key; wartosc is the text shown.
        /// </summary>
        public string nazwaZmiennej = "", wartosc = "";
        public Brush kolor;
        /// <summary>
        /// DodajWymiar puts X, Y at the dimension line's midpoint, moved 2 units outward. It sets
        /// kierPrzesB and kierPrzesH to 0, −0.5 or −1 depending on the label's side.
        /// </summary>
        public double opacity = 1, fontSize, labW, labH, X, Y, kierPrzesB, kierPrzesH;
        public bool czyDoEdycji;
        public int ZIndex;
    }

    public class Etykieta2
    {
        public string tekst = "";
        public Brush kolor;
        public double fontSize, X, Y, kierPrzesB, kierPrzesH;
        public int ZIndex;
    }

    public class Etykieta3
    {
        public string narzuconaJednostkaOpcj = "", nazwaObc = "", tekstOpcjonalny = "", wartosc = "";
        public Brush kolorTekstu, kolorTla;
        public double fontSize, X, Y, kierPrzesB, kierPrzesH;
        public int ZIndex;
    }

    public class Tekst
    {
        public string tekst = "";
        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;
        /// <summary>
        /// As DodajTekst1 sets them, X, Y is the box's top-left corner, and B and H are its width
        /// and height.
        /// </summary>
        public double B, H, grRamki, Opacity = 1, fontSize, Luz, X, Y;
        public Brush kolorTekstu, kolorRamki, kolorTla;
        public int ZIndex;
    }
}
