/*
 * Lists the change-email screen's widgets, and as it extends IAccountView it also inherits the
 * email field and its error label.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Shared.ViewBinders;

namespace DalveVel.Shared.ViewBinders
{
    public interface IChangeEmailView : IAccountView
    {
        TextView WelcomeMessage { get; }
        /// <summary>
        /// The repeated email and the password each have their own error label below.
        /// </summary>
        EditTextEx RepeatEmail { get; }
        TextView RepeatEmailError { get; }
        TextView PleaseConfirmPassword { get; }
        EditTextEx Password { get; }
        TextView PasswordError { get; }
        TextView ChangeEmailLabel { get; }
        ButtonEx SubmitChange { get; }
    }

}
