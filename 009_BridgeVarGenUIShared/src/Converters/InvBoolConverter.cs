using System;
using System.Globalization;
using System.Windows.Data;

namespace BridgeVarGen.UI.Shared.Converters
{
    /// <summary>
    /// Negates a bool both ways (e.g. the second radio button of a pair, or IsEnabled when a flag is off).
    /// </summary>
    public class InvBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b ? !b : Binding.DoNothing;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b ? !b : Binding.DoNothing;
    }
}
