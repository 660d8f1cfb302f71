using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.ValidationRules
{
    /// <summary>
    /// Like IntegerValidation, but Max comes from Wrapper, whose dependency property can be set in
    /// XAML while Min is fixed. Empty input is checked as 0.
    /// </summary>
    public class IntValidation : ValidationRule
	{
		// Minimum
		public double Min { get; set; }
		// Maksimum
		public Wrapper Wrapper { get; set; }
		// Metoda walidacji
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// Wynik
			ValidationResult result = ValidationResult.ValidResult;
			// Pobieramy wartość
			double d = 0.0;
			try
			{
				// Rzutujemy
				string s = (string)value;
				// Jeśli ma więcej niż 0 znaków
				if (s.Length > 0)
				{
					// Parsujemy wartość
					d = int.Parse(s);
				}
			}
			catch (System.Exception e)
			{
				// Tworzymy wynik negatywny
				return new ValidationResult(false, "Niepoprawny ciąg znaków lub " + e.Message);
			}

			// Sprawdzamy zakres
			if (d < this.Min || d > this.Wrapper.Max)
			{
				// Tworzymy wynik negatywny
				return new ValidationResult(false, "Podaj wartość z zakresu: " + this.Min.ToString() + "÷" + this.Wrapper.Max.ToString() + ".");
			}
			// Zwracamy wynik
			return result;
		}
    }

    // Wrapper
    public class Wrapper : DependencyObject
	{
		// Registering
		public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(int), typeof(Wrapper), new FrameworkPropertyMetadata(int.MaxValue));

		// Max property
		public int Max
		{
			// Defaults to int.MaxValue, so without a set Max only Min limits the value. Wrapper
			// must be assigned or the range check throws.
			get { return (int)GetValue(MaxProperty); }
			set { SetValue(MaxProperty, value); }
		}
	}
}
