/*
 * Shows data for a fixed date range passed in when the screen is opened. Prepare stores the
 * parameter's start and end dates, and the two refresh overrides give those same dates back to the
 * base class, so the range stays the one from navigation.
 */
using System;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Messages;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Helpers;
using Plugin.Connectivity;
using DalveVel.Core.Services.Bluetooth;
using System.Diagnostics.CodeAnalysis;

namespace DalveVel.Core.ViewModels.Home
{
    public class CalendarWeekRecyclerViewModel : AddDataViewModel, IMvxViewModel<CalendarWeekRecyclerParameter>
    {
        public CalendarWeekRecyclerViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IAlgoService algorithmService,
            IAppValues appValues,
            IMvxMessenger messenger,
            ICalendarHandler calendarHandler,
            Services.Notifications.INotificationService notificationService,
            Services.API.IDataSyncService dataSyncService,
            IBluetoothConnectionManager bluetoothConnectionManager) : base(navigationService, alertService, analyticsService, algorithmService, appValues, messenger, calendarHandler, notificationService, dataSyncService, bluetoothConnectionManager)
        {

        }


        /// <summary>
        /// MvvmCross passes the navigation parameter here before the view model is initialised, so
        /// FromDate and ToDate are set before any refresh uses them.
        /// </summary>
        public void Prepare(CalendarWeekRecyclerParameter parameter)
        {
            FromDate = parameter.StartDate;
            ToDate = parameter.EndDate;
        }

        /// <summary>
        /// Gives back the stored start instead of working out a new one, so every refresh covers
        /// the same range.
        /// </summary>
        protected override DateTime RefreshFromDate()
        {
            return FromDate;
        }

        protected override DateTime RefreshToDate()
        {
            return ToDate;
        }

        /// <summary>
        /// Overridden with an empty body, so appearing and disappearing run no extra work in this
        /// class.
        /// </summary>
        public override void AddDataViewAppearing()
        {
        }

        public override void AddDataViewDisappearing()
        {
        }
    }
}
