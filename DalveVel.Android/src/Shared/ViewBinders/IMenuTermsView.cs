/*
 * Exposes a toolbar plus TermsAndConditions and PrivacyPolicy buttons for the menu terms screen.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IMenuTermsView : ICommonView
    {
        Button TermsAndConditions { get; }
        Button PrivacyPolicy { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
