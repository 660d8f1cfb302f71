/*
 * Picks one of three settable brushes by the sign of a double, or of a string parsed as a double,
 * for one-way colouring of numbers.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace BridgeVarGen.UI.Shared.Converters
{
    public class DoubleToBrushConverter : IValueConverter
    {
        // Brush dla wartości dodatnich
        public Brush PositiveBrush { get; set; } = Brushes.Green;
        // Brush dla wartości ujemnych
        public Brush NegativeBrush { get; set; } = Brushes.Red;
        // Brush dla zera
        public Brush ZeroBrush { get; set; } = Brushes.Black;

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Pobieramy wartość
            switch (value)
            {
                // Double
                case double num:
                {
                    if (num > 0) return PositiveBrush;
                    if (num < 0) return NegativeBrush;
                    // NaN is neither above nor below zero, so it lands here on ZeroBrush.
                    return ZeroBrush;
                }
                // String
                case string s when double.TryParse(s, out double num):
                {
                    if (num > 0) return PositiveBrush;
                    if (num < 0) return NegativeBrush;
                    break;
                }
            }
            return ZeroBrush;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // One-way only: any write-back through a TwoWay binding throws.
            throw new NotSupportedException();
        }

    }
}
