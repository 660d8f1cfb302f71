// LC_CDM: the project's own points-and-geometry library (points, ordered point lists, 2-D helpers).
// The drawing's Y axis grows downward: PolarD moves down (Y + d), PolarG up (Y - d), PolarL left (X - d), PolarP right (X + d).
namespace LC_CDM
{
    public enum OffsetSide { L, P }

    public class CDMPunkt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public string ID { get; set; }

        public CDMPunkt() { }
        public CDMPunkt(double x, double y) { X = x; Y = y; }
        public CDMPunkt(double x, double y, double z) { X = x; Y = y; Z = z; }
        public CDMPunkt(string typeP_K, double x, double y, double z, string name) { X = x; Y = y; Z = z; ID = typeP_K; }

        // each move returns a new point and leaves this one unchanged; a non-empty s names the new point
        public CDMPunkt PolarD(double d, bool wektorZlozony = false, string s = "") => Nowy(X, Y + d, s);
        public CDMPunkt PolarG(double d, bool wektorZlozony = false, string s = "") => Nowy(X, Y - d, s);
        public CDMPunkt PolarL(double d, bool wektorZlozony = false, string s = "") => Nowy(X - d, Y, s);
        public CDMPunkt PolarP(double d, bool wektorZlozony = false, string s = "") => Nowy(X + d, Y, s);

        /// <summary>Point rotated about center by angleDeg degrees (same sense as CDM.Polar).</summary>
        public CDMPunkt Rotacja(CDMPunkt center, double angleDeg)
        {
            double a = CDM.Deg_Rad(angleDeg), dx = X - center.X, dy = Y - center.Y;
            return new CDMPunkt(center.X + dx * Math.Cos(a) - dy * Math.Sin(a), center.Y + dx * Math.Sin(a) + dy * Math.Cos(a), Z) { ID = ID };
        }

        public CDMPunkt OdwrocZnakWspY() => new CDMPunkt(X, -Y, Z) { ID = ID };

        private CDMPunkt Nowy(double x, double y, string s) => new CDMPunkt(x, y, Z) { ID = string.IsNullOrEmpty(s) ? ID : s };
    }

    /// <summary>Ordered list of points; deliberately not enumerable so that it serializes as an object.</summary>
    public class CDMKolekcjaPunktow
    {
        public List<CDMPunkt> listaPkt { get; set; } = new List<CDMPunkt>();
        public int Count => listaPkt.Count;
        public void Add(CDMPunkt p) => listaPkt.Add(p);
        public CDMPunkt Last() => listaPkt[listaPkt.Count - 1];
        /// <summary>The point with this ID, or null.</summary>
        public CDMPunkt Id(string id) => listaPkt.Find(p => p.ID == id);

        // copies: the original collection is left unchanged
        public CDMKolekcjaPunktow OdwrocZnakWspY() => Kopia(p => p.OdwrocZnakWspY());
        public CDMKolekcjaPunktow PolarD(double d, bool wektorZlozony = false, string s = "") => Kopia(p => p.PolarD(d));
        public CDMKolekcjaPunktow PolarL(double d, bool wektorZlozony = false, string s = "") => Kopia(p => p.PolarL(d));
        public CDMKolekcjaPunktow PolarP(double d, bool wektorZlozony = false, string s = "") => Kopia(p => p.PolarP(d));
        public CDMKolekcjaPunktow Rotacja(CDMPunkt center, double angleDeg) => Kopia(p => p.Rotacja(center, angleDeg));
        /// <summary>Copy scaled horizontally only.</summary>
        public CDMKolekcjaPunktow SkalujPoX(double factor) => Kopia(p => new CDMPunkt(p.X * factor, p.Y, p.Z) { ID = p.ID });

        private CDMKolekcjaPunktow Kopia(Func<CDMPunkt, CDMPunkt> f) => new CDMKolekcjaPunktow { listaPkt = listaPkt.Select(f).ToList() };
    }

    public static class CDM
    {
        public static double Deg_Rad(double deg) => deg * Math.PI / 180.0;
        public static double Rad_Deg(double rad) => rad * 180.0 / Math.PI;

        public static double Dist(CDMPunkt p1, CDMPunkt p2) => Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));

        /// <summary>Direction of p1→p2 in radians.</summary>
        public static double angle(CDMPunkt p1, CDMPunkt p2) => Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);

        /// <summary>Midpoint of the two points.</summary>
        public static CDMPunkt Symetria(CDMPunkt pc, CDMPunkt pcL) => new CDMPunkt((pc.X + pcL.X) / 2, (pc.Y + pcL.Y) / 2);

        /// <summary>Crossing of the lines p1p2 and p3p4 (rounded to precision decimals when given), or null when they are parallel.</summary>
        public static CDMPunkt PunktPrzecieciaDwochProstych(CDMPunkt p1, CDMPunkt p2, CDMPunkt p3, CDMPunkt p4, int precision = -1)
        {
            double d = (p1.X - p2.X) * (p3.Y - p4.Y) - (p1.Y - p2.Y) * (p3.X - p4.X);
            if (Math.Abs(d) < 1e-12) return null;
            double a = p1.X * p2.Y - p1.Y * p2.X, b = p3.X * p4.Y - p3.Y * p4.X;
            double x = (a * (p3.X - p4.X) - (p1.X - p2.X) * b) / d;
            double y = (a * (p3.Y - p4.Y) - (p1.Y - p2.Y) * b) / d;
            return precision < 0 ? new CDMPunkt(x, y) : new CDMPunkt(Math.Round(x, precision), Math.Round(y, precision));
        }

        /// <summary>Point at dist from p in the direction angleRad (0 = +X).</summary>
        public static CDMPunkt Polar(CDMPunkt p, double angleRad, double dist) => new CDMPunkt(p.X + dist * Math.Cos(angleRad), p.Y + dist * Math.Sin(angleRad));

        public static void Polar(double x, double y, double angleRad, double r, ref double X, ref double Y)
        {
            X = x + r * Math.Cos(angleRad);
            Y = y + r * Math.Sin(angleRad);
        }

        /// <summary>The segment p1p2 moved by dist to its left (L) or right (P) side, looking from p1 to p2.</summary>
        public static List<CDMPunkt> OffsetLine(CDMPunkt p1, CDMPunkt p2, double dist, OffsetSide side)
        {
            double len = Dist(p1, p2);
            if (len == 0) return new List<CDMPunkt>();
            // with Y growing downward the left-hand normal of (dx, dy) is (dy, -dx)
            double s = side == OffsetSide.L ? 1 : -1;
            double nx = s * (p2.Y - p1.Y) / len * dist, ny = -s * (p2.X - p1.X) / len * dist;
            return new List<CDMPunkt> { new CDMPunkt(p1.X + nx, p1.Y + ny), new CDMPunkt(p2.X + nx, p2.Y + ny) };
        }

        /// <summary>Shoelace area of the polygon; absolute gives it without the orientation sign.</summary>
        public static double PolygonArea(CDMKolekcjaPunktow pc, bool absolute)
        {
            var p = pc.listaPkt;
            double sum = 0;
            for (int i = 0; i < p.Count; i++)
            {
                var q = p[(i + 1) % p.Count];
                sum += p[i].X * q.Y - q.X * p[i].Y;
            }
            return absolute ? Math.Abs(sum / 2) : sum / 2;
        }
    }
}
