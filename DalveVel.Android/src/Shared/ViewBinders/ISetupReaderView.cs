/*
 * Exposes a welcome message, four numbered step labels and a holder button for the reader setup
 * screen.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ISetupReaderView : ICommonView
    {
        TextView WelcomeMessageLabel { get; }
        TextView Step1Label { get; }
        TextView Step2Label { get; }
        TextView Step3Label { get; }
        TextView Step4Label { get; }
        Button HolderButton { get; }
    }
}
