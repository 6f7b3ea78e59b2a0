/*
 * One phone creates, activates and signs in to an account. It stores a test record and a symptom
 * record for the signed-in user and syncs them up. A second Phone.Start against the same servers
 * gives a phone with an empty database. After signing in and syncing, that phone must hold exactly
 * those two records, with their values and whole-day numbers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Servers;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // The cloud sync through the app's DataSyncService: what one phone stores comes down on another, fresh one.
    [Collection(nameof(Phone))]
    public class DataSyncTests
    {
        [Fact]
        public async Task RecordsStoredOnOnePhoneAreSyncedDownOnAnother()
        {
            var mail = new StringWriter();
            // The breach list is null here; await using stops the servers when the test ends.
            await using var servers = DalveVelServers.Start(0, null, mail);
            Phone.Start(servers.BaseUrl());
            var accounts = Mvx.IoCProvider.Resolve<IAccountService>();
            await accounts.CreateAccountAsync("cara@test.example", "Sync-pass-1");
            await Phone.OpenLink(mail, "cara@test.example");
            Assert.IsType<ApiStatusOk>(await accounts.LoginAsync("cara@test.example", "Sync-pass-1"));
            var userId = Mvx.IoCProvider.Resolve<IAppValues>().CurrentUser.UserId;
            // The day is three days back at 07:00. Day numbers drop the time of day, so the later
            // checks compare day numbers, not times.
            var day = DateTime.Today.AddDays(-3).AddHours(7);
            Mvx.IoCProvider.Resolve<IRepository<TestRecord>>().Insert(new TestRecord(day, "AQID", "holder-1", TestResultEnum.Peak, 0, userId, 4242));
            Mvx.IoCProvider.Resolve<IRepository<SymptomRecord>>().Insert(new SymptomRecord(day.ConvertDateToDayNumber(), SymptomRecordTypesEnum.Heavy, true, SymptomRecordPregnancyTypesEnum.None, userId));
            Assert.Equal(DataSyncResult.Ok, await Mvx.IoCProvider.Resolve<IDataSyncService>().SyncDataWithCloudAsync(false));

            Phone.Start(servers.BaseUrl());
            Assert.IsType<ApiStatusOk>(await Mvx.IoCProvider.Resolve<IAccountService>().LoginAsync("cara@test.example", "Sync-pass-1"));
            // Signing in alone brings no records down. Whatever the next sync stores must
            // therefore come from the cloud.
            Assert.Empty(Mvx.IoCProvider.Resolve<IRepository<TestRecord>>().Get());
            Assert.Equal(DataSyncResult.Ok, await Mvx.IoCProvider.Resolve<IDataSyncService>().SyncDataWithCloudAsync(false));

            var test = Mvx.IoCProvider.Resolve<IRepository<TestRecord>>().Get().Single();
            Assert.Equal((TestResultEnum.Peak, "AQID", day.ConvertDateToDayNumber()), (test.TestTypeId, test.DeviceData, test.DayNo));
            var symptom = Mvx.IoCProvider.Resolve<IRepository<SymptomRecord>>().Get().Single();
            // SymptomTypeId is stored as an int, so the enum is cast before comparing.
            Assert.Equal(((int)SymptomRecordTypesEnum.Heavy, day.ConvertDateToDayNumber()), (symptom.SymptomTypeId, symptom.DayNo));
        }
    }
}
