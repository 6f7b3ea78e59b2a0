/*
 * Main activity that hosts a navigation drawer and the results fragment. OnCreate builds the
 * drawer menu from the main menu view model's items, grouping them by position and appending a
 * disabled last-updated line. It then subscribes to sync and logout messages and gives the
 * fragment its view model. It has the algorithm service update day records, then publishes a
 * calendar refresh. A drawer choice either switches the results tab or runs the item's command,
 * matched by caption text. The home button opens the drawer, and back finishes the task's
 * activities.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using DalveVel.Android.Mvvm;
using Google.Android.Material.Navigation;
using AndroidX.AppCompat.Widget;
using DalveVel.Android.Views.Common;
using Android.Content.PM;
using MvvmCross;
using DalveVel.Android.Views.Profile;
using System.Linq;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Messages;
using AndroidX.DrawerLayout.Widget;
using DalveVel.Core.Services.Database;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.Helpers;

namespace DalveVel.Android.Views.Common
{
    [Activity(Theme = "@style/Theme.AppCompat.Light.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RootView : BaseActivity<AndroidRootViewModel>
    {
        private DrawerLayout drawerLayout;
        private NavigationView navigationView;
        /// <summary>
        /// Subscription tokens are kept in fields because an MvvmCross messenger subscription lasts
        /// only while its token is referenced.
        /// </summary>
        private MvxSubscriptionToken _lastSyncChangeToken;
        private readonly IMvxMessenger _messenger;
        private readonly IAlgoService _algoService;

        /// <summary>
        /// While the menu is built, this is the next item id; afterwards it is the id of the
        /// last-updated line that HandleLastSyncUpdate retitles.
        /// </summary>
        private int _lastUpdatedId;
        private MvxSubscriptionToken _logoutToken;

        /// <summary>
        /// Services are resolved from the IoC container at construction, before OnCreate uses them.
        /// </summary>
        public RootView() : base()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _algoService = Mvx.IoCProvider.Resolve<IAlgoService>();
        }

        protected override int LayoutResource => Resource.Layout.activity_root;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Toolbar.Title = "   ";

            SetSupportActionBar(Toolbar);

            SupportActionBar.SetHomeAsUpIndicator(DalveVel.Android.Resource.Drawable.ic_menu);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeActionContentDescription("menuButton");

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            navigationView = FindViewById<NavigationView>(Resource.Id.navigation_view);

            var items = ViewModel.MainMenuViewModel.MenuItems;
            var menu = navigationView.Menu;
            // Ids start at 1 and rise by one for each view model item, update items included.
            _lastUpdatedId = 1;
            foreach (MenuItemViewModel menuItemViewModel in items)
            {
                // Captions containing "update" go to group 3 and skip the positional switch, but
                // still use up an id.
                if (menuItemViewModel.Caption.ToLower().Contains("update"))
                {
                    menu.Add(3, _lastUpdatedId, 3, GetColouredText(menuItemViewModel.Caption, DalveVel.Android.Resource.Color.colorAccent));
                    _lastUpdatedId++;
                    continue;
                }
                // The id picks the group: ids 1–2 go to group 0, ids 3–5 to group 1 and later ids
                // to group 2. At id 3 a "My Results" heading is added first. With no update
                // captions, the third item and its heading both get id 3.
                switch (_lastUpdatedId)
                {
                    case 1:
                    case 2:
                        menu.Add(0, _lastUpdatedId, 0, menuItemViewModel.Caption);
                        break;
                    case 3:
                        menu.Add(1, _lastUpdatedId, 1, GetColouredText("My Results", DalveVel.Android.Resource.Color.iconColor));
                        menu.Add(1, _lastUpdatedId, 1, menuItemViewModel.Caption);
                        break;
                    case 4:
                    case 5:
                        menu.Add(1, _lastUpdatedId, 1, menuItemViewModel.Caption);
                        break;
                    default:
                        menu.Add(2, _lastUpdatedId, 2, menuItemViewModel.Caption);
                        break;
                }
                _lastUpdatedId++;
            }

            // Added after the loop, so it takes the final _lastUpdatedId; it is disabled so it
            // cannot be chosen.
            menu.Add(3, _lastUpdatedId, 3, GetColouredText(ViewModel.MainMenuViewModel.LastUpdatedCaption, DalveVel.Android.Resource.Color.disabledTextColor))
                .SetEnabled(false);
            Subscribe();

            navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;

            // The view model is assigned only when the main fragment is a results fragment;
            // otherwise nothing is set.
            var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.activity_root_fragment_main) as BaseFragment<MyResultsViewModel>;
            if (fragment != null) fragment.ViewModel = ViewModel.MyResultsViewModel;
            // Day records are updated for the current date before the message asks every calendar
            // to refresh.
            _algoService.UpdateDayRecords(DalveVel.Core.Helpers.SystemDate.Default);
            _messenger.Publish(new UpdateAllCalendarResultsMessage(this));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Only the first grant result is forwarded, cast to int. The request code and
            // permission names are not passed on, and an empty result array is ignored.
            if (grantResults != null && grantResults.Length > 0)
            {
                Mvx.IoCProvider.Resolve<IPermissions>().OnRequestPermissionsResult((int)grantResults[0], null);
            }
        }

        protected void Subscribe()
        {
            _lastSyncChangeToken = _messenger.Subscribe<DataSyncRunMessage>(HandleLastSyncUpdate);
            _logoutToken = _messenger.Subscribe<UserLoggedOutMessage>(HandleLoggedOut);
        }

        /// <summary>
        /// Logout clears the static temporary date kept on LastPeriodView, so it does not carry
        /// over to the next sign-in.
        /// </summary>
        private void HandleLoggedOut(UserLoggedOutMessage obj)
        {
            LastPeriodView._haveSetTemporaryDate = false;
            LastPeriodView._temporaryDate = DateTime.MinValue;
        }

        /// <summary>
        /// Every sync message republishes the calendar refresh, but only a successful sync rewrites
        /// the last-updated title. That line is found by the id stored while the menu was built.
        /// Any exception here is swallowed.
        /// </summary>
        private void HandleLastSyncUpdate(DataSyncRunMessage msg)
        {
            try
            {
                _messenger.Publish(new UpdateAllCalendarResultsMessage(this));
                if (navigationView != null && msg.SyncResult == DataSyncResult.Success)
                {
                    navigationView.Menu?.FindItem(_lastUpdatedId)
                    .SetTitle(GetColouredText(ViewModel.MainMenuViewModel.LastUpdatedCaption, DalveVel.Android.Resource.Color.disabledTextColor));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wraps the caption in a span that colours the whole text with the given colour resource,
        /// resolved against this activity.
        /// </summary>
        private global::Android.Text.SpannableString GetColouredText(string caption, int textColor)
        {
            var s = new global::Android.Text.SpannableString(caption);
            var textColour = new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, textColor));
            s.SetSpan(new global::Android.Text.Style.ForegroundColorSpan(textColour), 0, s.Length(), 0);
            return s;
        }

        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            var items = this.ViewModel.MainMenuViewModel.MenuItems;
            // Tab indexes follow the pager's order: 0 today, 1 calendar, 2 compare.
            var tabLayout = FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.sliding_tabs);
            // Items are matched by caption text, so renaming a caption changes the routing; the tabs
            // are the results pager's (today, calendar, compare).
            if (e.MenuItem.TitleFormatted.ToString().ToLower().Contains("today"))
            {
                tabLayout.GetTabAt(0).Select();
                drawerLayout.CloseDrawers();
                return;
            }
            else if (e.MenuItem.TitleFormatted.ToString().ToLower().Contains("calendar"))
            {
                tabLayout.GetTabAt(1).Select();
                drawerLayout.CloseDrawers();
                return;
            }
            else if (e.MenuItem.TitleFormatted.ToString().ToLower().Contains("compare"))
            {
                tabLayout.GetTabAt(2).Select();
                drawerLayout.CloseDrawers();
                return;
            }
            else if(!e.MenuItem.TitleFormatted.ToString().ToLower().Contains("updated"))
            {
                var selectedItem = items.FirstOrDefault(x => x.Caption == e.MenuItem.TitleFormatted.ToString());
                selectedItem?.ExecuteCommand?.ExecuteAsync();
            }
        }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

        /// <summary>
        /// Every options item, not just home, opens the drawer from the start edge.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            drawerLayout.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
            return true;
        }

        /// <summary>
        /// Back finishes this activity and those below it in the task instead of returning to an
        /// earlier screen.
        /// </summary>
        public override void OnBackPressed()
        {
            FinishAffinity();
        }
    }
}
