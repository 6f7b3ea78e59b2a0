/*
 * Exposes the today-results screen: a Material add-data floating button, a SkiaCycleWheel control
 * with day number, line, caption, description and divider, and a notification area with expand
 * image and caption, inside a WheelInfo layout.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Shared.CustomControls;
using MvvmCross.Droid.Support.V7.Controls;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.ViewModels;
using FloatingActionButton =  Google.Android.Material.FloatingActionButton.FloatingActionButton;

namespace DalveVel.Shared.ViewBinders
{
    public interface ITodayResultsView : ICommonView
    {
        FloatingActionButton AddDataButton { get; }
        DalveVel.Shared.CustomControls.SkiaCycleWheel CycleWheel { get; }
        TextView CycleDay { get; }
        TextView CycleDayNumber { get; }
        View CycleDayLine { get; }
        TextView CycleWheelCaption { get; }
        TextView CycleWheelDescription { get; }
        /// <summary>
        /// The two icons are strings and Notification is a bool, so these members carry values
        /// rather than views.
        /// </summary>
        string CycleWheelIcon { get; }
        View CycleWheelDivider { get; }
        ImageView NotificationExpand { get; }
        bool Notification { get; }
        TextView NotificationCaption { get; }
        string NotificationIcon { get; }
        RelativeLayout WheelInfo { get; }
    }
}
