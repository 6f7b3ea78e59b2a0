/*
 * Backs the test reminder settings: one reminder on the test day and one the day before, each with
 * a switch, a time, a message and a time-picker toggle. Every edit writes into one
 * TestReminderRecord, which Prepare loads from the notification service, and the record is
 * assigned back to the service's NotificationRecord after each change. Prepare must run before any
 * bound property is read, because those properties dereference the record. Turning a reminder on
 * requests notification permission and switches both reminders off if it is refused.
 * ViewDisappearing registers the record only when permission is held.
 */
using System;
using System.Drawing;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.Styling;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Mvvm;

namespace DalveVel.Core.ViewModels.Settings.TestReminders
{
    public class TestRemindersViewModel : BaseViewModel
    {
        private readonly INotificationService _notificationService;

        private TestReminderRecord _notificationRecord;

        /// <summary>
        /// Holds the last result from either permission command. ViewAppearing and ViewDisappearing
        /// read it.
        /// </summary>
        private bool _notificationPermissionGranted;

        /// <summary>
        /// Say whether each time picker is open. Changing one also recolours that reminder's time
        /// label.
        /// </summary>
        private bool _dayShowTime;
        private bool _daybeforeShowTime;
        private Color _dayTimeColor = Colors.CBDarkBlue;
        private Color _dayBeforeTimeColor = Colors.CBDarkBlue;

        /// <summary>
        /// Default texts used whenever the record holds a null message.
        /// </summary>
        readonly string _dayMessage = CoreText.CT_TestNotifications_Day_Message_Label;
        readonly string _dayBeforeMessage = CoreText.CT_TestNotifications_DayBefore_Message_Label;

        /// <summary>
        /// Used only for the remaining-count labels. Nothing here shortens a message to this
        /// length.
        /// </summary>
        public int CharacerLimit { get; set; } = 160;

        public TestRemindersViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, INotificationService notificationService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _notificationService = notificationService;

        }

        /// <summary>
        /// Acts only on a real change, which stops the permission callback from looping: a refusal
        /// sets false once, and the next call finds nothing to change. Turning it off closes the
        /// time picker. Turning it on starts the permission request without awaiting it, so the
        /// getter already reports true while the request is pending.
        /// </summary>
        public bool DayIsOn
        {
            get => _notificationRecord.TestDayActive;
            set
            {
                if (_notificationRecord.TestDayActive != value)
                {
                    _notificationRecord.TestDayActive = value;

                    _notificationService.NotificationRecord = _notificationRecord;
                    if (!_notificationRecord.TestDayActive)
                    {
                        DayShowTime = false;
                    }
                    else
                    {
                        GetPermissionsCommand.ExecuteAsync(null);
                    }

                    // The value lives in the record rather than a backing field, so SetProperty
                    // cannot be used and the change is raised by hand.
                    RaisePropertyChanged(() => DayIsOn);
                }
            }
        }

        public bool DayShowTime
        {
            get => _dayShowTime;
            set
            {
                SetProperty(ref _dayShowTime, value);

                // An open picker gives warning magenta and a closed one dark blue. The colour is
                // reassigned even when SetProperty found no change.
                DayTimeColor = _dayShowTime ? Colors.CBWarningMagenta : Colors.CBDarkBlue;
            }
        }

        public bool DayBeforeShowTime
        {
            get => _daybeforeShowTime;
            set
            {
                SetProperty(ref _daybeforeShowTime, value);

                DayBeforeTimeColor = _daybeforeShowTime ? Colors.CBWarningMagenta : Colors.CBDarkBlue;
            }
        }

        /// <summary>
        /// Follows the same steps as DayIsOn, except that the change notification is raised even
        /// when the value did not change.
        /// </summary>
        public bool DayBeforeIsOn
        {
            get => _notificationRecord.TestDayBeforeActive;
            set
            {
                if (_notificationRecord.TestDayBeforeActive != value)
                {
                    _notificationRecord.TestDayBeforeActive = value;

                    _notificationService.NotificationRecord = _notificationRecord;

                    if (!_notificationRecord.TestDayBeforeActive)
                    {
                        DayBeforeShowTime = false;
                    }
                    else
                    {
                        GetPermissionsCommand.ExecuteAsync(null);
                    }
                }

                RaisePropertyChanged(() => DayBeforeIsOn);
            }
        }

        public Color DayTimeColor
        {
            get => _dayTimeColor;
            set => SetProperty(ref _dayTimeColor, value);
        }

        public Color DayBeforeTimeColor
        {
            get => _dayBeforeTimeColor;
            set => SetProperty(ref _dayBeforeTimeColor, value);
        }

        /// <summary>
        /// Reading trims the stored message and writes it back into the record, falling back to the
        /// default text when it is null. For example, "  Test now " becomes "Test now". The getter
        /// does not assign the record to the service.
        /// </summary>
        public string DayMessage
        {
            get
            {
                _notificationRecord.TestDayMessage = (_notificationRecord.TestDayMessage?.Trim() ?? _dayMessage);

                return _notificationRecord.TestDayMessage;
            }
            set
            {
                // The value is stored untrimmed and is trimmed on the next read. Only the
                // remaining-count label is notified.
                _notificationRecord.TestDayMessage = value;
                _notificationService.NotificationRecord = _notificationRecord;
                RaisePropertyChanged(() => DayRemainingCharacterCount);
            }
        }

        public string DayBeforeMessage
        {
            get
            {
                _notificationRecord.TestDayBeforeMessage = (_notificationRecord.TestDayBeforeMessage?.Trim() ?? _dayBeforeMessage);

                return _notificationRecord.TestDayBeforeMessage;
            }
            set
            {
                _notificationRecord.TestDayBeforeMessage = value;
                _notificationService.NotificationRecord = _notificationRecord;
                RaisePropertyChanged(() => DayBeforeRemainingCharacterCount);
            }
        }

        /// <summary>
        /// Reads DayMessage, so it also trims the message. A 40-character message with a limit of
        /// 160 shows "120 / 160", and a 170-character one shows "-10 / 160".
        /// </summary>
        public string DayRemainingCharacterCount
        {
            get => $"{CharacerLimit - DayMessage.Length} / {CharacerLimit}";
        }

        public string DayBeforeRemainingCharacterCount
        {
            get => $"{CharacerLimit - DayBeforeMessage.Length} / {CharacerLimit}";
        }

        /// <summary>
        /// Both reminder times are written to the record and pushed to the service on every set,
        /// whether or not the value changed.
        /// </summary>
        public TimeSpan DayTimePicker
        {
            get => _notificationRecord.TestDayTime;
            set
            {
                _notificationRecord.TestDayTime = value;
                _notificationService.NotificationRecord = _notificationRecord;

                RaisePropertyChanged(() => DayTimePicker);
            }
        }

        public TimeSpan DayBeforeTimePicker
        {
            get => _notificationRecord.TestDayBeforeTime;
            set
            {
                _notificationRecord.TestDayBeforeTime = value;
                _notificationService.NotificationRecord = _notificationRecord;

                RaisePropertyChanged(() => DayBeforeTimePicker);
            }
        }

        /// <summary>
        /// Built anew on each read. A refusal sets both switches false, and their setters then
        /// close the pickers and save the record.
        /// </summary>
        IMvxAsyncCommand GetPermissionsCommand => new MvxAsyncCommand(async () =>
        {
            _notificationPermissionGranted = await _notificationService.GetPermissions();
            if (!_notificationPermissionGranted)
            {
                DayIsOn = false;
                DayBeforeIsOn = false;
            }
        });

        /// <summary>
        /// Only reads the current permission without requesting it, so no prompt is shown.
        /// </summary>
        IMvxAsyncCommand GetCurrentAlertPermissionsCommand => new MvxAsyncCommand(async () =>
        {
            _notificationPermissionGranted = await _notificationService.GetCurrentAlertPermission();
        });

        public IMvxCommand DayTimeClickCommand => new MvxCommand(() =>
        {
            DayShowTime = !DayShowTime;
        });

        public IMvxCommand DayBeforeTimeClickCommand => new MvxCommand(() =>
        {
            DayBeforeShowTime = !DayBeforeShowTime;
        });

        public string DayTitle
        {
            get => CoreText.CT_TestNotifications_Day_Title;
        }

        public string DayTime
        {
            get => CoreText.CT_TestNotifications_Day_Time;
        }

        public string DayMessageTitle
        {
            get => CoreText.CT_TestNotifications_Day_Message_Title;
        }

        public string DayReminderTitle
        {
            get => CoreText.CT_TestNotifications_Day_Label;
        }

        public string DayBeforeTitle
        {
            get => CoreText.CT_TestNotifications_DayBefore_Title;
        }

        public string DayBeforeTime
        {
            get => CoreText.CT_TestNotifications_DayBefore_Time;
        }

        public string DayBeforeMessageTitle
        {
            get => CoreText.CT_TestNotifications_DayBefore_Message_Title;
        }

        public string DayBeforeReminderTitle
        {
            get => CoreText.CT_TestNotifications_DayBefore_Label;
        }

        /// <summary>
        /// When the service has no record, a new one starts with both reminder times at 7:00. The
        /// record is then assigned back so that the service holds the instance this view model
        /// edits.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            Title = "Test notifications";

            _notificationRecord = _notificationService.NotificationRecord;

            if (_notificationRecord == null)
            {
                _notificationRecord = new TestReminderRecord
                {
                    TestDayTime = new TimeSpan(7, 0, 0),
                    TestDayBeforeTime = new TimeSpan(7, 0, 0)
                };
            }
            _notificationService.NotificationRecord = _notificationRecord;
        }

        /// <summary>
        /// Declared async void, so nothing awaits it, and bindings may read values before the
        /// permission check finishes.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppeared();

            // The current permission is read before the check below uses it.
            await GetCurrentAlertPermissionsCommand.ExecuteAsync(null);

            // Without permission, both reminders are forced off whatever the stored record says,
            // and the record is saved that way.
            if (!_notificationPermissionGranted)
            {
                DayIsOn = false;
                DayBeforeIsOn = false;
            }
        }

        /// <summary>
        /// Register is called only if the last known permission was granted. Otherwise the edited
        /// record stays with the service but is not registered.
        /// </summary>
        public override void ViewDisappearing()
        {
            if (_notificationPermissionGranted)
            {
                _notificationService.Register(_notificationRecord);
            }

            base.ViewDisappearing();
        }

    }
}
