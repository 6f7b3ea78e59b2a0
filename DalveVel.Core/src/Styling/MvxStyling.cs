using System;
using System.Drawing;
using Xamarin.Essentials;

namespace DalveVel.Core.Styling
{
    public static class MvxStyling
    {
        /// <summary>
        /// Colour from hex text, with or without the leading '#', e.g. "DC4588".
        /// </summary>
        public static Color FromString(string hex) => ColorConverters.FromHex(hex.StartsWith("#") ? hex : "#" + hex);

        /// <summary>
        /// The same colour with its alpha set to the given fraction, 0 to 1.
        /// </summary>
        public static Color ColorWithAlpha(this Color color, float alpha) => Color.FromArgb((int)Math.Round(alpha * 255), color);
    }
}
