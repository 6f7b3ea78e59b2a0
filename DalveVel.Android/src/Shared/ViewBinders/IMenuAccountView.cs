/*
 * Exposes account-menu widgets: layouts wrapping the email and password rows, their labels and the
 * user's email value, sign-out and delete-account buttons, and a toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IMenuAccountView : ICommonView
    {
        LinearLayout EmailView { get; }
        TextView Email { get; }
        TextView UserEmail { get; }
        LinearLayout PasswordView { get; }
        TextView Password { get; }
        Button SignOut { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        Button DeleteAccount { get; }
    }
}
