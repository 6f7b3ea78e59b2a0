using System;
using System.Globalization;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	/// <summary>
	/// Date of the day tag: "Today" for today, otherwise month and day, as the add-data screen
	/// labels its day.
	/// </summary>
	public class TagDateValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
		{
			return value.IsSameDay(SystemDate.Today) ? CoreText.CT_Calendar_Today : value.ToString("MMM dd", culture);
		}
	}
}
