using System;
using System.Windows.Data;
using System.Globalization;

namespace BridgeVarGen.UI.Shared.Converters
{
    // Konwerter dla pary wartości Enuma
    // UŻYCIE:
    // ConverterParameter to tablica dwóch wartości Enuma.
    // Zaznaczenie jest ustawione, gdy wartość Enuma równa się pierwszemu elementowi tablicy.
    // Zaznaczenie wysyła do Enuma pierwszy element, odznaczenie - drugi.
    public class EnumBooleanConverter2elems : IValueConverter
    {
        /// <summary>
        /// The parameter must be a two-element array such as {x:Array}. Anything else gives
        /// unchecked and blocks write-back.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not Array pair || pair.Length != 2)
                return false;

            return Equals(value, pair.GetValue(0));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not Array pair || pair.Length != 2)
                return Binding.DoNothing;

            // Unchecking writes the second element; a null value throws on the cast.
            return (bool)value ? pair.GetValue(0) : pair.GetValue(1);
        }
    }


}
