/*
 * Lists the widgets an account-activation screen must expose for binding, including the resend and
 * help buttons.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IActivateAccountView : ICommonView
    {
        ButtonEx EmailActivated { get; }
        TextView EmailActivation { get; }
        Button ResendEmail { get; }
        TextView Spam { get; }
        /// <summary>
        /// Fully qualified so it means the AndroidX AppCompat Toolbar and not
        /// Android.Widget.Toolbar.
        /// </summary>
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        Button ActivateAccountHelpButton { get; }
    }
}
