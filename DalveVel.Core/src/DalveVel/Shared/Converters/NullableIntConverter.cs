using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	/// <summary>
	/// Number entry: no value shows as an empty field, and an empty or non-numeric entry gives no
	/// value rather than 0.
	/// </summary>
	public class NullableIntConverter : MvxValueConverter<int?, string>
	{
		protected override string Convert(int? value, Type targetType, object parameter, CultureInfo culture)
		{
			return value?.ToString(culture) ?? string.Empty;
		}

		protected override int? ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return int.TryParse(value, NumberStyles.Integer, culture, out var number) ? number : (int?)null;
		}
	}
}
