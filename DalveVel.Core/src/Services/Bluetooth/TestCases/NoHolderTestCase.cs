/*
 * Simulates a failed search. Execute waits five seconds, then publishes a Connection /
 * NoDeviceFound status message while reporting Bluetooth as on.
 */
namespace DalveVel.Core.Services.Bluetooth.TestCases
{
    using DalveVel.Core.Messages;
    using DalveVel.Core.Models;
    using MvvmCross.Plugin.Messenger;
    using System.Threading.Tasks;
    
    public class NoHolderTestCase : BaseTestCase
    {
        private readonly IMvxMessenger _messenger;

        public NoHolderTestCase(IMvxMessenger messenger)
        {
            _messenger = messenger;
            this.Status = BluetoothStatusEnum.Connection;
            this.SubStatus = BluetoothSubStatusEnum.NoDeviceFound;
            this.BluetoothIsOn = true;
        }
        public override async Task Execute()
        {
            // As in the device-found case, ConfigureAwait(false) lets the publish after the delay
            // run off the caller's thread.
            await Task.Delay(5000).ConfigureAwait(false);
            _messenger.Publish(new BluetoothStatusMessage(this) { Status = Status, SubStatus = SubStatus });
        }
    }
}
