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
    // SQLite files of a fresh phone, and again on the next start.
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
            Phone.Start(null);
            var databases = Mvx.IoCProvider.Resolve<IDatabaseManager>();
            Assert.All(UserTables, table => Assert.NotEmpty(databases.UserDataConnection.GetTableInfo(table)));
            Assert.Equal("1.0", databases.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
            Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Insert(new UserRecord("dora@test.example", "Pass-1", "dora", 1234));

            // The next start: the files are closed, a new manager opens them with the same key and migrates again.
            databases.UserDataConnection.Close();
            databases.SystemDataConnection.Close();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDatabaseManager, DatabaseManager>();
            var restarted = Mvx.IoCProvider.Resolve<IDatabaseManager>();
            Assert.True(restarted.CheckForUpdates(App.CurrentEnvironment.DatabaseVersion));

            Assert.Equal("dora", Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Get().Single().UserId);
            Assert.Equal("1.0", restarted.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
            Assert.All(UserTables, table => Assert.NotEmpty(restarted.UserDataConnection.GetTableInfo(table)));
        }
    }
}
