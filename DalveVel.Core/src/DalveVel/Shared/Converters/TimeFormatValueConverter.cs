using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	/// <summary>
	/// Shows a time of day in the TimeSpan format given as parameter, e.g. "hh\\:mm" gives 07:05.
	/// </summary>
	public class TimeFormatValueConverter : MvxValueConverter<TimeSpan, string>
	{
		protected override string Convert(TimeSpan value, Type targetType, object parameter, CultureInfo culture)
		{
			return value.ToString(parameter as string, culture);
		}
	}
}
