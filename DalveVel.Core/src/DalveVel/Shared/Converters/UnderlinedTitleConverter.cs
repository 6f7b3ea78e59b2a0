using System;
using System.Globalization;
using MvvmCross.Converters;

namespace DalveVel.Shared.Converters
{
	/// <summary>
	/// Link captions. The parameter names the font (Tuple of name and size) for platforms that build
	/// an attributed title; Android views underline their own text (PaintFlags.UnderlineText), so
	/// there the caption goes on as it is.
	/// </summary>
	public class UnderlinedTitleConverter : MvxValueConverter<string, string>
	{
		public static string Key = "UnderlinedTitle";

		protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return value ?? string.Empty;
		}
	}
}
