/*
 * Builds the app's side menu and shows when the user's data was last synced. Prepare fills a list
 * of menu item view models, each tied to a navigation strategy type, and adds some entries only on
 * Android. The constructor subscribes to data-sync run messages, and a successful run refreshes
 * LastUpdated from the same stored user value that Prepare reads. ViewAppearing turns off the
 * Bluetooth background task and resets the app's selected date to today.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.NavigationStrategies.Menu;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ServiceKit;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using static DalveVel.Core.Localisation.CoreText;

using IAlertService = DalveVel.Core.Services.IAlertService;
using IAnalyticsService = DalveVel.Core.Services.IAnalyticsService;
namespace DalveVel.Core.ViewModels.Menu
{
    public class MainMenuViewModel : BaseViewModel
    {
        private readonly IDataSyncService DataSyncService;
        private readonly IMvxMessenger _messenger;
        private readonly IAppValues _appValues;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;

        /// <summary>
        /// MvvmCross messenger subscriptions last only while their token is referenced, so the
        /// token is kept in a field for the view model's lifetime.
        /// </summary>
        private MvxSubscriptionToken _lastSyncChangeToken;
        private DateTime _lastUpdated;

        public MainMenuViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IDataSyncService dataSyncService, IMvxMessenger messenger,
                                 IAppValues appValues, IBluetoothConnectionManager bluetoothConnectionManager)
            : base(navigationService, alertService, analyticsService, messenger)
        {
            DataSyncService = dataSyncService;
            _messenger = messenger;
            _appValues = appValues;
            _bluetoothConnectionManager = bluetoothConnectionManager;

            // Because this runs in the constructor, sync messages are handled from creation
            // onward, even before Prepare runs.
            Subscribe();
        }

        protected void HandleLastSyncUpdate(DataSyncRunMessage msg)
        {
            // Only a successful run replaces the timestamp, so a failed sync leaves the previous
            // value on screen.
            if (msg.SyncResult == DataSyncResult.Ok)
            {
                LastUpdated = _appValues.CurrentUser.LastSync.GetDateTimeFromNumber();
            }
        }

        /// <summary>
        /// Prepare adds items straight to this backing list rather than through the setter, so no
        /// notification fires per item and a single MenuItems change is raised at the end.
        /// </summary>
        private IList<MenuItemViewModel> _menuItems = new List<MenuItemViewModel>();

        public IList<MenuItemViewModel> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }

        public DateTime LastUpdated
        {
            get => _lastUpdated;
            set => SetProperty(ref _lastUpdated, value);
        }

        protected override void Subscribe()
        {
            _lastSyncChangeToken = _messenger.Subscribe<DataSyncRunMessage>(HandleLastSyncUpdate);
        }

        /// <summary>
        /// Puts the localised label before the timestamp, which is formatted as two-digit day,
        /// abbreviated month name, four-digit year and 24-hour time.
        /// </summary>
        public string LastUpdatedCaption => $"{CT_Menu_LastUpdated} {LastUpdated:dd MMM yyyy HH:mm}";
        /// <summary>
        /// Falls back to an empty string when the localised text is null.
        /// </summary>
        public string UpdateMyAccountCaption => CT_Menu_UpdateAccount ?? "";

        /// <summary>
        /// Created in Prepare on every platform, but it is put into MenuItems only on Android.
        /// </summary>
        public MenuItemViewModel<UpdateAccountMenuStrategy> UpdateAccountStrategy {
            get; private set;
        }

        public override void Prepare()
        {
            base.Prepare();

            // Read once here, and later changes arrive through HandleLastSyncUpdate.
            LastUpdated = _appValues.CurrentUser.LastSync.GetDateTimeFromNumber();

            _menuItems.Add(new MenuItemViewModel<MyAccountMenuStrategy>(NavigationService) { Caption = CT_Menu_MyAccount });
            _menuItems.Add(new MenuItemViewModel<MyCycleMenuStrategy>(NavigationService) { Caption = CT_Menu_MyCycle });

            // On Android, three results screens are inserted between My cycle and My holder, and
            // other platforms skip them.
            if (App.DeviceType == DeviceEnum.Android)
            {
                _menuItems.Add(new MenuItemViewModel<TodayResultsMenuStrategy>(NavigationService) { Caption = CT_Menu_Today });
                _menuItems.Add(new MenuItemViewModel<CalendarResultsMenuStrategy>(NavigationService) { Caption = CT_Menu_Calendar });
                _menuItems.Add(new MenuItemViewModel<CompareResultsMenuStrategy>(NavigationService) { Caption = CT_Menu_Compare });
            }
            _menuItems.Add(new MenuItemViewModel<MyHolderMenuStrategy>(NavigationService) { Caption = CT_Menu_MyHolder });
            _menuItems.Add(new MenuItemViewModel<TestNotificationsMenuStrategy>(NavigationService) { Caption = CT_Menu_TestNotifications });
            // This item also replaces its default accessibility identifier with a fixed one.
            _menuItems.Add(new MenuItemViewModel<ContactHelplineMenuStrategy>(NavigationService) { 
                Caption = CT_Menu_ContactHelpline,
                AccessibilityIdentifierOverride = "Contact_Careline"
});
            _menuItems.Add(new MenuItemViewModel<InstructionsMenuStrategy>(NavigationService) { Caption = CT_Menu_Instructions });
            _menuItems.Add(new MenuItemViewModel<QandAMenuStrategy>(NavigationService) { Caption = CT_Menu_QandA });
            _menuItems.Add(new MenuItemViewModel<TermsMenuStrategy>(NavigationService) { Caption = CT_Menu_Terms });


            // Unlike the other items, this one is given the sync service, messenger and alert
            // service as well as navigation.
            UpdateAccountStrategy = new MenuItemViewModel<UpdateAccountMenuStrategy>(NavigationService, DataSyncService, _messenger, AlertService) { Caption = CT_Menu_UpdateAccount };
            if (App.DeviceType == DeviceEnum.Android)
            {
                _menuItems.Add(UpdateAccountStrategy);
            }

            // A single notification is raised after the whole list is built.
            RaisePropertyChanged(() => MenuItems);
        }

        public override void ViewAppearing()
        {
            // The background task is disabled before the selected date is reset and the base
            // appearing logic runs.
            _bluetoothConnectionManager.DisableBackgroundTask();
            App.SelectedDate = SystemDate.Today;
            base.ViewAppearing();
        }
    }
}
