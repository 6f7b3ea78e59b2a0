using System;
using System.IO;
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
            var previous = System.Environment.GetEnvironmentVariable("DALVEVEL_DEVICE_DIR");
            System.Environment.SetEnvironmentVariable("DALVEVEL_DEVICE_DIR", Directory.CreateTempSubdirectory("dalvevel-db").FullName);
            try
            {
                var databases = StartApp();
                Assert.All(UserTables, table => Assert.NotEmpty(databases.UserDataConnection.GetTableInfo(table)));
                Assert.Equal("1.0", databases.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
                Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Insert(new UserRecord("dora@test.example", "Pass-1", "dora", 1234));
                databases.UserDataConnection.Close();
                databases.SystemDataConnection.Close();

                var restarted = StartApp();
                Assert.Equal("dora", Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Get().Single().UserId);
                Assert.Equal("1.0", restarted.SystemDataConnection.Table<VersionManager>().Single().DatabaseVersion);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("DALVEVEL_DEVICE_DIR", previous);
            }
        }

        /// <summary>The app's setup, then the migration as ConnectAppStart runs it.</summary>
        private static IDatabaseManager StartApp()
        {
            new DalveVel.Android.Setup().Initialize();
            var databases = Mvx.IoCProvider.Resolve<IDatabaseManager>();
            Assert.True(databases.CheckForUpdates(App.CurrentEnvironment.DatabaseVersion));
            return databases;
        }
    }
}
