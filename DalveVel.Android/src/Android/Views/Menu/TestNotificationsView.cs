/*
 * Shows the reminder settings screen backed by TestRemindersViewModel. Setup titles the toolbar
 * and attaches click handlers to the two time labels. Each click opens a TimePickerFragment seeded
 * with the label's current text; the chosen time is written back to both the label and the view
 * model. Permission results arriving at the activity are forwarded to the IPermissions service
 * resolved from the MvvmCross container. The remaining controls and the four bool flags are plain
 * properties for ITestNotificationsView.
 */
using System;
using Android;
using Android.App;
using Android.Content.PM;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using MvvmCross;
using DalveVel.Core.ViewModels.Settings.TestReminders;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(TestNotificationsViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TestNotificationsView : BaseActivity<TestRemindersViewModel>, ITestNotificationsView
    {
        /// <summary>
        /// Backing field for Manager; null until the first read of Manager.
        /// </summary>
        private NotificationManager manager;

        protected override int LayoutResource => Resource.Layout.testnotifications_screen;
        /// <summary>
        /// Fetches the notification system service on first access and caches it, so later reads
        /// reuse the same instance.
        /// </summary>
        private NotificationManager Manager => manager ?? (manager = (NotificationManager)GetSystemService(NotificationService));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Both handlers are attached once for each activity instance.
            DayTime.Click += DayTimePicker_Click;
            DayBeforeTime.Click += DayBeforeTimePicker_Click;

        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Only the first permission and its first grant result are forwarded; requestCode is
            // ignored. When either array is null or empty, nothing is forwarded. The cast turns
            // the Permission value into its Android integer, where Granted is 0 and Denied is -1.
            if (grantResults != null && grantResults.Length > 0 && permissions != null && permissions.Length > 0) Mvx.IoCProvider.Resolve<IPermissions>().OnRequestPermissionsResult((int)grantResults[0], permissions[0]);
        }
        void DayTimePicker_Click(object sender, System.EventArgs e)
        {
            // DateTime.Parse takes the label's current text as the picker's starting time. That
            // text must parse in the current culture, or a FormatException is thrown before the
            // picker opens. For a time-only text such as "08:30", Parse yields today's date at
            // 08:30.
            TimePickerFragment.NewInstance(delegate (DateTime time) 
            {
                // The label shows the short time string, which the next click parses again. The
                // view model receives only the time of day: picking 08:30 gives a TimeSpan of
                // 08:30:00.
                DayTime.Text = time.ToShortTimeString();
                ViewModel.DayTimePicker = time.TimeOfDay;
            }, 
            DateTime.Parse(DayTime.Text)).Show(SupportFragmentManager, TimePickerFragment.TAG);
        }

        void DayBeforeTimePicker_Click(object sender, EventArgs e)
        {
            // Same flow as the day picker but for the day-before label and DayBeforeTimePicker;
            // both pickers are shown under the same TimePickerFragment.TAG.
            TimePickerFragment.NewInstance(delegate (DateTime time) {
                DayBeforeTime.Text = time.ToShortTimeString();
                ViewModel.DayBeforeTimePicker = time.TimeOfDay;
            },
            DateTime.Parse(DayBeforeTime.Text)).Show(SupportFragmentManager, TimePickerFragment.TAG);
        }

        /// <summary>
        /// Each control is found by id on every read and is null if the layout lacks that id.
        /// </summary>
        public TextView DayTitle => FindViewById<TextView>(Resource.Id.dayReminderTitle);
        public TextView DayReminderMessageTitle => FindViewById<TextView>(Resource.Id.dayMessageTitle);
        public TextView DayBeforeTitle => FindViewById<TextView>(Resource.Id.dayBeforeReminderTitle);
        public TextView DayBeforeReminderMessageTitle => FindViewById<TextView>(Resource.Id.dayBeforeMessageTitle);
        public TextView DayTimeTitle => FindViewById<TextView>(Resource.Id.timeTitle);
        public EditText DayEditMessage => FindViewById<EditText>(Resource.Id.dayMessageText);
        public TextView DayBeforeTimeTitle => FindViewById<TextView>(Resource.Id.dayBeforeTimeTitle);
        public EditText DayBeforeEditMessage => FindViewById<EditText>(Resource.Id.dayBeforeMessageText);
        public TextView DayTime => FindViewById<TextView>(Resource.Id.dayTime);
        public TextView DayBeforeTime => FindViewById<TextView>(Resource.Id.dayBeforeTime);
        public TextView DayBeforeRemainingCharacters => FindViewById<TextView>(Resource.Id.dayBeforeCharactersremainingCaption);
        public TextView DayRemainingCharacters => FindViewById<TextView>(Resource.Id.dayCharactersremainingCaption);
        public Switch DaySwitch => FindViewById<Switch>(Resource.Id.daySwitch);
        public Switch DayBeforeSwitch => FindViewById<Switch>(Resource.Id.dayBeforeSwitch);
        public LinearLayout DayFrequencyLayout => FindViewById<LinearLayout>(Resource.Id.dayTimeLayout);
        public LinearLayout DayMessageLayout => FindViewById<LinearLayout>(Resource.Id.dayMessageLayout);
        public LinearLayout DayBeforeFrequencyLayout => FindViewById<LinearLayout>(Resource.Id.dayBeforeTimeLayout);
        public LinearLayout DayBeforeMessageLayout => FindViewById<LinearLayout>(Resource.Id.dayBeforeMessageLayout);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }
        /// <summary>
        /// Plain auto-properties: nothing in this class reads or sets these four flags.
        /// </summary>
        public bool DayIsOn { get; set; }
        public bool DayShowTime { get; set; }
        public bool DayBeforeIsOn { get; set; }
        public bool DayBeforeShowTime { get; set; }

        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
