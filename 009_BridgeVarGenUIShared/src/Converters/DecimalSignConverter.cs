/*
 * Formats a double with a fixed number of decimals taken from the parameter, and parses edited
 * text back to a double, accepting either ',' or '.' as the decimal separator.
 */
using System;
using System.Globalization;

namespace BridgeVarGen.UI.Shared.Converters
{
    public class DecimalSignConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Non-double values, such as strings or ints, pass through unchanged.
            if (!(value is double doubleValue))
                return value;

            int decimals = 0;
            if (parameter != null)
                int.TryParse(parameter.ToString(), out decimals);

            // Parameter "2" gives format "0.00", so 3.14159 shows as 3.14 (3,14 where the culture
            // uses a comma); a missing or non-numeric parameter leaves decimals at 0 and rounds to
            // a whole number.
            string format = decimals > 0 ? "0." + new string('0', decimals) : "0";
            return doubleValue.ToString(format, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Blank or null input becomes NaN instead of throwing, as does text that still fails
            // to parse below.
            if (string.IsNullOrWhiteSpace(value?.ToString()))
                return double.NaN;

            string stringValue = value.ToString();

            // Zawsze używaj separatora dziesiętnego z cultureInfo (sprawdzanie oparte na wejściu_lokalnym)
            char localeSeparator = culture.NumberFormat.NumberDecimalSeparator[0];
            // Example with a comma culture: "2.5" is rewritten to "2,5" and parses as 2.5.
            char oppositeSeparator = localeSeparator == ',' ? '.' : ',';

            // Zamień wszystkie błędne separatory na lokalny
            stringValue = stringValue.Replace(oppositeSeparator, localeSeparator);

            if (double.TryParse(stringValue, NumberStyles.Float, culture, out double result))
                return result;

            return double.NaN;
        }
    }
}
