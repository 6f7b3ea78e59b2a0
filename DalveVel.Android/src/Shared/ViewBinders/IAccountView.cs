/*
 * Defines the shared email input and email error label that account-related screens expose on top
 * of ICommonView.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{ 
    public interface IAccountView : ICommonView
    {
        EditTextEx EmailAddress { get; }
        TextView EmailError { get; }
    }
}
