/*
 * Mixes widgets with commands: an extended Agree button, terms and privacy buttons, terms details
 * text and a toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Android.CustomControls;
using System.Windows.Input;

namespace DalveVel.Shared.ViewBinders
{
    public interface ITermsView : ICommonView
    {
		ButtonEx Agree { get; }
		/// <summary>
		/// Unlike the widget getters, these two commands are read-write, so every implementation
		/// must store whatever is assigned.
		/// </summary>
		ICommand TermsAndConditionsCommand { get; set; }
        ICommand PrivacyPolicyCommand { get; set; }

        Button TermsAndConditions { get; }
        Button PrivacyPolicy { get; }
        TextView TermsDetails { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
