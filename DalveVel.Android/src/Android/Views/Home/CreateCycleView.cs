/*
 * Activity for the create-cycle screen. Its widgets are looked up by id on each property access
 * and bound to CreateCycleViewModel by CreateCycleViewBinder. OnCreate installs the toolbar with a
 * back arrow and sizes the header image and divider from the screen height. After the first layout
 * pass, it shrinks the divider if the cycle-length section reaches below the top of the OK button.
 */
using Android.App;
using DalveVel.Core.Mvvm;
using Android.OS;
using Android.Content.PM;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Xamarin.Essentials;
using DalveVel.Shared.ViewBinders;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(CreateCycleViewBinder))]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AltatraMain")]
    public class CreateCycleView : BaseActivity<CreateCycleViewModel>, ICreateCycleView
    {
        protected override int LayoutResource => Resource.Layout.create_cycle;
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public global::Android.Widget.Button OkButton => FindViewById<global::Android.Widget.Button>(Resource.Id.okButton);
        public global::Android.Widget.TextView FirstDay => FindViewById<global::Android.Widget.TextView>(Resource.Id.firstDay);
        public global::Android.Widget.TextView Recommendation => FindViewById<global::Android.Widget.TextView>(Resource.Id.recommendation);
        public global::Android.Widget.RadioGroup CycleLengthRadioGroup => FindViewById<global::Android.Widget.RadioGroup>(Resource.Id.CycleLengthRadioGroup);
        public global::Android.Widget.Button UseDefaultRadioButton => FindViewById<global::Android.Widget.Button>(Resource.Id.UseDefaultRadioButton);
        public global::Android.Widget.Button UseCustomRadioButton => FindViewById<global::Android.Widget.Button>(Resource.Id.UseCustomRadioButton);
        public global::Android.Widget.EditText CycleLength => FindViewById<global::Android.Widget.EditText>(Resource.Id.CycleLength);
        public global::Android.Widget.TextView CycleLengthUnit => FindViewById<global::Android.Widget.TextView>(Resource.Id.CycleLengthUnit);
        public global::Android.Widget.LinearLayout CycleMinimumLength => FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.CycleMinimumLength);

        public global::Android.Widget.ImageView CreateCycleImageView => FindViewById<global::Android.Widget.ImageView>(Resource.Id.imageView);

        /// <summary>
        /// new hides an inherited HostDivider member with this layout's divider view.
        /// </summary>
        public new global::Android.Views.View HostDivider => FindViewById<global::Android.Views.View>(Resource.Id.hostDivider);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Heights come from the display height in pixels; on a 2000-pixel display the image
            // gets 1000.
            CreateCycleImageView.LayoutParameters.Height = (int)(DeviceDisplay.MainDisplayInfo.Height / 2);
            // The cast comes before the division, so this is integer division: 2000 / 3 gives 666.
            HostDivider.LayoutParameters.Height = (int)DeviceDisplay.MainDisplayInfo.Height / 3;
            //Change layout in case messages overlap the OK Button
            OkButton.Post(() =>
            {
                // Post runs after layout, so GetY and Height hold real values. For example, a
                // section at y 900 with height 300 ends at 1200. If the button sits at 1100, the
                // divider drops to a fifth of the screen, 400 on a 2000-pixel display.
                if (CycleMinimumLength.GetY() + CycleMinimumLength.Height > OkButton.GetY())
                {
                    HostDivider.LayoutParameters.Height = (int)DeviceDisplay.MainDisplayInfo.Height / 5;
                    // Changing LayoutParameters alone does not re-measure the view, so a new
                    // layout pass is requested.
                    HostDivider.RequestLayout();
                }
            });
        }

        /// <summary>
        /// Holds the binder attached to this view; nothing in this class reads it.
        /// </summary>
        public object BinderInstance { get; set; }

        /// <summary>
        /// Explicit implementation maps the shared view interface's Title onto the activity title.
        /// </summary>
        string ICommonView.Title
        {
            get => base.Title;
            set => base.Title = value;
        }
    }
}
