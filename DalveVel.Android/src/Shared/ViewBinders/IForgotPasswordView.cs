/*
 * Builds on IAccountView with two explanatory labels, a resend-link button, an extended
 * reset-password button and a toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IForgotPasswordView : IAccountView
    {
        TextView ForgotPassword1 { get; }
        TextView ForgotPassword2 { get; }
        Button ResendLink { get; }
        ButtonEx ResetPassword { get; }
        /// <summary>
        /// Fully qualified because Android.Widget and AndroidX.AppCompat.Widget both define
        /// Toolbar.
        /// </summary>
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
