using System;
using System.Globalization;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.ValidationRules
{
    /// <summary>
    /// Integer range rule with fixed bounds. An empty string parses as nothing and is checked as 0,
    /// so it passes only when 0 lies in Min..Max.
    /// </summary>
    public class IntegerValidation : ValidationRule
	{
		// Minimum
		public int Min { get; set; }
		// Maksimum
		public int Max { get; set; }
		// Metoda walidacji
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// Wynik
			ValidationResult result = ValidationResult.ValidResult;
			// Pobieramy wartość
			double d = 0.0;
			// A null value throws on s.Length and int.Parse rejects decimals or overflow; each
			// case ends here with the exception text in the message.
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
			if (d < this.Min || d > this.Max)
			{
				// Tworzymy wynik negatywny
				return new ValidationResult(false, "Podaj wartość z zakresu: " + this.Min.ToString() + "÷" + this.Max.ToString() + ".");
			}
			// Zwracamy wynik
			return result;
		}
    }
}
