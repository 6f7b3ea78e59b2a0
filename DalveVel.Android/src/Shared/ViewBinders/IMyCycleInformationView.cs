/*
 * Exposes matching widget sets for last period and current cycle, each with a container layout, a
 * text view acting as its button and a caption, plus a cycle-length notice and a toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IMyCycleInformationView : ICommonView
    {
        LinearLayout LastPeriodView { get; }
        LinearLayout CurrentCycleView { get; }
        /// <summary>
        /// Typed as TextView despite the Button name, so callers get no Button-specific members.
        /// </summary>
        TextView LastPeriodButton { get; }
        TextView CurrentCycleButton { get; }
        TextView LastPeriodCaption { get; }
        TextView CurrentCycleCaption { get; }
        TextView CycleLengthNotice { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
