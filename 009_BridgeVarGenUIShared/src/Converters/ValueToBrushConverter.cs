using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace BridgeVarGen.UI.Shared.Converters
{
    /// <summary>
    /// Not public, so it is usable only inside this assembly.
    /// </summary>
    [ValueConversion(typeof(double), typeof(System.Windows.Media.Brush))]
    class ValueToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Converts min/max double values to a color brush. Color value will be between red and green
        /// and dependents on where the input is between the max and min values.
        /// At neutral should be yellow.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Binding parameter should be a string in the format: 'Min|Max'</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input to convert
            // Double value
            double doubleToConvert = (double)value;
            // These defaults are never used: a missing or malformed parameter throws before the
            // range check.
            double minPossible = 0;
            double maxPossible = 100;

            // Worked numbers for "0|100": mid is 50 and the value is shifted by 50, so 0 becomes
            // -50, 50 becomes 0 and 100 becomes 50. At the low end red is (50-50)*5.1 = 0, so the
            // result is green. At the centre the result
            // is yellow (255,255,0), and at the top green falls to 0, giving red.
            try
			{
                // Binding converter parameter.
                // Should be a string 'Min|Max'
				string[] parameters = (parameter as string).Split('|');
				// Invariant culture, so the parameter must use '.', for example "0|100", whatever
				// the UI language.
				minPossible = Double.Parse(parameters[0], CultureInfo.InvariantCulture);
                maxPossible = Double.Parse(parameters[1], CultureInfo.InvariantCulture);

            }
            catch (Exception)
			{
				// A null parameter, a missing '|' or non-numeric text all end here.
				throw new ArgumentException("Parameter not valid. Enter in format: 'MinDouble|MaxDouble'");
			}
            


			// An equal or reversed range would make mid zero or negative and the colour scale
			// meaningless.
			if ( maxPossible <= minPossible )
			{
                throw new ArgumentException("Parameter not valid. MaxDouble has to be greater then MinDouble.");
            }

            // Zwracamy Brush w zależności od wartości
            if (doubleToConvert >= minPossible && doubleToConvert <= maxPossible)
			{

				// Half of the range
				double mid = (maxPossible - minPossible) / 2.0;
				// Correcting value
				doubleToConvert = doubleToConvert - (maxPossible - mid);

				// Determining to what value convert to: from 0 to 255
				// Color units per one unit of value
				double valuePerOneFromNormalRange = 255 / mid;
				// Value to convert
				double redValue = doubleToConvert < 0 ? ((mid + doubleToConvert) * valuePerOneFromNormalRange) : 255;
				// Value to convert
				double greenValue = doubleToConvert > 0 ? ((mid - doubleToConvert) * valuePerOneFromNormalRange) : 255;

				// Color
				System.Windows.Media.Color tempColor = System.Windows.Media.Color.FromRgb((byte)redValue, (byte)greenValue, 0);
				// Conversion 
				System.Windows.Media.SolidColorBrush userColorToApply = new SolidColorBrush(tempColor);

				// Returning color
				return userColorToApply;
			}
			else
			{
                // Values outside Min..Max get no colour.
                return System.Windows.Media.Brushes.Transparent;
			}

		}

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }




}
