/*
 * Edits two test reminders, one for the day and one for the day before, each with a switch, a
 * message and a time of day. Every setter writes its new value, together with the current values
 * of its two sibling fields, into the TestReminderRecord and assigns that record to the
 * notification service's NotificationRecord, so any single change saves that whole reminder.
 * Prepare loads the service's record if there is one and fills the backing fields directly,
 * bypassing the setters, so loading saves nothing back.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Notifications;

namespace DalveVel.Core.ViewModels.Menu
{
    public class TestNotificationsViewModel : BaseViewModel
    {
        private readonly INotificationService _notificationService;
        private bool _daySwitch;
        private bool _dayBeforeSwitch;

        /// <summary>
        /// Writes the three day fields and then assigns the whole record back to the service, which
        /// is where the change is saved.
        /// </summary>
        private void SetNotificationDayRecord(bool active, string message, TimeSpan time)
        {
            notificationRecord.TestDayActive = active;
            notificationRecord.TestDayMessage = message;
            notificationRecord.TestDayTime = time;
            _notificationService.NotificationRecord = notificationRecord;
        }

        private void SetNotificationDayBeforeRecord(bool active, string message, TimeSpan time)
        {
            notificationRecord.TestDayBeforeActive = active;
            notificationRecord.TestDayBeforeMessage = message;
            notificationRecord.TestDayBeforeTime = time;
            _notificationService.NotificationRecord = notificationRecord;
        }

        /// <summary>
        /// The default record, used when the service has none; Prepare replaces it with the record
        /// the service returns.
        /// </summary>
        private TestReminderRecord notificationRecord = new TestReminderRecord();
        /// <summary>
        /// Defaults to 07:00 today. Only the time of day is saved, and the date part is just a
        /// carrier for it.
        /// </summary>
        private DateTime _dayTimePicker = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 7, 0, 0);
        private DateTime _dayBeforeTimePicker = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 7, 0, 0);
        /// <summary>
        /// Default message text, kept whenever the loaded record has a null message.
        /// </summary>
        private string _dayMessage = CoreText.CT_TestNotifications_Day_Message_Label;
        private string _dayBeforeMessage = CoreText.CT_TestNotifications_DayBefore_Message_Label;

        public TestNotificationsViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, INotificationService notificationService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _notificationService = notificationService;
        }

        public DateTime DayTimePicker
        {
            get { return _dayTimePicker; }
            // Changing the time saves the reminder with the active state that DaySwitch shows.
            // The switch field itself is not changed.
            set { SetProperty(ref _dayTimePicker, value); SetNotificationDayRecord(_daySwitch, _dayMessage, value.TimeOfDay); }
        }

        /// <summary>
        /// Same rule as DayTimePicker: the day-before switch and message keep their current values
        /// and are saved again alongside the new time.
        /// </summary>
        public DateTime DayBeforeTimePicker
        {
            get { return _dayBeforeTimePicker; }
            set { SetProperty(ref _dayBeforeTimePicker, value); SetNotificationDayBeforeRecord(_dayBeforeSwitch, _dayBeforeMessage, value.TimeOfDay); }
        }
        public string DayMessage
        {
            // Returns the text trimmed, while the field and the saved record keep it as entered,
            // including any surrounding spaces.
            get => _dayMessage?.Trim();
            set
            {
                SetProperty(ref _dayMessage, value);
                SetNotificationDayRecord(_daySwitch, value, _dayTimePicker.TimeOfDay);
            }
        }
        public string DayBeforeMessage
        {
            get => _dayBeforeMessage?.Trim();
            set
            {
                SetProperty(ref _dayBeforeMessage, value);
                SetNotificationDayBeforeRecord(_dayBeforeSwitch, value, _dayBeforeTimePicker.TimeOfDay);
            }
        }
        /// <summary>
        /// Turning the switch on or off saves the current message and time together with it.
        /// </summary>
        public bool DaySwitch
        {
            get { return _daySwitch; }
            set
            {
                SetProperty(ref _daySwitch, value);
                SetNotificationDayRecord(value, _dayMessage, _dayTimePicker.TimeOfDay);
            }
        }
        public bool DayBeforeSwitch
        {
            get { return _dayBeforeSwitch; }
            set
            {
                SetProperty(ref _dayBeforeSwitch, value);
                SetNotificationDayBeforeRecord(value, _dayBeforeMessage, _dayBeforeTimePicker.TimeOfDay);
            }
        }

        public string TestDayTitle => CoreText.CT_TestNotifications_Day_Title;

        /// <summary>
        /// Uses the same CoreText entry that seeds the default day message.
        /// </summary>
        public string TestDayLabel => CoreText.CT_TestNotifications_Day_Message_Label;

        public string DayBeforeTitle => CoreText.CT_TestNotifications_DayBefore_Title;

        public string DayBeforeLabel => CoreText.CT_TestNotifications_DayBefore_Label;

        public string DayReminderMessageTitle => CoreText.CT_TestNotifications_Day_Label;

        public string DayTime => CoreText.CT_TestNotifications_Day_Time;

        public string DayMessageTitle => CoreText.CT_TestNotifications_Day_Message_Title;

        public string DayBeforeTime => CoreText.CT_TestNotifications_DayBefore_Time;

        public string DayBeforeMessageTitle => CoreText.CT_TestNotifications_DayBefore_Message_Title;

        /// <summary>
        /// Must run before the view binds: the fields set here raise no change notices.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_TestNotifications_Title;
            var noteRec = _notificationService.NotificationRecord;
            if (noteRec != null)
            {
                notificationRecord = noteRec;
                // The saved time of day is added to today's date, so a saved 08:30 shows as today
                // at 08:30.
                _dayTimePicker = _dayTimePicker.Date + notificationRecord.TestDayTime;
                _dayBeforeTimePicker = _dayBeforeTimePicker.Date + notificationRecord.TestDayBeforeTime;
            }

            // Reads from whichever record is current, the loaded one or the default instance.
            _daySwitch = notificationRecord.TestDayActive;
            _dayMessage = notificationRecord.TestDayMessage ?? _dayMessage;
            _dayBeforeSwitch = notificationRecord.TestDayBeforeActive;
            _dayBeforeMessage = notificationRecord.TestDayBeforeMessage ?? _dayBeforeMessage;
        }
    }
}
