/*
 * Formats a cycle day for binding: -1 becomes empty, 0 becomes "--", and any other value is
 * zero-padded to at least two digits. For example, 7 gives "07" and 123 gives "123".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	public class CycleDayNumberConverter : MvxValueConverter<int, string>
	{
		public static string Key = "CycleDayNumber";

		protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == -1)
			   return "";
			
			if (value == 0)
			   return "--";
			
			return value.ToString("D2");
		}
	}
}
