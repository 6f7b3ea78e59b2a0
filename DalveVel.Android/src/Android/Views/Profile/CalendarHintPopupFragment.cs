/*
 * Help popup for the calendar screen, filling fifteen legend labels in
 * fragment_popup_calendar_hint with localised captions. Each label is found by its id in the
 * inflated view, and a layout without any of these ids throws at the ! access. The close image
 * dismisses the dialog. The window background is cleared so only the layout's own drawing shows.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core;
using DalveVel.Core.Localisation;
using DalveVel.Android.Mvvm;
using Java.Lang.Annotation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Xamarin.Essentials;
using Console = System.Console;

namespace DalveVel.Android.Views.Profile
{
    [MvxDialogFragmentPresentation]
    [Register("CalendarHintPopupFragment")]
    public class CalendarHintPopupFragment : MvxDialogFragment
    {
        public MvxAdapter adapter;
        
        /// <summary>
        /// Android recreates fragments through the public parameterless constructor, so adapter is
        /// null on such a restore.
        /// </summary>
        public CalendarHintPopupFragment() {}
        /// <summary>
        /// The only place adapter gets a value.
        /// </summary>
        public CalendarHintPopupFragment(MvxAdapter adapter)
        {
            this.adapter = adapter;
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_popup_calendar_hint, container, false);
            // Id names must match the layout exactly, including case.
            view.FindViewById<TextView>(Resource.Id.notATestDayDescription)!.Text = CoreText.CT_CalendarHelp_NotATest;
            view.FindViewById<TextView>(Resource.Id.calendarPeriodDescription)!.Text = CoreText.CT_CalendarHelp_Period;
            view.FindViewById<TextView>(Resource.Id.testDayDescription)!.Text = CoreText.CT_CalendarHelp_TestDay;
            view.FindViewById<TextView>(Resource.Id.lowFertilityDescription)!.Text = CoreText.CT_CalendarHelp_LowFertility;
            view.FindViewById<TextView>(Resource.Id.highFertilityDescription)!.Text = CoreText.CT_CalendarHelp_HighFertility;
            view.FindViewById<TextView>(Resource.Id.peakFertilityDescription)!.Text = CoreText.CT_CalendarHelp_PeakFertility;
            view.FindViewById<TextView>(Resource.Id.missedTestDayDescription)!.Text = CoreText.CT_CalendarHelp_MissedTest;
            view.FindViewById<TextView>(Resource.Id.nextTestDayDescription)!.Text = CoreText.CT_CalendarHelp_NextTestDay;
            view.FindViewById<TextView>(Resource.Id.sexDescription)!.Text = CoreText.CT_CalendarHelp_Sex;
            view.FindViewById<TextView>(Resource.Id.spottingDescription)!.Text = CoreText.CT_CalendarHelp_Spotting;
            view.FindViewById<TextView>(Resource.Id.periodDueDecription)!.Text = CoreText.CT_CalendarHelp_PeriodDue;
            view.FindViewById<TextView>(Resource.Id.todayDescription)!.Text = CoreText.CT_CalendarHelp_Today;
            view.FindViewById<TextView>(Resource.Id.selectedDateDescription)!.Text = CoreText.CT_CalendarHelp_SelectedDate;
            view.FindViewById<TextView>(Resource.Id.pregnantResultDescription)!.Text = CoreText.CT_CalendarHelp_pregnantResult;
            view.FindViewById<TextView>(Resource.Id.notPregnantResultDescription)!.Text = CoreText.CT_CalendarHelp_NotPregnantResult;
            
            // Each call to OnCreateView inflates a new view, so this handler attaches to that new
            // close button only.
            view.FindViewById<ImageView>(Resource.Id.closeButton).Click += (sender, args) =>
            {
                Dismiss();
            };
            
            // Dialog already exists here because DialogFragment builds it before inflating the
            // content view.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return view;
        }
    }
}
