/*
 * Converts between WPF device-independent pixels and millimetres, scaling 96 DPI by the main
 * window's device transform and falling back to plain 96 DPI when the window has no presentation
 * source.
 */
using System.Windows;

namespace NiweletaDrogi
{
    public class DpiHelper
    {
        public static double PixelsToMillimeters(double pixels)
        {
            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            double dpiY = 96;
            if (source != null)
                dpiY = 96 * source.CompositionTarget.TransformToDevice.M11;
            // At a scale of 1, 96 pixels become 96 × 25.4 / 96 = 25.4 mm.
            return pixels * (25.4 / dpiY); // 25.4 mm in an inch
        }
        public static double MillimetersToPixels(double millimeters)
        {
            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            double dpiY = 96;
            if (source != null)
                dpiY = 96 * source.CompositionTarget.TransformToDevice.M11;
            return millimeters * (dpiY / 25.4); // 25.4 mm in an inch
        }
    }
}
