/*
 * Exposes a welcome message and three numbered step labels for the how-to-sync screen.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IHowToSyncView : ICommonView
    {
        TextView WelcomeMessageLabel { get; }
        TextView Step1Label { get; }
        TextView Step2Label { get; }
        TextView Step3Label { get; }
    }
}
