/*
 * Maps a bool or bool? to Visible or Hidden, so a false value keeps the element's layout space,
 * and ConvertBack reads Visible as true; an optional parameter inverts both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.Converters
{
    public class BoolToVisibConverterHidden : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input counts as false and gives Hidden unless inverted.
            bool boolValue = false;
            if (value is bool)
            {
                boolValue = (bool)value;
            }
            else if (value is bool?)
            {
                boolValue = ((bool?)value).GetValueOrDefault();
            }

            if (parameter != null)
            {
                // The parameter must be a string that bool.Parse accepts; "True" swaps the result.
                if (bool.Parse((string)parameter))
                {
                    boolValue = !boolValue;
                }
            }

            if (boolValue)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible reads as true, so Hidden and Collapsed both give false before any
            // inversion.
            bool visible = (value is Visibility && (Visibility)value == Visibility.Visible);

            if (parameter != null)
            {
                if (parameter is bool flag ? flag : bool.Parse(parameter.ToString()))
                {
                    visible = !visible;
                }
            }

            return visible;
        }
    }
}
