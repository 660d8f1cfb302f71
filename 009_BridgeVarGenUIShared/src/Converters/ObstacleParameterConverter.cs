using System;
using System.Globalization;
using System.Windows.Data;
using BridgeVarGen.Core.Models;

namespace BridgeVarGen.UI.Shared.Converters
{
    /// <summary>
    /// Builds the parameter for the obstacle edit command from the bound obstacle and an optional
    /// "is new" flag.
    /// </summary>
    public class ObstacleParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var obstacle = values[0] as IObstacle;
            // A missing second value or a non-bool one counts as not new.
            var isNew = values.Length > 1 && values[1] is bool b && b; // true tylko w formularzu dodawania
            // A bool ConverterParameter can only turn IsNew off, never on; a false parameter
            // forces edit mode even in the add form.
            bool actionB = isNew;
            if (parameter is bool bb)
                actionB = isNew && bb;

            return new ObstacleCommandParameter
            {
                ExistingModel = obstacle,                 // null dla nowego
                Type = obstacle?.ObstacleType,            // null dla nowego — nie narzucamy typu z bindingu
                IsNew = actionB                      // true tylko w formularzu dodawania
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }


}
