using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LC_CDM;

namespace LC_Szkicowniki
{
    /// <summary>
    /// A display list built in model coordinates and kept in canvas units: each Dodaj* maps its points
    /// through the origin (coordX·canvasW, coordY·canvasH) and the scale Mnoznik, and fills the lists below.
    /// Model Y grows downward like the canvas, so no axis is flipped here. Thicknesses, font sizes and label
    /// sizes are given in canvas units already; lengths of dashes and symbols are model lengths.
    /// </summary>
    public class ElementyDoNarysowania
    {
        private const double DipNaCm = 96.0 / 2.54;

        private readonly double x0, y0;

        public ElementyDoNarysowania(int canvasH, int canvasW, double coordX, double coordY, Jednostki units, Skala scale)
        {
            x0 = coordX * canvasW;
            y0 = coordY * canvasH;
            // Every drawing of the program gives its coordinates in metres, whatever unit it names: the
            // long section is built over the same points with zycie (LevelsViewModel) and with cm
            // (BridgeResultsViewModel). So the unit does not change the scale.
            Mnoznik = CanvasNaMetr(scale);
        }

        /// <summary>Canvas units per model unit.</summary>
        public double Mnoznik { get; }

        public List<Poligon> listaPoligonow { get; } = new List<Poligon>();
        public List<Linia> listaLinii { get; } = new List<Linia>();
        public List<Polilinia> listaPolilinii { get; } = new List<Polilinia>();
        public List<Okrag> listaCircle { get; } = new List<Okrag>();
        public List<Luk> listaLukow { get; } = new List<Luk>();
        public List<EtykietaZmiennej> listaPunktow { get; } = new List<EtykietaZmiennej>();
        public List<Etykieta2> listaPunktow2 { get; } = new List<Etykieta2>();
        public List<Etykieta3> listaPunktow3 { get; } = new List<Etykieta3>();
        public List<Tekst> listaTekstow { get; } = new List<Tekst>();

        // Canvas units per metre of the model: the named scales as screen centimetres per model length
        // (Skala_8cm 8 cm per 10 m for the obstacle editor, Skala_12cm 12 cm per 100 m for the long sections);
        // wewnetrzna draws one canvas unit per model unit.
        private static double CanvasNaMetr(Skala scale) => scale switch
        {
            Skala.Skala50 => 100.0 / 50 * DipNaCm,
            Skala.m_1_100 => 100.0 / 100 * DipNaCm,
            Skala.Skala_8cm => 8 * DipNaCm / 10,
            Skala.Skala_12cm => 12 * DipNaCm / 100,
            _ => 1.0,
        };

        /// <summary>Merges both lists into a new one; a null side gives the other side.</summary>
        public static ElementyDoNarysowania operator +(ElementyDoNarysowania a, ElementyDoNarysowania b)
        {
            if (a == null) return b;
            if (b == null) return a;
            var wynik = new ElementyDoNarysowania(a);
            foreach (var e in new[] { a, b })
            {
                wynik.listaPoligonow.AddRange(e.listaPoligonow);
                wynik.listaLinii.AddRange(e.listaLinii);
                wynik.listaPolilinii.AddRange(e.listaPolilinii);
                wynik.listaCircle.AddRange(e.listaCircle);
                wynik.listaLukow.AddRange(e.listaLukow);
                wynik.listaPunktow.AddRange(e.listaPunktow);
                wynik.listaPunktow2.AddRange(e.listaPunktow2);
                wynik.listaPunktow3.AddRange(e.listaPunktow3);
                wynik.listaTekstow.AddRange(e.listaTekstow);
            }
            return wynik;
        }

        // An empty list with the same origin and scale.
        private ElementyDoNarysowania(ElementyDoNarysowania wzor)
        {
            x0 = wzor.x0;
            y0 = wzor.y0;
            Mnoznik = wzor.Mnoznik;
        }

        private Point NaCanvas(CDMPunkt p) => new Point(x0 + p.X * Mnoznik, y0 + p.Y * Mnoznik);

        private PointCollection NaCanvas(CDMKolekcjaPunktow pc)
        {
            var wynik = new PointCollection();
            foreach (var p in pc.listaPkt)
                if (p != null) wynik.Add(NaCanvas(p));
            return wynik;
        }

        private void Odcinek(Point a, Point b, Brush kolor, double grubosc, double przezroczystosc, int ZIndex) =>
            listaLinii.Add(new Linia { X1 = a.X, Y1 = a.Y, X2 = b.X, Y2 = b.Y, kolor = kolor, grubosc = grubosc, przezroczystosc = przezroczystosc, ZIndex = ZIndex });

        /// <summary>A straight line. thickConstant is the line's ZIndex.</summary>
        public void DodajLinie(CDMPunkt p1, CDMPunkt p2, Brush kolor, double grubosc, double przezroczystosc = 1, int thickConstant = 1)
        {
            if (p1 == null || p2 == null) return;
            Odcinek(NaCanvas(p1), NaCanvas(p2), kolor, grubosc, przezroczystosc, thickConstant);
        }

        /// <summary>A dashed line: dashes of dlKreski with gaps of dlPrzerwy (model lengths).</summary>
        public void DodajLiniePrzerywana(CDMPunkt p1, CDMPunkt p2, Brush kolor, double grubosc, double dlKreski, double dlPrzerwy) =>
            DodajWzor(p1, p2, kolor, grubosc, new[] { dlKreski, dlPrzerwy }, 1, 1);

        /// <summary>A centre line: dash dlKreski, gap dlPrzerwy, dot dlKropki, gap dlPrzerwy (model lengths).</summary>
        public void DodajLinieOsiowa(CDMPunkt p1, CDMPunkt p2, Brush kolor, double grubosc, double dlKreski, double dlPrzerwy, double dlKropki,
                                     double przezroczystosc = 1, int ZIndex = 1) =>
            DodajWzor(p1, p2, kolor, grubosc, new[] { dlKreski, dlPrzerwy, dlKropki, dlPrzerwy }, przezroczystosc, ZIndex);

        // Cuts p1-p2 into the drawn pieces of a repeating pattern (even entries drawn, odd entries skipped).
        private void DodajWzor(CDMPunkt p1, CDMPunkt p2, Brush kolor, double grubosc, double[] wzor, double przezroczystosc, int ZIndex)
        {
            if (p1 == null || p2 == null) return;
            Point a = NaCanvas(p1), b = NaCanvas(p2);
            Vector d = b - a;
            double dl = d.Length, okres = 0;
            foreach (var w in wzor) okres += Math.Max(0, w) * Mnoznik;
            if (dl == 0 || okres <= 0 || wzor[0] <= 0 || dl / okres > 5000)
            {
                Odcinek(a, b, kolor, grubosc, przezroczystosc, ZIndex);
                return;
            }
            d /= dl;
            double s = 0;
            for (int i = 0; s < dl; i = (i + 1) % wzor.Length)
            {
                double e = Math.Min(dl, s + Math.Max(0, wzor[i]) * Mnoznik);
                if (i % 2 == 0) Odcinek(a + d * s, a + d * e, kolor, grubosc, przezroczystosc, ZIndex);
                s = e;
            }
        }

        public void DodajPoligon(CDMKolekcjaPunktow pc, SolidColorBrush kolorWypelnienia, Brush kolorObrysu, double grubosc = 1,
                                 double przezroczystosc = 1, int ZIndex = 1)
        {
            if (pc?.listaPkt == null || pc.listaPkt.Count == 0) return;
            listaPoligonow.Add(new Poligon
            {
                PC = NaCanvas(pc), kolorWypelnienia = kolorWypelnienia, kolorObrysu = kolorObrysu,
                grubosc = grubosc, przezroczystosc = przezroczystosc, ZIndex = ZIndex
            });
        }

        /// <summary>An open polyline, szerokoscBazowa × szerokoscLinii thick.</summary>
        public void DodajPolilinie(CDMKolekcjaPunktow pc, Brush ba, double szerokoscBazowa, double szerokoscLinii = 1, int ZIndex = 1)
        {
            if (pc?.listaPkt == null || pc.listaPkt.Count == 0) return;
            listaPolilinii.Add(new Polilinia { PC = NaCanvas(pc), kolor = ba, grubosc = szerokoscBazowa * szerokoscLinii, ZIndex = ZIndex });
        }

        /// <summary>
        /// A framed text box alignmentWidth × textRotation (its height) at p: wyrownanie 0 (Align.L) puts the
        /// box's left edge at p, 1 centres it on p; it is always centred vertically on p.
        /// </summary>
        public void DodajTekst(CDMPunkt p, Brush kolorTekstu, Brush kolorTla, Brush kolorRamki, double strokeThickness, double fontSize, string text,
                               double alignmentWidth, double textRotation, int wyrownanie = 0, double kat = 0,
                               HorizontalAlignment ha = HorizontalAlignment.Left, VerticalAlignment va = VerticalAlignment.Center,
                               int ZIndex = 1, string nazwa = "") =>
            DodajTekst1(p, kolorTekstu, kolorTla, kolorRamki, strokeThickness, fontSize, text, alignmentWidth, textRotation, wyrownanie, kat, ha, va, ZIndex);

        /// <summary>A framed text box B × H at p, placed as in DodajTekst. kat (0 at every caller) is not drawn.</summary>
        public void DodajTekst1(CDMPunkt p, Brush kolorTekstu, Brush kolorTla, Brush kolorRamki, double grRamki, double fontSize, string tekst,
                                double B, double H, int wyrownanie = 0, double kat = 0,
                                HorizontalAlignment ha = HorizontalAlignment.Center, VerticalAlignment va = VerticalAlignment.Center,
                                int ZIndex = 1)
        {
            if (p == null) return;
            Point c = NaCanvas(p);
            listaTekstow.Add(new Tekst
            {
                tekst = tekst ?? "", HorizontalAlignment = ha, VerticalAlignment = va, B = B, H = H, grRamki = grRamki,
                fontSize = fontSize, Luz = 0, X = wyrownanie == 1 ? c.X - B / 2 : c.X, Y = c.Y - H / 2,
                kolorTekstu = kolorTekstu, kolorRamki = kolorRamki, kolorTla = kolorTla, ZIndex = ZIndex
            });
        }

        // The side of the dimension line where the value label sits; Dol and Gora mark horizontal dimensions
        // (measuring along X), Lewo and Prawo vertical ones (measuring along Y).
        private enum Strona { Dol, Gora, Lewo, Prawo }

        private static Strona StronaWymiaru(KierOdsuniecia kier) => kier switch
        {
            KierOdsuniecia.Bottom or KierOdsuniecia.Dol or KierOdsuniecia.dol or KierOdsuniecia.Od_dolu or KierOdsuniecia.W_DoI => Strona.Dol,
            KierOdsuniecia.Gora or KierOdsuniecia.Od_gory or KierOdsuniecia.W_GorI or KierOdsuniecia.DOGORY
                or KierOdsuniecia.Left or KierOdsuniecia.pionowo or KierOdsuniecia.DOPUNKTU => Strona.Gora,
            KierOdsuniecia.Lewo or KierOdsuniecia.lewo or KierOdsuniecia.W_lewo or KierOdsuniecia.P_LewI
                or KierOdsuniecia.NORMALNY or KierOdsuniecia.NonStandard => Strona.Lewo,
            _ => Strona.Prawo, // Prawo, prawo, W_prawo, L_PraI, ODWROCONY, Top, poziomo
        };

        /// <summary>
        /// A dimension of p1-p2: horizontal or vertical as kier says, its line through pktLiniiWymiarowej,
        /// extension lines from both points, end ticks xScaleValue long, and an editable value label named
        /// nazwaZmiennej on the side kier names.
        /// </summary>
        public void DodajWymiar(CDMPunkt p1, CDMPunkt p2, KierOdsuniecia kier, CDMPunkt pktLiniiWymiarowej, Brush kolor, string nazwaZmiennej,
                                string wartosc, bool czyDoEdycji, int ZIndex, double opacity, double fontSize = 12, double labW = 60,
                                double labH = 20, double xScaleValue = 7)
        {
            if (p1 == null || p2 == null || pktLiniiWymiarowej == null) return;
            Point a = NaCanvas(p1), b = NaCanvas(p2), l = NaCanvas(pktLiniiWymiarowej);
            Strona strona = StronaWymiaru(kier);
            bool poziomy = strona == Strona.Dol || strona == Strona.Gora;
            Point la = poziomy ? new Point(a.X, l.Y) : new Point(l.X, a.Y);
            Point lb = poziomy ? new Point(b.X, l.Y) : new Point(l.X, b.Y);
            DodajLinieWymiaru(a, b, la, lb, kolor, opacity, ZIndex, xScaleValue);

            Point srodek = new Point((la.X + lb.X) / 2, (la.Y + lb.Y) / 2);
            const double odstep = 2;
            var etykieta = new EtykietaZmiennej
            {
                nazwaZmiennej = nazwaZmiennej ?? "", wartosc = wartosc ?? "", kolor = kolor, opacity = opacity, fontSize = fontSize,
                labW = labW, labH = labH, czyDoEdycji = czyDoEdycji, ZIndex = ZIndex, X = srodek.X, Y = srodek.Y
            };
            switch (strona)
            {
                case Strona.Dol: etykieta.kierPrzesB = -0.5; etykieta.Y += odstep; break;
                case Strona.Gora: etykieta.kierPrzesB = -0.5; etykieta.kierPrzesH = -1; etykieta.Y -= odstep; break;
                case Strona.Lewo: etykieta.kierPrzesB = -1; etykieta.kierPrzesH = -0.5; etykieta.X -= odstep; break;
                case Strona.Prawo: etykieta.kierPrzesH = -0.5; etykieta.X += odstep; break;
            }
            listaPunktow.Add(etykieta);
        }

        /// <summary>
        /// A dimension along p1-p2, its line shifted odsuniecie (model length) square to p1-p2, to the left of
        /// the way from p1 to p2 as seen on the canvas; the value label is centred beyond the line.
        /// </summary>
        public void DodajWymiarNormalny(CDMPunkt p1, CDMPunkt p2, double odsuniecie, Brush kolor, string nazwaZmiennej, string wartosc,
                                        bool czyDoEdycji, int ZIndex, double opacity, double fontSize, double labW, double labH)
        {
            if (p1 == null || p2 == null) return;
            Point a = NaCanvas(p1), b = NaCanvas(p2);
            Vector d = b - a;
            if (d.Length == 0) return;
            d.Normalize();
            Vector n = new Vector(d.Y, -d.X) * Math.Sign(odsuniecie == 0 ? 1 : odsuniecie);
            Vector przes = n * Math.Abs(odsuniecie) * Mnoznik;
            Point la = a + przes, lb = b + przes;
            DodajLinieWymiaru(a, b, la, lb, kolor, opacity, ZIndex, 7);

            Point c = new Point((la.X + lb.X) / 2, (la.Y + lb.Y) / 2) + n * (Math.Abs(n.X) * labW + Math.Abs(n.Y) * labH) / 2;
            listaPunktow.Add(new EtykietaZmiennej
            {
                nazwaZmiennej = nazwaZmiennej ?? "", wartosc = wartosc ?? "", kolor = kolor, opacity = opacity, fontSize = fontSize,
                labW = labW, labH = labH, czyDoEdycji = czyDoEdycji, ZIndex = ZIndex, X = c.X, Y = c.Y, kierPrzesB = -0.5, kierPrzesH = -0.5
            });
        }

        // Extension lines from the measured points a, b to the dimension line la-lb (a little past it), the
        // dimension line, and a slanted tick of length tick across each end (all in canvas units).
        private void DodajLinieWymiaru(Point a, Point b, Point la, Point lb, Brush kolor, double opacity, int ZIndex, double tick)
        {
            const double grubosc = 0.7;
            foreach (var (p, lp) in new[] { (a, la), (b, lb) })
            {
                Vector w = lp - p;
                if (w.Length > 0)
                {
                    w.Normalize();
                    Odcinek(p, lp + w * tick / 2, kolor, grubosc, opacity, ZIndex);
                }
            }
            Vector d = lb - la;
            if (d.Length == 0) return;
            d.Normalize();
            Odcinek(la - d * tick / 2, lb + d * tick / 2, kolor, grubosc, opacity, ZIndex);
            Vector skos = new Vector(d.X + d.Y, d.Y - d.X) * (tick / 2 / Math.Sqrt(2));
            foreach (var p in new[] { la, lb })
                Odcinek(p - skos, p + skos, kolor, 2 * grubosc, opacity, ZIndex);
        }

        /// <summary>
        /// A level mark at p: a triangle wielkoscZnaku (model length) wide standing on its tip at p, filled with
        /// kolorTla and outlined with kolorLinii, a shelf line dlOlowka long (canvas units; fitted to the text when
        /// 0) on its top, and the value with komentarzOznacz above that line.
        /// </summary>
        public void DodajZnakKoty(CDMPunkt p, double wartosc, double wielkoscZnaku, double grubosc, double fontSize, double labH,
                                  Brush kolorTekstu, Brush kolorTla, Brush kolorLinii = null, bool b9 = false, bool b10 = true,
                                  int typZnaku = 0, int dlOlowka = 0, string komentarzOznacz = "", int ZIndex = 1)
        {
            if (p == null) return;
            kolorLinii ??= kolorTekstu;
            Point c = NaCanvas(p);
            double s = wielkoscZnaku * Mnoznik, h = s * Math.Sqrt(3) / 2;
            double gora = c.Y - h;
            listaPoligonow.Add(new Poligon
            {
                PC = new PointCollection { c, new Point(c.X - s / 2, gora), new Point(c.X + s / 2, gora) },
                kolorWypelnienia = kolorTla as SolidColorBrush ?? Brushes.Transparent, kolorObrysu = kolorLinii,
                grubosc = grubosc, ZIndex = ZIndex, czyDoDWG = false
            });

            string tekst = wartosc.ToString("F2") + (komentarzOznacz ?? "");
            double szer = dlOlowka > 0 ? dlOlowka : tekst.Length * fontSize * 0.6 + 6;
            Odcinek(new Point(c.X - s / 2, gora), new Point(c.X + szer, gora), kolorLinii, grubosc, 1, ZIndex);
            listaTekstow.Add(new Tekst
            {
                tekst = tekst, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom,
                B = szer, H = labH, fontSize = fontSize, Luz = 0, X = c.X, Y = gora - labH - grubosc,
                kolorTekstu = kolorTekstu, kolorRamki = Brushes.Transparent, kolorTla = Brushes.Transparent, ZIndex = ZIndex
            });
        }
    }
}
