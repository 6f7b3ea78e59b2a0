/*
 * Exposes a DontKnowLabel text view plus WaitButton and DefaultButton to whatever binds this view.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICycleLengthDontKnowView : ICommonView
    {
        TextView DontKnowLabel { get; }
        Button WaitButton { get; }
        Button DefaultButton { get; }
    }
}
