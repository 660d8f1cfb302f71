using System;
using System.Globalization;
using System.Windows.Controls;

namespace BridgeVarGen.UI.Shared.ValidationRules
{
	/// <summary>
	/// Range rule with fixed bounds set in XAML; accepts either ',' or '.' as the decimal separator
	/// whatever the culture.
	/// </summary>
	public class DoubleValidation : ValidationRule
	{
		public double Min { get; set; }
		public double Max { get; set; }

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value == null)
				return ValidationResult.ValidResult;

			string stringValue = value.ToString();

			if (string.IsNullOrWhiteSpace(stringValue))
				return new ValidationResult(false, "Pole nie być puste!");

			// Zawsze używaj separatora dziesiętnego z cultureInfo (sprawdzanie oparte na wejściu_lokalnym)
			char localeSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator[0];
			// Any culture whose separator is not ',' gets ',' swapped in, so "1,5" and "1.5" both
			// parse as 1.5; a thousands separator typed as ',' becomes a decimal point instead.
			char oppositeSeparator = localeSeparator == ',' ? '.' : ',';

			// Zamień wszystkie błędne separatory na lokalny
			stringValue = stringValue.Replace(oppositeSeparator, localeSeparator);

			// Próbuj sparsować używając tego samego cultureInfo co wejście
			if (!double.TryParse(stringValue, NumberStyles.Float, cultureInfo, out double doubleValue))
				return new ValidationResult(false, "Niepoprawny format danych!");

			// Both bounds are inclusive; with Min and Max left at 0, only 0 passes.
			if (doubleValue < Min || doubleValue > Max)
				return new ValidationResult(false, $"Podaj wartość z zakresu: {Min} ÷ {Max}");

			return ValidationResult.ValidResult;
		}
	}
}
