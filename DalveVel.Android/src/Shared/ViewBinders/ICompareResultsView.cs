/*
 * Lists the compare-results screen's views, with separate CompareView controls for the current and
 * previous cycles.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICompareResultsView : ICommonView   
    { 
        TextView CurrentCycleCaption { get; }
        TextView PreviousCyclesCaption { get; }
        CompareView CurrentCycle { get; }
        CompareView PreviousCycles { get; }
        /// <summary>
        /// The cycle layout and the NoCycles view are separate views for the case with cycles and
        /// the case without.
        /// </summary>
        View CompareCyclesLayout { get; }
        TextView NoCyclesCaption { get; }
        TextView NoCyclesTitle { get; }
        View NoCycles { get; }
        TextView NoPreviousCyclesTitle { get; }
    }
}
