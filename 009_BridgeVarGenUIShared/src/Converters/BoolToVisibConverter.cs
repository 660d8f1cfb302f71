/*
 * Maps a bool or bool? binding value to Visible or Collapsed, and ConvertBack turns Visibility
 * back into a bool; an optional parameter inverts the mapping both ways.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.Converters
{
    public class BoolToVisibConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a bool, including null, counts as false and ends up Collapsed
            // unless inverted.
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
                // The parameter must be a string that bool.Parse accepts; "True" turns true into
                // Collapsed and false into Visible.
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
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible reads as true; Hidden, Collapsed and non-Visibility values read as
            // false.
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
