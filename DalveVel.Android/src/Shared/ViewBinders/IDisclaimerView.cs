/*
 * Exposes a welcome label, disclaimer text and a ReadLeaftlet button for a disclaimer screen.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IDisclaimerView : ICommonView
    {
        TextView WelcomeLabel { get; }
        TextView DisclaimerText { get; }
        Button ReadLeaftlet { get; }
    }
}
