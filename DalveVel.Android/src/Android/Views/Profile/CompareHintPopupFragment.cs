/*
 * Help popup for the compare screen, filling eleven legend labels in fragment_popup_compare_hint
 * with localised captions. Each label is found in the freshly inflated view, so the ids and their
 * exact case must exist in that layout, or the ! access throws. The close image dismisses the
 * dialog. The window background is made transparent so only the layout's own shape is visible.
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
    [Register("CompareHintPopupFragment")]
    public class CompareHintPopupFragment : MvxDialogFragment
    {
        public MvxAdapter adapter;
        
        /// <summary>
        /// Android recreates fragments through this constructor, leaving adapter null after such a
        /// restore.
        /// </summary>
        public CompareHintPopupFragment() {}
        public CompareHintPopupFragment(MvxAdapter adapter)
        {
            this.adapter = adapter;
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_popup_compare_hint, container, false);
            view.FindViewById<TextView>(Resource.Id.firstDayCycleDescription)!.Text = CoreText.CT_CompareHelp_FirstDayCycle;
            view.FindViewById<TextView>(Resource.Id.firstDayPeakDescription)!.Text = CoreText.CT_CompareHelp_FirstDayPeak;
            view.FindViewById<TextView>(Resource.Id.futureDaysDescription)!.Text = CoreText.CT_CompareHelp_FutureDays;
            view.FindViewById<TextView>(Resource.Id.highFertilityDescription)!.Text = CoreText.CT_CompareHelp_HighFertility;
            view.FindViewById<TextView>(Resource.Id.highFertilityPredicationDescription)!.Text = CoreText.CT_CompareHelp_PredictedLastDay;
            view.FindViewById<TextView>(Resource.Id.lowFertilityDescription)!.Text = CoreText.CT_CompareHelp_LowFertility;
            // The id starts with a capital N, unlike the calendar popup's notATestDayDescription,
            // and must match this layout as written.
            view.FindViewById<TextView>(Resource.Id.NotATestDayDescription)!.Text = CoreText.CT_CompareHelp_NotATestDay;
            view.FindViewById<TextView>(Resource.Id.peakFertilityDescription)!.Text = CoreText.CT_CompareHelp_PeakFertility;
            view.FindViewById<TextView>(Resource.Id.periodDescription)!.Text = CoreText.CT_CompareHelp_Period;
            view.FindViewById<TextView>(Resource.Id.predictedLastDay)!.Text = CoreText.CT_CompareHelp_LastDayCycle;
            view.FindViewById<TextView>(Resource.Id.testDayDescription)!.Text = CoreText.CT_CompareHelp_TestDay;
            
            view.FindViewById<ImageView>(Resource.Id.closeButton).Click += (sender, args) =>
            {
                Dismiss();
            };
            
            // Dialog is available because DialogFragment creates it before the content view.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return view;
        }
    }
}
