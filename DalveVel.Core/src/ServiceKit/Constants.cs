namespace DalveVel.Core.ServiceKit
{
    /// <summary>
    /// Secure-storage keys of the values IAppValues keeps; the boot receiver reads the reminder
    /// keys to schedule the reminders again.
    /// </summary>
    public static class Constants
    {
        public const string DbPasswordKey = "dbpassword";
        public const string AppSettingsKey = "appsettings";
        public const string TestReminderKey = "testreminders";
        public const string NotificationRecordKey = "notificationrecord";
    }
}
