/*
 * Holds app-wide values that callers share: the current user and device, environment, per-service
 * values, application and host values, prompt flags, settings, reminder data and pinned
 * certificates. Some members are write-only and others are read-only, so some values can only be
 * set and others only read through this contract.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Database.Models;
using System.Collections.Generic;
using UMS;

namespace DalveVel.Core.ServiceKit
{
    public interface IAppValues
    {
        UserRecord CurrentUser { get; set; }
        DeviceRecord CurrentDevice { get; }
        string DbKey { get; }
        IEnvironment Environment { get; set; }
        ServiceValues UserManagementService { get; set; }
        ServiceValues DataManagementService { get; }
        ServiceValues XamarinUpgradeService { get; }
        ApplicationValues Application { get; set; }
        HostValues Host { get; set; }
        Phone GetPhoneDetails();
        bool ShouldShowNeedHolderPrompt { get; set; }
        bool ShouldShowBluetoothPrompt { get; set; }
        AppSettingsData AppSettings { get; set; }
        /// <summary>
        /// Write-only: callers can assign day records here but cannot read them back through this
        /// interface.
        /// </summary>
        IEnumerable<DayRecord> TestReminderDayRecords { set; }
        /// <summary>
        /// Also write-only, like the day records above.
        /// </summary>
        TestReminderRecord NotificationRecord { set; }
        void SaveChanges();
        ApplicationValues LoadApplication();
        string AppName { get; }
        int TestDayLastRequest { get; set; }
        int FirstTestDayTomorrowLastRequest { get; set; }
        bool ShowRatingsPrompt { get; }
        /// <summary>
        /// The element type is written fully qualified.
        /// </summary>
        DalveVel.Core.PinnedCertificate[] PinnedCertificates { get; }
    }
}
