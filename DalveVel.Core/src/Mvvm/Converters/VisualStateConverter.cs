/*
 * Visibility converter that shows a view only when the bound value is the Wrong visual state, the
 * inverse of ReverseVisualStateConverter.
 */
using System;
using System.Globalization;
using DalveVel.Core.Models;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace DalveVel.Core.Mvvm.Converters
{
    public class VisualStateConverter : MvxVisibilityValueConverter
    {
        public static string Key = "VisualState";

        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            // Parsing goes through the value's string form; anything that does not parse stays
            // collapsed.
            if (!Enum.TryParse(value.ToString(), out VisualStateEnum visualState))
                return MvxVisibility.Collapsed;

            switch (visualState)
            {
                case VisualStateEnum.Wrong:
                    return MvxVisibility.Visible;
                default:
                    return MvxVisibility.Collapsed;
            };
        }
    }
}
