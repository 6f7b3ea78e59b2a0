/*
 * Exposes a day-count edit field and an UnusualLength text view to binding code.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICycleLengthDaysView : ICommonView
    {
        EditText Days { get; }
        TextView UnusualLength { get; }
    }
}
