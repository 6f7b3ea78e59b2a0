/*
 * Simulates Bluetooth being off. Execute immediately publishes an Error / BluetoothNotReady status
 * message through the messenger and completes synchronously.
 */
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth.TestCases
{
    public class BluetoothOffTestCase : BaseTestCase
    {
        private readonly IMvxMessenger _messenger;

        public BluetoothOffTestCase(IMvxMessenger messenger)
        {
            _messenger = messenger;
            this.Status = BluetoothStatusEnum.Error;
            this.SubStatus = BluetoothSubStatusEnum.BluetoothNotReady;
            this.BluetoothIsOn = false;
        }

        public override Task Execute()
        {
            // The message carries the constructor's values, with this case as sender.
            _messenger.Publish(new BluetoothStatusMessage(this) { Status = Status, SubStatus = SubStatus });
            return Task.CompletedTask;
        }
    }
}
