/*
 * Reschedules reminder notifications after the device boots or quick-boots. OnReceive loads a JSON
 * list of day records and one JSON notification record from the key chain service. It stores the
 * notification record in NotificationRecord, which AddTestDayNotification reads, so the record
 * must be loaded before the loop runs. Each day record gets a pair of notification ids: one for
 * the day itself and the next one up for the day-before reminder.
 */
using Android.App;
using Android.Content;
using DalveVel.Android.Platform_Specific;
using System;
using DalveVel.Core.ServiceKit;
using System.Collections.Generic;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Models;
using DalveVel.Core.Localisation;
using Newtonsoft.Json;
using DalveVel.Android.PlatformSpecific;

namespace DalveVel.Android.BroadcastReceivers
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted , "android.intent.action.QUICKBOOT_POWERON" })]
    public class OnBootCompleted : BroadcastReceiver
    {
        // Both services are created fresh for each receiver instance and shared by the methods
        // below.
        AndroidLocalNotificationService LocalNotificationService = new AndroidLocalNotificationService();
        AndroidKeyChainService KeyChainService = new AndroidKeyChainService();
        TestReminderRecord NotificationRecord { get; set; }
        public override void OnReceive(Context context, Intent intent)
        {
            var TList = GetDayRecords();
            NotificationRecord = GetNotificationRecord();
            // Ids start at 1 and step by 2, so the first record uses ids 1 and 2, the second 3 and
            // 4, and so on.
            var index = 1; 
            var IndexList = new List<int>();

            // GetDayRecords returns null when nothing is stored under the key, and then nothing is
            // scheduled or cancelled.
            if (TList != null)
            {
                foreach (var item in TList)
                {
                    AddTestDayNotification(item, index, IndexList);
                    index = index + 2;
                }
            }
        }

        TestReminderRecord GetNotificationRecord()
        {
            // A missing entry gives null, which makes AddTestDayNotification return early for
            // every day record.
            var record = KeyChainService.Get(Constants.NotificationRecordKey);
            if (record != null)
            {
                return JsonConvert.DeserializeObject<TestReminderRecord>(record);
            }
            return null;
        }

        IEnumerable<DayRecord> GetDayRecords()
        {
            var record = KeyChainService.Get(Constants.TestReminderKey);

            if (record != null)
            {
                return JsonConvert.DeserializeObject<List<DayRecord>>(record);
            }
            return null;
        }

        // Does nothing for a day record when no NotificationRecord is stored.
        void AddTestDayNotification(DayRecord dayRecord, int index, List<int> indexList)
        {
            // A replacement list is local to this call, so ids added to it are not seen by the
            // caller.
            if (indexList == null)
            {
                indexList = new List<int>();
            }

            var notificationData = NotificationRecord;
            if (dayRecord == null || notificationData == null)
            {
                return;
            }

            var date = dayRecord.Date;

            // The stored time of day is added to the record's date with its time part removed,
            // e.g. the 10th at 15:00 plus 08:30 gives the 10th at 08:30.
            var datetime = date.Date + notificationData.TestDayTime;
            // An active reminder whose time has already passed is neither shown nor cancelled;
            // only an inactive setting cancels the pending notification with this id.
            if (notificationData.TestDayActive && datetime > DateTime.Now)
            {
                LocalNotificationService.Show(CoreText.CT_TestNotifications_Day_Title, notificationData.TestDayMessage, index, datetime);
                indexList.Add(index);
            }
            else if (!notificationData.TestDayActive)
            {
                LocalNotificationService.Cancel(index);
            }
            datetime = date.Date + notificationData.TestDayBeforeTime;
            if (notificationData.TestDayBeforeActive && datetime > DateTime.Now)
            {
                // The day-before reminder is only for the record whose date equals its
                // FirstDayOffTest date, and it is scheduled one day before the computed time.
                if (dayRecord.Date.Date == dayRecord.FirstDayOffTest.Date)
                {
                    LocalNotificationService.Show(CoreText.CT_TestNotifications_DayBefore_Title, notificationData.TestDayBeforeMessage, index + 1, datetime.AddDays(-1));
                    indexList.Add(index + 1);
                }
            }
            else if (!notificationData.TestDayBeforeActive)
            {
                LocalNotificationService.Cancel(index + 1);
            }
        }
    }
}
