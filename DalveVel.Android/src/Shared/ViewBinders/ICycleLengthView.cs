/*
 * Exposes a welcome message, a cycle-length title and a Next button as Android widgets.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICycleLengthView : ICommonView
    {
        TextView WelcomeMessage { get; }
        TextView CycleLengthTitle { get; }
        Button Next { get; }
    }
}
