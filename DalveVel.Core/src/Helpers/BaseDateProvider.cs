using System;
using System.Globalization;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Formats a date day first, e.g. "14 March", or "14 Mar" with the short month; other values
    /// are formatted as usual.
    /// </summary>
    public class BaseDateProvider : IFormatProvider, ICustomFormatter
    {
        protected readonly bool UseShortMonth;

        public BaseDateProvider(bool useShortMonth)
        {
            UseShortMonth = useShortMonth;
        }

        protected string MonthFormat => UseShortMonth ? "MMM" : "MMMM";

        protected virtual string DateFormat => "d " + MonthFormat;

        public object GetFormat(Type formatType) => formatType == typeof(ICustomFormatter) ? this : null;

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is DateTime date)
            {
                return date.ToString(DateFormat, CultureInfo.CurrentCulture);
            }
            if (arg is DateTimeOffset dateTimeOffset)
            {
                return dateTimeOffset.DateTime.ToString(DateFormat, CultureInfo.CurrentCulture);
            }
            return arg is IFormattable formattable ? formattable.ToString(format, CultureInfo.CurrentCulture) : arg?.ToString() ?? string.Empty;
        }
    }
}
