/*
 * Pairs a simulated holder through IdentifyHolderViewModel and then follows the download passes.
 * Each pass publishes TestRecordsCompleteMessage, and each message releases the semaphore once. A
 * wrong icon choice is refused, through an alert, and stores no device. The right choice stores
 * one active device and runs a first pass. Two tests taken on the holder then come down as three
 * records in one background pass. The next pass adds nothing. After a power cycle, the app raises
 * the holder-issue alert, and the new test is never stored.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE;
using Xunit;

namespace DalveVel.Tests
{
    // Setting up the holder and downloading its tests through BluetoothConnectionManager, BlueToothDataProcessor
    // and TestRecordDecoder as Setup registers them, over the Plugin.BLE stand-in and its simulated holder; the
    // app's alerts show as dialogs on the phone, answered as the user would.
    [Collection(nameof(Phone))]
    public class HolderTests
    {
        [Fact]
        public async Task HolderPairsThenEachPassDownloadsOnlyNewTestsUntilItsPowerUpCountChanges()
        {
            Phone.Start("http://127.0.0.1:9/");
            var ioc = Mvx.IoCProvider;
            var userId = Guid.NewGuid().ToString();
            ioc.Resolve<IAppValues>().CurrentUser = new UserRecord("holder@test.example", "Pass-word-1", userId, 0);
            var holder = SimulatedHolder.Current = new SimulatedHolder("DV0B0077", 0x05, new byte[] { 0x00, 0x80, 0x25, 0x0B, 0x00, 0x77 });
            var completed = new SemaphoreSlim(0);
            // The subscription token is dropped, so a strong reference is needed to keep the
            // handler subscribed.
            ioc.Resolve<IMvxMessenger>().Subscribe<TestRecordsCompleteMessage>(_ => completed.Release(), MvxReference.Strong);
            var manager = (BluetoothConnectionManager)ioc.Resolve<IBluetoothConnectionManager>();
            manager.InitialConnectionTimeOut = 1;
            manager.BackgroundDelayTimeOut = 1;

            var found = await manager.SearchForAllDevicesAsync();
            Assert.Equal(holder.Name, Assert.Single(found).Name);

            // The holder shows Book and Smiley (bottom right, middle right); Book alone is the wrong holder.
            var identify = ioc.IoCConstruct<IdentifyHolderViewModel>();
            identify.Prepare(new HolderNavigationParameters { DiscoveredDevices = found });
            identify.SelectIconCommand.Execute((int)BluetoothDeviceFlags.BottomRightMask);
            // The command is started but not awaited, because it finishes only after the
            // wrong-holder alert is answered with Try again.
            var refused = identify.ConnectHolderCommand.ExecuteAsync();
            await Phone.Tap(CoreText.CT_Alert_WrongHolder_Title, CoreText.CT_Alert_Common_TryAgain_Button);
            await refused;
            var data = ioc.Resolve<IAlgorithmDataProvider>();
            Assert.Empty(data.GetDeviceList());

            identify.SelectIconCommand.Execute((int)BluetoothDeviceFlags.BottomRightMask);
            identify.SelectIconCommand.Execute((int)BluetoothDeviceFlags.MiddleRightMask);
            await identify.ConnectHolderCommand.ExecuteAsync();
            // Exactly one active device must exist, owned by the user set as CurrentUser above.
            var paired = Assert.Single(data.GetDeviceList(), d => d.IsActive);
            Assert.Equal(("0080250b0077", holder.Name, userId), (paired.DeviceId, paired.DeviceName, paired.UserId));
            // Each WaitAsync uses up one release. It returns false if no pass completes within ten
            // seconds.
            Assert.True(await completed.WaitAsync(TimeSpan.FromSeconds(10)));

            holder.TakeTest(SimulatedHolder.Low);
            holder.TakeTest(SimulatedHolder.Peak);
            manager.EnableBackgroundTask();
            Assert.True(await completed.WaitAsync(TimeSpan.FromSeconds(10)));
            var tests = data.GetAllTestRecordsForUser(userId).OrderBy(t => t.DateTime).ThenBy(t => t.TestTypeId).ToList();
            // Sorted by time, then by type, the two tests give Low, Peak, Peak. The second Peak is
            // dated exactly one day after the first.
            Assert.Equal(new[] { TestResultEnum.Low, TestResultEnum.Peak, TestResultEnum.Peak }, tests.Select(t => t.TestTypeId));
            Assert.InRange(tests[0].DateTime.DateTime, DateTime.Now.AddSeconds(-5), DateTime.Now);
            Assert.Equal(tests[1].DateTime.AddDays(1), tests[2].DateTime);

            // The following background pass finds no new tests, so the count stays at 3.
            Assert.True(await completed.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(3, data.GetAllTestRecordsForUser(userId).Count);

            // After the power cycle, the new High test is not downloaded. Instead the app shows
            // the holder-issue alert, which is answered with OK.
            holder.PowerCycle();
            holder.TakeTest(SimulatedHolder.High);
            await Phone.Tap(CoreText.CT_Alert_HolderIssue_Caption, CoreText.CT_Alert_Common_Ok_Button);
            manager.DisableBackgroundTask();
            Assert.Equal(3, data.GetAllTestRecordsForUser(userId).Count);
        }
    }
}
