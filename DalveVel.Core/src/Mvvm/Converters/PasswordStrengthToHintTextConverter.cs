/*
 * Turns a password strength value into hint text for binding, built as the shared strength label,
 * one space and the localised level word, such as the label followed by the medium text.
 */
using System;
using MvvmCross.Converters;
using DalveVel.Core.Localisation;
using DalveVel.Core.CustomControls.PasswordStrength;

namespace DalveVel.Core.Mvvm.Converters
{
    public class PasswordStrengthToHintTextConverter : MvxValueConverter<PasswordStrengthEnum, string>
    {
        protected override string Convert(PasswordStrengthEnum value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case PasswordStrengthEnum.Weak:
                    return CoreText.CT_CreateAccount_Password_Strength_Label + " " + CoreText.CT_CreateAccount_Password_Strength_Weak;
                case PasswordStrengthEnum.Medium:
                    return CoreText.CT_CreateAccount_Password_Strength_Label + " " + CoreText.CT_CreateAccount_Password_Strength_Medium;
                case PasswordStrengthEnum.Strong:
                    return CoreText.CT_CreateAccount_Password_Strength_Label + " " + CoreText.CT_CreateAccount_Password_Strength_Strong;
            }
            // DontMeetMinimumCriteria and any unlisted member get the repeat-password information
            // text instead of a strength label.
            return CoreText.CT_ChangePassword_RepeatPasswordInformation;
        }
    }
}
