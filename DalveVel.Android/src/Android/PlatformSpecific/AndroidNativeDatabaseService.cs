/*
 * Supplies the shared native-database base class with the Android path, side-file extensions and
 * password of a native SQLite database. It also copies that database's reminder rows into the
 * app's own reminder repository. MigrateTestNotificationSettingsDirectly opens the file, reads
 * every TestReminderRecord row and drops rows flagged deleted. It passes each remaining row to
 * ProcessNativeReminder, which maps it to the app's model unless a record for the same lower-cased
 * user already exists.
 */
using System;
using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Database.Native_App;
using MvvmCross;
using SQLite.Net;
using SQLite.Net.Platform.SQLCipher.XamarinAndroid;

namespace DalveVel.Android.PlatformSpecific
{
    public class AndroidNativeDatabaseService : AbstractNativeDatabaseService
    {
        /// <summary>
        /// Resolves to a databases folder that sits beside the Personal folder (one level up), with
        /// the file name Connect.db.
        /// </summary>
        public override string MainNativeDatabasePath => System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "..", "databases", "Connect.db");

        public AndroidNativeDatabaseService(IFileService fileService) : base(fileService)
        {
        }

        /// <summary>
        /// Side files that SQLite can keep next to the main file, named by suffix.
        /// </summary>
        public override string[] NativeDatabaseAuxiliaryExtensions => new string[]
        {
            ".db-shm",
            ".db-wal",
            ".db-journal"
        };

        /// <summary>
        /// No password is supplied for this database.
        /// </summary>
        public override string NativeDatabasePassword => null;

        /// <summary>
        /// Property names match the column names of the TestReminderRecord table, so the query
        /// below maps rows by name.
        /// </summary>
        class NativeReminder
        {
            public string user_id { get; set; }
            public bool every_day_preference { get; set; }
            public int every_day_time { get; set; }
            public string every_day_message { get; set; }
            public bool single_reminder_preference { get; set; }
            public int single_reminder_time { get; set; }
            public string single_reminder_message { get; set; }
            public bool is_deleted { get; set; }
        }

        public override void MigrateTestNotificationSettingsDirectly()
        {
            var repo = Mvx.IoCProvider.Resolve<IRepository<DalveVel.Core.Models.TestReminderRecord>>();
            // Every row is loaded with ToList before the is_deleted filter runs in memory, and
            // each kept row is inserted one at a time.
            foreach (var nativeReminder in new CustomSQLiteConnection(new SQLitePlatformAndroid(""), MainNativeDatabasePath, true, null, null, null, null).
                    Query<NativeReminder>("select * from TestReminderRecord").ToList().Where(x => x.is_deleted == false))
            {
                var processed = ProcessNativeReminder(nativeReminder);
                if (processed != null)
                    repo.Insert(processed);
            }
        }

        DalveVel.Core.Models.TestReminderRecord ProcessNativeReminder(NativeReminder nativeReminder)
        {
            // User ids are lower-cased before both lookup and storage, so ids that differ only in
            // case count as one user.
            var userId = nativeReminder.user_id.ToLowerInvariant();
            var r = Mvx.IoCProvider.Resolve<IRepository<DalveVel.Core.Models.TestReminderRecord>>();
            //only add new records
            var existing = r.Get(x => x.UserId == userId);
            // Returning null makes the caller skip the insert, so a user who already has a record
            // keeps it unchanged.
            if (existing != null)
            {
                return null;
            }
            // Stored times are minute counts from midnight; for example 540 becomes a TimeSpan of
            // 09:00.
            return new DalveVel.Core.Models.TestReminderRecord()
            {
                UserId = userId,
                TestDayActive = nativeReminder.every_day_preference,
                TestDayTime = TimeSpan.FromMinutes(nativeReminder.every_day_time),
                TestDayMessage = nativeReminder.every_day_message,
                TestDayBeforeActive = nativeReminder.single_reminder_preference,
                TestDayBeforeTime = TimeSpan.FromMinutes(nativeReminder.single_reminder_time),
                TestDayBeforeMessage = nativeReminder.single_reminder_message
            };
        }
    }
}
