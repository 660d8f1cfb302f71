using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridgeVarGen.UI.Shared.Converters
{
    /// <summary>
    /// Shows a double with the .NET format string given as the parameter (e.g. "G"); on the way back
    /// either ',' or '.' is taken as the decimal mark. Text that is not a number is a conversion error
    /// and leaves the source unchanged.
    /// </summary>
    public class DoubleFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is double d ? d.ToString(parameter as string, culture) : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value?.ToString() ?? string.Empty;
            char localeSeparator = culture.NumberFormat.NumberDecimalSeparator[0];
            text = text.Replace(localeSeparator == ',' ? '.' : ',', localeSeparator);
            return double.TryParse(text, NumberStyles.Float, culture, out double result) ? result : DependencyProperty.UnsetValue;
        }
    }
}
