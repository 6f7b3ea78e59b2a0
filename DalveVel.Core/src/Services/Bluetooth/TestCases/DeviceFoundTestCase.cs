/*
 * Simulates a successful discovery. After a six-second delay, Execute publishes a Device /
 * DiscoveryComplete status message, with Bluetooth reported as on.
 */
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth.TestCases
{
    public class DeviceFoundTestCase : BaseTestCase
    {
        private readonly IMvxMessenger _messenger;

        public DeviceFoundTestCase(IMvxMessenger messenger)
        {
            _messenger = messenger;
            this.Status = BluetoothStatusEnum.Device;
            this.SubStatus = BluetoothSubStatusEnum.DiscoveryComplete;
            this.BluetoothIsOn = true;
        }
        public override async Task Execute()
        {
            // With ConfigureAwait(false) the publish can run on a thread-pool thread, not the
            // caller's context.
            await Task.Delay(6000).ConfigureAwait(false);
            _messenger.Publish(new BluetoothStatusMessage(this) { Status = Status, SubStatus = SubStatus });
        }
    }
}
