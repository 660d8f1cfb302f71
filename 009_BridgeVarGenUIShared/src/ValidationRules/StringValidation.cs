using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.ValidationRules
{
    /// <summary>
    /// Accepts names made of letters, digits, '_' and '-'.
    /// </summary>
    public class StringValidation : ValidationRule
	{
		// Metoda walidacji
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// Wynik
			ValidationResult result = ValidationResult.ValidResult;
			// The separators are removed before the check, so "a_b-1" passes. A name made only of
			// '_' or '-' ends up empty and fails. Char.IsLetterOrDigit also accepts non-Latin
			// letters.
			bool b = true;
			// Pobieramy wartość
			try
			{
				// Rzutujemy
				string s = (string)value;
				// Usuwamy "_"
				s = s.Replace("_", "");
				// Usuwamy "-"
				s = s.Replace("-", "");
				// Sprawdzamy, czy zawiera tylko znaki
				b = s.All(c => Char.IsLetterOrDigit(c));
				if(s.Trim() == "") b = false;
			}
			catch (System.Exception e)
			{
				// Tworzymy wynik negatywny
				return new ValidationResult(false, "Niepoprawny ciąg znaków lub " + e.Message);
			}

			// Sprawdzamy wynik
			if (!b)
			{
				// Tworzymy wynik negatywny
				return new ValidationResult(false, "Nazwa nie może być pusta. Powinna zawierać jedynie litery, liczby lub znaki: \"_\" , \"-\" ");
			}
			// Zwracamy wynik
			return result;
		}

    }
}
