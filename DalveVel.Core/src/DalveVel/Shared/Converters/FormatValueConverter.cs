/*
 * Replaces text in a bound string, using a parameter array of [old, new]. The value comes back
 * unchanged when the parameter is not an object array, the value is null, or the old text is
 * empty.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	public class FormatValueConverter : MvxValueConverter<string, string>
	{
		public static string Key = "FormatValue";

		protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			string oldValue = "";
			string newValue = "";

			object[] parameterArray = parameter as object[];
			
			if (parameterArray != null)
			{
				// The casts throw if either element is not a string, and indexing throws if the
				// array has fewer than two items.
				oldValue = (string)parameterArray[0];
				newValue = (string)parameterArray[1];
			}		
		
			if (value == null || String.IsNullOrEmpty(oldValue))
			   return value;

		   return value.Replace(oldValue, newValue);
		}
	}
}
