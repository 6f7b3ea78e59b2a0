using System.Linq;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.Models;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // The app's database migration (DatabaseManager.CheckForUpdates, as ConnectAppStart calls it) on the encrypted
    // SQLite files of a fresh phone, set up by the Android app's own Setup, and again on the phone's next start.
    [Collection(nameof(Phone))]
    public class DatabaseMigrationTests
    {
        private static readonly string[] UserTables =
        {
            "DeviceRecord", "UserRecord", "TestReminderRecord", "TestRecord", "ServiceRecord", "PopupFlags",
            "NewCyclePreferences", "AttemptedConnections", "CycleSetupRecord", "CycleSegment", "SymptomRecord", "DayRecord"
        };

        [Fact]
        public void MigrationMakesEveryTableAndTheNextStartKeepsTheData()
        {
            var phone = Phone.Start("http://127.0.0.1:9/");
            var databases = Migrated();
            Assert.All(UserTables, table => Assert.NotEmpty(databases.UserDataConnection.GetTableInfo(table)));
            Assert.Equal("1.0", databases.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
            Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Insert(new UserRecord("dora@test.example", "Pass-1", "dora", 1234));
            databases.UserDataConnection.Close();
            databases.SystemDataConnection.Close();

            Phone.Start("http://127.0.0.1:9/", phone);
            var restarted = Migrated();
            Assert.Equal("dora", Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Get().Single().UserId);
            Assert.Equal("1.0", restarted.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
        }

        /// <summary>The app's start ran the migration; it reports a failed one with this dialog.</summary>
        private static IDatabaseManager Migrated()
        {
            Assert.Null(Phone.Dialog("Migration Failed"));
            return Mvx.IoCProvider.Resolve<IDatabaseManager>();
        }
    }
}
