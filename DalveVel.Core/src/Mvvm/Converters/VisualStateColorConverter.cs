/*
 * Colour converter mapping the Wrong visual state to the warning magenta and every other state to
 * dark blue.
 */
using System;
using System.Globalization;
using DalveVel.Core.Models;
using DalveVel.Core.Styling;
using MvvmCross.Converters;

namespace DalveVel.Core.Mvvm.Converters
{
    public class VisualStateColorConverter : MvxValueConverter<VisualStateEnum, System.Drawing.Color>
    {
        public static string Key = "VisualStateColor";

        protected override System.Drawing.Color Convert(VisualStateEnum value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case VisualStateEnum.Wrong:
                    return Colors.CBWarningMagenta;
                default:
                    return Colors.CBDarkBlue;
            }
        }
    }
}
