/*
 * Formats the bound value through a custom format provider chosen from the culture's month-day
 * pattern, passing along the short-month flag. Month-first cultures get MonthFirstDateProvider;
 * all others get BaseDateProvider.
 */
using DalveVel.Core.Helpers;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace DalveVel.Shared.Converters
{
	public class DateConverter : MvxValueConverter
    {
		private readonly bool _useShortMonth = false;


		public DateConverter(bool useShortMonth)
		{
			this._useShortMonth = useShortMonth;
		}

		public DateConverter()
		{
		}

		public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			DateTimeFormatInfo dtfi = culture.DateTimeFormat;
			
			IFormatProvider provider = null;
			
			// For example, en-US's "MMMM d" starts with 'M', while en-GB's "d MMMM" does not.
			if (dtfi.MonthDayPattern[0] == 'M')
			   provider = new MonthFirstDateProvider(_useShortMonth);
			else
			  provider = new BaseDateProvider(_useShortMonth);
            
			return String.Format(provider, "{0}", value);
        }

    }
}
