/*
 * Lists the views of the completion screen, namely a welcome message, a tip title and text, and a
 * next button.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IAllDoneView : ICommonView
    {
        TextView WelcomeMessage { get; }
         TextView TipCaption { get; }
        TextView TipTitle { get; }
        Button Next { get; }
    }

}
