/*
 * Binding converter turning a bool into a native platform colour. It picks a System.Drawing colour
 * first, then passes it to MvvmCross's native colour converter.
 */
using System.Globalization;
using DalveVel.Core.Styling;
using MvvmCross.Converters;
using MvvmCross.Plugin.Color;

namespace DalveVel.Core.Mvvm.Converters
{
    public class BooleanColorConverter : MvxValueConverter<bool>
    {
        public static string Key = "BooleanColor";

        /// <summary>
        /// A Color[] parameter of exactly two entries overrides the defaults: false picks index 0,
        /// true picks index 1, so {Red, Green} with true gives Green.
        /// </summary>
        System.Drawing.Color Convert(bool value, object parameter)
        {
            var colors = parameter as System.Drawing.Color[];
            if (colors != null)
            {
                if (colors.Length == 2)
                {
                    return value ? colors[1] : colors[0];
                }
            }

            // Any other parameter, including null or an array of another length, falls back to
            // magenta for true and dark blue for false.
            return value ? Colors.CBWarningMagenta : Colors.CBDarkBlue;
        }

        protected override object Convert(bool value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var actual = new MvxNativeColorValueConverter();

            var color = Convert(value, parameter);
            return actual.Convert(color, typeof(MvvmCross.UI.IMvxNativeColor), parameter, culture);

        }
    }
}
