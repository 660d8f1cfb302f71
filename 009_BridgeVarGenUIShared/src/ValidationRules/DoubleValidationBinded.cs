using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BridgeVarGen.UI.Shared.ValidationRules
{
	/// <summary>
	/// Walidator zakresu, który pobiera min/max granice z sąsiednich właściwości modelu danych.
	/// 
	/// Użycie w XAML:
	/// <field:field LabelText="Height:" 
	///     Command="{Binding EditObstacleCommand}"
	///     CommandParameter="{Binding Obstacle}">
	///     <field:field.TextBoxContent>
	///         <TextBox>
	///             <TextBox.Text>
	///                 <Binding Path="Obstacle.Height" 
	///                          UpdateSourceTrigger="LostFocus"
	///                          ValidatesOnDataErrors="True"
	///                          NotifyOnValidationError="True"
	///                          StringFormat="F2">
	///                     <Binding.ValidationRules>
	///                         <valueConvMin:DoubleValidationBinded 
	///                             MinProperty="Obstacle.HeightMin"
	///                             MaxProperty="Obstacle.HeightMax"/>
	///                     </Binding.ValidationRules>
	///                 </Binding>
	///             </TextBox.Text>
	///         </TextBox>
	///     </field:field.TextBoxContent>
	/// </field:field>
	/// 
	/// Wyjaśnienie:
	/// - Path="Obstacle.Height" - binding na sprawdzaną wartość
	/// - MinProperty="Obstacle.HeightMin" - dynamiczna granica pobierana z właściwości HeightMin w runtime
	/// - MaxProperty="Obstacle.HeightMax" - dynamiczna granica pobierana z właściwości HeightMax w runtime
	/// </summary>
	public class DoubleValidationBinded : ValidationRule
	{
		/// <summary>
		/// Ścieżka właściwości do użycia jako minimalna granica
		/// </summary>
		public string MinProperty { get; set; }

		/// <summary>
		/// Ścieżka właściwości do użycia jako maksymalna granica
		/// </summary>
		public string MaxProperty { get; set; }

		/// <summary>
		/// Wersja 2-argumentowa nie jest używana ze względu na ograniczenia dostępu do kontekstu
		/// </summary>
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// Ta metoda nie jest wywoływana ze względu na ograniczone bindowanie
			// Zwracamy valid i oczekujemy, że wersja 3-argumentowa nada się
			return ValidationResult.ValidResult;
		}

		/// <summary>
		/// Wersja 3-argumentowa używana z BindingExpression dostarczającą dostęp do kontekstu
		/// </summary>
		public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
		{
			// Only a plain BindingExpression exposes DataItem; any other owner skips the check.
			BindingExpression bindingExpression = owner as BindingExpression;
			if (bindingExpression == null)
				return ValidationResult.ValidResult;

			// Without a source object the bounds cannot be read, so the value passes unchecked.
			object dataItem = bindingExpression.DataItem;
			if (dataItem == null)
				return ValidationResult.ValidResult;

			// Pobierz wartość
			if (value == null)
				return ValidationResult.ValidResult;

			string stringValue = value.ToString();

			if (string.IsNullOrWhiteSpace(stringValue))
				return new ValidationResult(false, "Pole nie być puste!");

			// Zawsze używaj separatora dziesiętnego z cultureInfo (sprawdzanie oparte na wejściu_lokalnym)
			char localeSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator[0];
			// Same separator swap as DoubleValidation: ',' and '.' are both accepted as the
			// decimal point.
			char oppositeSeparator = localeSeparator == ',' ? '.' : ',';

			// Zamień wszystkie błędne separatory na lokalny
			stringValue = stringValue.Replace(oppositeSeparator, localeSeparator);

			// Próbuj sparsować używając tego samego cultureInfo co wejście
			if (!double.TryParse(stringValue, NumberStyles.Float, cultureInfo, out double doubleValue))
				return new ValidationResult(false, "Niepoprawny format danych!");

			// Pobierz granice dynamicznie z właściwości źródła danych
			double minValue = GetBoundValue(dataItem, MinProperty);
			// Bounds are read on every validation, so a change to HeightMin or HeightMax applies
			// at the next edit without rebinding.
			double maxValue = GetBoundValue(dataItem, MaxProperty);

			// Sprawdź zakres
			if (doubleValue < minValue || doubleValue > maxValue)
			{
				// When a bound could not be resolved, the message shows double.MinValue for it.
				return new ValidationResult(false, $"Podaj wartość z zakresu: {minValue} ÷ {maxValue}");
			}

			return ValidationResult.ValidResult;
		}

		/// <summary>
		/// Walks a dotted path such as "Obstacle.HeightMin" by public property names from the data
		/// item. An empty path, a null along the way, a missing property or a non-double result all
		/// give double.MinValue. For Min that means no lower limit; for Max it means every value
		/// fails the range check.
		/// </summary>
		private static double GetBoundValue(object source, string propertyPath)
		{
			if (string.IsNullOrWhiteSpace(propertyPath))
				return double.MinValue;

			// An indexer or other binding syntax inside the path is not understood; each segment
			// must be a plain property name.
			string[] segments = propertyPath.Split('.');
			object current = source;

			foreach (string segment in segments)
			{
				if (current == null)
					return double.MinValue;

				PropertyInfo propertyInfo = current.GetType().GetProperty(segment);
				if (propertyInfo == null)
					return double.MinValue;

				current = propertyInfo.GetValue(current);
			}

			// Only a boxed double counts; an int or decimal property falls back to
			// double.MinValue.
			return current is double doubleValue ? doubleValue : double.MinValue;
		}
	}
}
