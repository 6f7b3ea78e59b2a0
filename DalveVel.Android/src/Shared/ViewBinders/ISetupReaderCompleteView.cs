/*
 * Exposes a completion title, a caption and a Completed button that end reader setup.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ISetupReaderCompleteView : ICommonView
    {
        TextView CompleteTitle { get; }
        TextView CompleteCaption { get; }
        Button Completed { get; }
    }
}
