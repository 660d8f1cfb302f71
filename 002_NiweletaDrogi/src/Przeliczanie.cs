/*
 * Converts between on-screen pixels and real-world meters at a map scale, going through
 * millimeters via DpiHelper. The coordinate pair maps a screen point, whose Y grows downward, to a
 * world point whose Y grows upward, offset by margins and a start coordinate, and back again.
 */
namespace NiweletaDrogi
{
    using System.Windows;

    public class Przeliczanie
    {
        public static double pix_mer(double pix, double scale)
        {
            double a_mm = DpiHelper.PixelsToMillimeters(pix);
            // Millimeters on screen times the scale give real millimeters, e.g. 10 mm at scale 500
            // gives 5 m.
            double c_m = (a_mm / 1000) * scale;
            return c_m;
        }

        public static double mer_pix(double mer, double scale)
        {
            double b_mm = (mer * 1000) / scale;
            double d_pix = DpiHelper.MillimetersToPixels(b_mm);
            return d_pix;
        }

        public static (double, double) CoordinatesPixelsToMeters(double pixelX, double pixelY, double xStart, double yStart, double ScaleX, double ScaleY, double pixMarginOffsetLeft, double pixMarginOffsetBottom, double pixHeight)
        {
            double X = xStart + ((ScaleX * DpiHelper.PixelsToMillimeters(pixelX - pixMarginOffsetLeft)) / 1000);
            // The Y axis is flipped by measuring pixelY upward from the bottom margin.
            double Y = yStart + ((ScaleY * DpiHelper.PixelsToMillimeters(pixHeight - pixMarginOffsetBottom - pixelY)) / 1000);

            return (X, Y);
        }

        public static (double, double) CoordinatesMeterToPixels(double x, double y, double xStart, double yStart, double ScaleX, double ScaleY, double pixMarginOffsetLeft, double pixMarginOffsetBottom, double pixHeight)
        {
            double mmx = ((x - xStart) * 1000) / ScaleX;
            double mmy = ((y - yStart) * 1000) / ScaleY;

            double Px = DpiHelper.MillimetersToPixels(mmx) + pixMarginOffsetLeft;
            // Reverses the flip from the opposite conversion, so round trips return the original
            // point.
            double Py = pixHeight - pixMarginOffsetBottom - DpiHelper.MillimetersToPixels(mmy);

            return (Px, Py);
        }
    }
}
