using System;
using System.Windows.Data;
using System.Globalization;

namespace BridgeVarGen.UI.Shared.Converters
{
    // Konwerter dla RadioButtonów
    // UŻYCIE:
    // Zdefiniowany w sekcji Window.Resources
    // Konwerter działa w ten sposób, że na podstawie Enuma, który jest przypisany do grupy RadioButtonów
    // Mody ustawia, które zaznaczyć (zaznaczony jest ten, którego ConverterParameter równa się wartości Enuma).
    // Binding do nazwy modu działa Od RadioButtonów do Enuma: Gdy radiobutton jest zaznaczony, do Enuma wysyłana jest informacja
    // o tym, że jest to wybrany mod.
    public class EnumBooleanConverter : IValueConverter
    {

        /// <summary>
        /// Checks the radio button whose ConverterParameter equals the bound enum value. A null
        /// value returns null, which leaves the button in its indeterminate state.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
         CultureInfo culture)
        {
            return value?.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            // Unchecking writes nothing back; the button that becomes checked sets the new value.
            return value != null && value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

}
