/*
 * Lists the change-password screen's widgets, with each password field paired with its error
 * label.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IChangePasswordView : ICommonView
    {
        /// <summary>
        /// The only member with a setter, so the binding code can assign the strength view.
        /// </summary>
        PasswordStrengthView PasswordStrengthView { get; set; }
        TextView WelcomeMessage { get; }
        /// <summary>
        /// Current, new and repeated passwords use EditTextEx so each can show its own validation
        /// state.
        /// </summary>
        EditTextEx CurrentPassword { get; }
        TextView PasswordTipsLabel { get; }
        TextView CurrentPasswordError { get; }
        EditTextEx NewPassword { get; }
        TextView NewPasswordError { get; }
        TextView PasswordInformation { get; }
        EditTextEx RepeatNewPassword { get; }
        TextView RepeatNewPasswordError { get; }
        ButtonEx SubmitChange { get; }
    }
}
