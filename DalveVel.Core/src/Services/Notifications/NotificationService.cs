/*
 * Schedules local reminders for test days, using the day records from the algorithm service and
 * the stored reminder settings. Register rebuilds them all: it cancels the ids saved in app
 * settings, gives each upcoming test day an id pair (odd for the day, the next even for the day
 * before) and saves the ids it scheduled. AddOrRemoveLocalNotifications, run on each
 * ShowNotificationMessages message, updates only the nearest test day with ids 1 and 2.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Database;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Notifications
{
    public class NotificationService : INotificationService
    {
        private readonly INotificationDataProvider _notificationProvider;
        private readonly IAlgoService _algortithmService;
        private readonly ILocalNotificationService _localNotifications;
        private readonly IPermissions _permissions;
        private readonly IAppValues _appValues;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Held in a field because MvvmCross messenger subscriptions only last while their token is
        /// referenced.
        /// </summary>
        private readonly MvxSubscriptionToken subscriptionToken;

        public NotificationService(
            INotificationDataProvider notificationDataProvider, 
            IAlgoService algorithmService,
            ILocalNotificationService localNotifications,
            IPermissions permissions,
            IAppValues appValues, 
            IMvxMessenger messenger)
        {
            _notificationProvider = notificationDataProvider;
            _algortithmService = algorithmService;
            _localNotifications = localNotifications;
            _permissions = permissions;
            _appValues = appValues;
            _messenger = messenger;
            subscriptionToken = _messenger.Subscribe<ShowNotificationMessages>(
                AddOrRemoveLocalNotifications);
        }

        /// <summary>
        /// Each get and set goes to the data provider; nothing is cached here.
        /// </summary>
        public TestReminderRecord NotificationRecord
        {
            get => _notificationProvider.GetNotificationDayRecord();
            set => _notificationProvider.InsertOrUpdateNotificationDayRecord(value);
        }

        /// <summary>
        /// Uses the first test day on or after today in GetDayRecords order and does nothing if
        /// there is none. Ids 1 and 2 are the pair Register gives that same first day, so this
        /// replaces or cancels it.
        /// </summary>
        public void AddOrRemoveLocalNotifications(ShowNotificationMessages msg)
        {
            var notifications = NotificationRecord;

            DayRecord day = _algortithmService.GetDayRecords()
                .FirstOrDefault(x => x.IsTestDay && x.Date >= SystemDate.Now.Date);

            if (day == null)
                return;

            DateTime date = day.Date;
            // E.g. a test day on the 10th with TestDayTime 08:30 gives a reminder on the 10th at
            // 08:30.
            DateTime day_time = date.Date + notifications.TestDayTime;
            if (notifications.TestDayActive)
            {
                _localNotifications.Show(CoreText.CT_TestNotifications_Day_Title, notifications.TestDayMessage, 1, day_time);
            }
            else if (!notifications.TestDayActive)
            {
                _localNotifications.Cancel(1);
            }

            day_time = date.Date + notifications.TestDayBeforeTime;
            if (notifications.TestDayBeforeActive)
            {
                _localNotifications.Show(CoreText.CT_TestNotifications_DayBefore_Title, notifications.TestDayBeforeMessage, 2, day_time.AddDays(-1)); // ID number corresponds to the DayBeforeTest notifications 1 id.
            }
            else if (!notifications.TestDayBeforeActive)
            {
                _localNotifications.Cancel(2); // ID number corresponds to the DayBeforeTest notifications 1 id.
            }
        }

        /// <summary>
        /// Uses index for the test day and index + 1 for the day before, appending each scheduled
        /// id to indexList. A reminder whose time has passed is neither shown nor cancelled. A null
        /// indexList is replaced by a local list, so the caller gets no ids back.
        /// </summary>
        public void AddTestDayNotification(DayRecord dayRecord, int index, List<int> indexList)
        {
            if (indexList == null)
                indexList = new List<int>();

            var notifications = NotificationRecord;
            _appValues.NotificationRecord = notifications;

            if (dayRecord == null)
                return;

            DateTime date = dayRecord.Date;
            DateTime day_time = date.Date + notifications.TestDayTime;

            if (notifications.TestDayActive && day_time > SystemDate.Now)
            {
                _localNotifications.Show(CoreText.CT_TestNotifications_Day_Title, notifications.TestDayMessage, index, day_time);
                indexList.Add(index);
            }
            else if (!notifications.TestDayActive)
            {
                _localNotifications.Cancel(index);
            }

            // E.g. a test day on the 10th with TestDayBeforeTime 20:00 gives a reminder on the 9th
            // at 20:00.
            day_time = date.Date.AddDays(-1) + notifications.TestDayBeforeTime;
            if (notifications.TestDayBeforeActive && day_time > SystemDate.Now)
            {
                
                // Set only when this test day's date equals its FirstDayOffTest date; other test
                // days get no day-before reminder.
                if (dayRecord.Date.Date == dayRecord.FirstDayOffTest.Date)
                {
                    _localNotifications.Show(CoreText.CT_TestNotifications_DayBefore_Title, notifications.TestDayBeforeMessage, index + 1, day_time); // ID number corresponds to the DayBeforeTest notifications 1 id.
                    indexList.Add(index + 1);
                }
            }
            else if (!notifications.TestDayBeforeActive)
            {
                _localNotifications.Cancel(index + 1); // ID number corresponds to the DayBeforeTest notifications 1 id.
            }
        }

        public Task<bool> GetPermissions()
        {
           return _permissions.NotificationPermission();
        }

        public Task<bool> GetCurrentAlertPermission()
        {
            return _permissions.GetCurrentAlertPermission();
        }

        /// <summary>
        /// Cancels each id saved by the last Register, then clears all notifications through the
        /// local service.
        /// </summary>
        public async Task CancelNotifications()
        {
            foreach (int id in _appValues.AppSettings.TestDayReminderIdentifiers)
            {
                _localNotifications.Cancel(id);
            }

            await _localNotifications.ClearAllNotifications();
        }

        /// <summary>
        /// A null record does nothing. Each test day from today on uses two ids whether or not it
        /// is scheduled: the first day 1 and 2, the second 3 and 4. Days already tested today are
        /// skipped but still advance the index.
        /// </summary>
        public async Task Register(TestReminderRecord record)
        {
            if (record != null)
            {
                await CancelNotifications();

                IEnumerable<DayRecord> days = _algortithmService.GetDayRecords()
                    .Where(x => x.IsTestDay && x.Date >= SystemDate.Now.Date); // Only display notifications for today and future
                // The query is deferred, so each later enumeration filters again and reads
                // SystemDate.Now again.
                _appValues.TestReminderDayRecords = days;

                int index = 1;
                List<int> indexList = new List<int>();
                foreach (var dayRecord in days)
                {
                    if (!HaveTestedToday(dayRecord))
                    {
                        AddTestDayNotification(dayRecord, index, indexList);
                    }
                    index += 2;
                }
                // Only ids actually scheduled are saved, and these are what CancelNotifications
                // cancels next time.
                _appValues.AppSettings.TestDayReminderIdentifiers = indexList.ToArray();

                // Save to disk because of the threaded nature of notifications
                _appValues.SaveChanges();
            }
        }

        /// <summary>
        /// True only for today's record with a Low, High or Peak result; no results or other values
        /// count as not tested.
        /// </summary>
        private static bool HaveTestedToday(DayRecord dr)
        {
            if (dr.RelativeToToday == RelativeToTodayEnum.On && dr.TestResults != null)
            {
                if (dr.TestResults.Any(t => t.Value == TestResultEnum.Low || t.Value == TestResultEnum.High || t.Value == TestResultEnum.Peak))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
