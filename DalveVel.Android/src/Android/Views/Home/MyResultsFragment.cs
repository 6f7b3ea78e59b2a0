/*
 * Hosts the results screen as a three-page pager (Today, Calendar, Compare) and keeps the
 * surrounding controls in step with whichever page is showing. The constructor subscribes to two
 * messenger messages: one refreshes every view-model property, and the other jumps to a requested
 * tab. Once the view model is set, OnViewModelSet builds the page adapter, wires the tab strip to
 * the pager and hooks the page-change and today-button handlers. On each page change, the handler
 * updates the add-data button, today button, sliding pane and help icon. It also points the help
 * icon's click at the hint for that page.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;
using Android.Content;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Appbar;
using System.Collections.Generic;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using DalveVel.Android.Views.Common;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.Mvvm;
using System;
using Android.Support.V7.Widget;
using System.Drawing;
using Google.Android.Material.Tabs;
using System.Linq;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Messages;
using System.Globalization;
using DalveVel.Android.Platform_Specific;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(MyResultsViewBinder))]
    public class MyResultsFragment : BaseFragment<MyResultsViewModel>, IMyResultsView
    {
        protected override int LayoutResource => Resource.Layout.MyResultsFragment;

        public string Title { get; set; }

        protected LinearLayout SlidingPaneLayout => Activity.FindViewById<LinearLayout>(Resource.Id.slidingPaneLayout);

        /// <summary>
        /// Resolved once from the IoC container and reused for both the subscriptions and the
        /// SelectTodayMessage published on page change.
        /// </summary>
        private IMvxMessenger _messenger;

        /// <summary>
        /// Keeping the tokens in fields keeps the subscriptions alive, because the MvvmCross
        /// messenger drops a subscription once its token is garbage collected.
        /// </summary>
        private MvxSubscriptionToken _selectTabToken;
        private MvxSubscriptionToken _selectedDateToken;

        public MyResultsFragment():base()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // SubscribeOnMainThread makes these handlers touch the view model and views on the UI
            // thread whatever thread publishes the message.
            _selectedDateToken = _messenger.SubscribeOnMainThread<SelectedDataChangedMessage>(msg =>
            {
                this.ViewModel.RaiseAllPropertiesChanged();
            });

            _selectTabToken = _messenger.SubscribeOnMainThread<SelectTabMessage>(HandleSelectTabMessage);
        }

        /// <summary>
        /// Runs only when the view already exists, because every control is looked up through
        /// Activity.FindViewById and would be missing otherwise.
        /// </summary>
        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (View != null)
            {
                if (ViewPager != null)
                {
                    // Each page's view model is found by type, so the order of Items does not
                    // affect which fragment gets which view model; a missing type yields null for
                    // that page.
                    var todayViewModel = ViewModel.Items.FirstOrDefault(v => v is TodayResultsViewModel);
                    var calendarViewModel = ViewModel.Items.FirstOrDefault(v => v is CalendarViewModel);
                    var compareViewModel = ViewModel.Items.FirstOrDefault(v => v is CompareResultsViewModel);

                    var _viewPagerItems = new List<MvvmCross.Platforms.Android.Views.ViewPager.MvxViewPagerFragmentInfo>()
                    {
                        new MvvmCross.Platforms.Android.Views.ViewPager.MvxViewPagerFragmentInfo("Today","", typeof(TodayScreenFragment), new MvvmCross.ViewModels.MvxViewModelInstanceRequest(todayViewModel)),
                        new MvvmCross.Platforms.Android.Views.ViewPager.MvxViewPagerFragmentInfo("Calendar","", typeof(CalendarScreenFragment), new MvvmCross.ViewModels.MvxViewModelInstanceRequest(calendarViewModel)),
                        new MvvmCross.Platforms.Android.Views.ViewPager.MvxViewPagerFragmentInfo("Compare","", typeof(CompareScreenFragment), new MvvmCross.ViewModels.MvxViewModelInstanceRequest(compareViewModel)),
                    };

                    // The adapter needs the activity's SupportFragmentManager, so it is only
                    // created while the fragment is attached to an activity.
                    var fm = this.Activity;
                    if (fm != null)
                    {
                        ViewPager.Adapter = new MvvmCross.Platforms.Android.Views.ViewPager.MvxCachingFragmentStatePagerAdapter(Activity, fm.SupportFragmentManager, _viewPagerItems);
                    }
                    // The page index here is also used to index ViewModel.Items, so Items must
                    // list Today, Calendar and Compare in the same order as these pages.
                    ViewPager.PageSelected += ViewPagerAdapter_PageSelected;
                }

                //doing it for content descriptions
                var tabs = View.FindViewById<TabLayout>(Resource.Id.sliding_tabs);

                // Copies each tab's visible text into its content description so accessibility
                // services read the tab label.
                for (var i = 0; i < tabs.TabCount; i++)
                {
                    tabs.GetTabAt(i).SetContentDescription(tabs.GetTabAt(i).Text);
                }
                tabs.SetupWithViewPager(ViewPager);
                // Selected and unselected text share one colour and the indicator is transparent,
                // so the tabs give no colour cue for the current page.
                tabs.SetTabTextColors(Color.White.ToArgb(), Color.White.ToArgb());
                tabs.SetSelectedTabIndicatorColor(Color.Transparent.ToArgb());

                SelectTodayButton.Click += HandleTodayEventHandler;
            }
        }

        /// <summary>
        /// These control properties search the activity's view tree on every access rather than
        /// caching the view, so they return null while the fragment is detached.
        /// </summary>
        public ImageView CalendarCompareHelp => Activity.FindViewById<ImageView>(Resource.Id.calendarCompareHelp);

        protected FloatingActionButton AddDataButton => Activity.FindViewById<FloatingActionButton>(Resource.Id.actionButton);
        public ImageView SelectTodayButton => Activity.FindViewById<ImageView>(Resource.Id.selectTodayButton);
        public AndroidX.ViewPager.Widget.ViewPager ViewPager => Activity.FindViewById<AndroidX.ViewPager.Widget.ViewPager >(Resource.Id.viewPager);
        public object BinderInstance { get; set; }


        private void ViewPagerAdapter_PageSelected(object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e)
        {
            // Example: swiping to the Compare page gives Position 2, so CurrentViewModel becomes
            // Items[2].
            ViewModel.CurrentViewModel = ViewModel.Items[e.Position];
            if (e.Position == 0)
            {
                AddDataButton.Show();
                SelectTodayButton.Visibility = ViewStates.Gone;
                SlidingPaneLayout.Visibility = ViewStates.Visible;

                CalendarCompareHelp.Visibility = ViewStates.Gone;
                // Removing a handler that is not attached does nothing in C#, so removing both
                // before any add leaves at most one hint handler wired at a time.
                CalendarCompareHelp.Click -= CompareView_Click;
                CalendarCompareHelp.Click -= CalendarView_Click;
            }
            else if (e.Position == 1)
            {
                // Entering the calendar page publishes SelectTodayMessage with this fragment as
                // sender.
                _messenger.Publish(new SelectTodayMessage(this));
                // Invisible rather than Gone keeps the pane's space in the layout, so the pager
                // does not shift when pages change.
                SlidingPaneLayout.Visibility = ViewStates.Invisible;

                CalendarCompareHelp.Visibility = ViewStates.Visible;
                CalendarCompareHelp.Click -= CompareView_Click;
                CalendarCompareHelp.Click += CalendarView_Click;

                AddDataButton.Show();
            }
            else if (e.Position == 2)
            {
                // The Compare page has no add-data action, so the button is hidden only here.
                AddDataButton.Hide();
                SelectTodayButton.Visibility = ViewStates.Gone;
                SlidingPaneLayout.Visibility = ViewStates.Invisible;

                CalendarCompareHelp.Visibility = ViewStates.Visible;
                CalendarCompareHelp.Click -= CalendarView_Click;
                CalendarCompareHelp.Click += CompareView_Click;
            }
        }

        private void CalendarView_Click(object sender, EventArgs e)
        {
            // Each tap creates a new alert service and a new popup fragment.
            var alertService = new AndroidAlertService();
            alertService.ShowPopupFragment(new Profile.CalendarHintPopupFragment());
        }

        private void CompareView_Click(object sender, EventArgs e)
        {
            var alertService = new AndroidAlertService();
            alertService.ShowPopupFragment(new Profile.CompareHintPopupFragment());
        }

        void HandleTodayEventHandler(object sender, EventArgs e)
        {
            ViewModel.SelectToday();
        }

        bool _showTodayButton = false;
        /// <summary>
        /// The backing field and the button's visibility are updated together, so the getter
        /// reflects what the user sees.
        /// </summary>
        void SetShowTodayButton(bool showTodayButton)
        {
            _showTodayButton = showTodayButton;
            SelectTodayButton.Visibility = (_showTodayButton ? ViewStates.Visible : ViewStates.Gone);
        }

        public bool ShowTodayButton
        {
            get { return _showTodayButton; }
            set { SetShowTodayButton(value); }
        }


        private void HandleSelectTabMessage(SelectTabMessage msg)
        {
            // Setting CurrentItem raises PageSelected, so the same control updates run as for a
            // swipe.
            ViewPager.CurrentItem = msg.TabIndex;
        }
    }
}
