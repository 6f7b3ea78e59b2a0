/*
 * Maps a password strength value to a traffic-light colour for binding: red for weak or below
 * minimum, amber for medium, green for strong.
 */
using System;
using System.Drawing;
using DalveVel.Core.Styling;
using MvvmCross.Converters;
using MvvmCross.Plugin.Color;
using DalveVel.Core.CustomControls.PasswordStrength;

namespace DalveVel.Core.Mvvm.Converters
{
    public class PasswordStrengthToColorConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is PasswordStrengthEnum)
            {
                switch ((PasswordStrengthEnum)value)
                {
                    case PasswordStrengthEnum.DontMeetMinimumCriteria:
                    case PasswordStrengthEnum.Weak:
                        return Colors.CBRagRed;
                    case PasswordStrengthEnum.Medium:
                        return Colors.CBRagAmber;
                    case PasswordStrengthEnum.Strong:
                        return Colors.CBRagGreen;
                }
            }
            // Any other input falls back to dark blue, including null, a non-enum object or an
            // unlisted member.
            return Colors.CBDarkBlue;
        }
    }
}
