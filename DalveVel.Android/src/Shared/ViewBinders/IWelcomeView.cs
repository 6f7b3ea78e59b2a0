/*
 * Exposes a welcome message, a version label, extended how-to-use, login and create-account
 * buttons, and a plain help button.
 */
using Android.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IWelcomeView : ICommonView
    {
        TextView WelcomeMessageLabel { get; }
        TextView VersionLabel { get; }
        ButtonEx HowToUseButton { get; }
        ButtonEx LoginButton { get; }
        ButtonEx CreateAccountButton { get; }
        Button HelpButton { get; }
    }
}
