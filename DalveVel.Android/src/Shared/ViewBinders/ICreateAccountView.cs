/*
 * Lists the create-account screen's widgets, adding password entry, repeat and strength display to
 * the inherited email field.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.CustomControls.PasswordStrength;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICreateAccountView : IAccountView
    {
        /// <summary>
        /// Settable, unlike the other members, so the binding code can assign the strength view.
        /// </summary>
        PasswordStrengthView PasswordStrengthView { get; set; }
        EditTextEx Password { get; }
        TextView PasswordTips { get; }
        EditTextEx RepeatPassword { get; }
        TextView PasswordError { get; }
        TextView RepeatPasswordError { get; }
        TextView WelcomeLabel { get; } 
        ButtonEx CreateAccount { get; }
        /// <summary>
        /// Fully qualified so it refers to the AndroidX AppCompat Toolbar.
        /// </summary>
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }

}
