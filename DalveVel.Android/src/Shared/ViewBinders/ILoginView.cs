/*
 * Exposes a login screen's widgets: extended email and password fields, each paired with its own
 * error text view, an extended sign-in button, a forgot-password button, a welcome label and a
 * toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ILoginView : ICommonView
    {
        TextView WelcomeLabel { get; }
        EditTextEx EmailAddress { get; }
        TextView EmailError { get; }
        EditTextEx Password { get; }
        TextView PasswordError { get; }
        ButtonEx SignIn { get; }
        Button ForgotPassword { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
