/*
 * Lists what one calendar day cell exposes and extends ICommon rather than ICommonView.
 */
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICalendarCell : ICommon
    {
        global::Android.Widget.TextView DayLabel { get; }
        string ImageUrl { get; }
        bool IsAfterToday { get; }
    }



}
