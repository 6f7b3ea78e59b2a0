/*
 * Exposes an account-deletion screen's widgets: two heading texts, an extended
 * password-confirmation field, an extended Deletebutton and a plain Cancel button.
 */
using Android.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IDeleteAccountView : ICommonView
    {
        TextView SorryYouAreLeaving { get; }
        TextView DeleteYourAccount { get; }
        EditTextEx ConfirmPassword { get; }
        ButtonEx Deletebutton { get; }
        Button Cancel { get; }
    }
}
