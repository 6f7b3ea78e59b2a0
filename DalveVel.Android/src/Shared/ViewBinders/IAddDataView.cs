/*
 * Lists the widgets of the screen for adding daily data, which the binding code reads through
 * getters only.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using System.Collections.Generic;

namespace DalveVel.Shared.ViewBinders
{
    public interface IAddDataView : ICommonView
    {
         LinearLayout TagHeader { get; }
        /// <summary>
        /// Weekday labels given as strings, not as views.
        /// </summary>
        List<string> WeekDays { get; }
        TextView Date { get; }
        /// <summary>
        /// Each row layout groups one data category's caption and buttons so the row can be handled
        /// as a unit.
        /// </summary>
        LinearLayout PeriodFlowRow { get; }
        LinearLayout SpottingRow { get; }
        LinearLayout SexRow { get; }
        LinearLayout PregnancyRow { get; }
        TextView CloseButton { get; }
        TextView HeaderLabel { get; }
        TextView Fertility { get; }
        TextView CycleDayNumber { get; }
        TextView LightPeriodCaption { get; }
        TextView MediumPeriodCaption { get; }
        TextView HeavyPeriodCaption { get; }
        TextView PeriodFlowCaption { get; } 
        /// <summary>
        /// Light, medium and heavy are separate buttons, each with its own caption.
        /// </summary>
        Button LightPeriod { get; }
        Button MediumPeriod { get; }
        Button HeavyPeriod { get; }
        TextView SpottingCaption { get; } 
        Button Spotting { get; }
        TextView SexCaption { get; }
        Button Sex { get; } 
        TextView PregnancyCaption { get; }
        TextView PositiveCaption { get; }
        TextView NegativeCaption { get; }
        /// <summary>
        /// Positive and negative results are separate buttons, each with its own caption.
        /// </summary>
        Button Positive { get; }
        Button Negative { get; }
        LinearLayout PregnancyIndicatorInformationLayout { get; }
        TextView PregnancyIndicatorInformationCaption { get; }
        TextView DeleteWarningLabel { get; }
        /// <summary>
        /// The warning text itself, kept apart from the DeleteWarningLabel view that displays it.
        /// </summary>
        string DeleteWarningText { get; }
        TextView Warning { get; }
        View BlockedView { get; }
        View SymptomLayout { get; }
    }



}
