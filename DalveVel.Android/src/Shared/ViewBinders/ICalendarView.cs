/*
 * Lists the calendar screen's header label and its weekday label strings.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using System.Collections.Generic;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICalendarView : ICommonView
    {
        TextView Header { get; }

        List<string> WeekDays { get; }
    }

}
