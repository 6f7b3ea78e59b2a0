/*
 * Sits in the View_Binders namespace, apart from ViewBinders, and exposes an MvvmCross recycler
 * calendar with weekday names, a tag header layout, a tag item collection, and date, cycle day,
 * peak, fertility and header labels.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Home;
using System.Collections.Generic;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.View_Binders
{
    public interface ICalendarResultsView : ICommonView
    {
        List<string> WeekDays { get; }
        MvxRecyclerView Calendar { get; }
        LinearLayout TagHeader { get; }
        /// <summary>
        /// As an MvxObservableCollection, it raises collection-change notifications when items are
        /// added or removed.
        /// </summary>
        MvxObservableCollection<TagItemViewModel> Source { get; }
        TextView Date { get; }
        TextView CycleDay { get; }
        TextView SecondDayPeak { get; }
        TextView Fertility { get; }
        TextView Header { get; }
    }
}
