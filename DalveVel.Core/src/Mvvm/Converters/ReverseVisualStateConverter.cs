/*
 * Visibility converter that hides a view only when the bound value is the Wrong visual state, the
 * inverse of VisualStateConverter.
 */
using System;
using System.Globalization;
using DalveVel.Core.Models;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace DalveVel.Core.Mvvm.Converters
{
    public class ReverseVisualStateConverter : MvxVisibilityValueConverter
    {
        public static string Key = "ReverseVisualState";

        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            // The value is matched by its string form, so an enum value or its name both parse;
            // anything unparsable stays visible.
            if (!Enum.TryParse(value.ToString(), out VisualStateEnum visualState))
                return MvxVisibility.Visible;

            switch (visualState)
            {
                case VisualStateEnum.Wrong:
                    return MvxVisibility.Collapsed;
                default:
                    return MvxVisibility.Visible;
            };
        }
    }
}
