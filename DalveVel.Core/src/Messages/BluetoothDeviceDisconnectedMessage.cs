/*
 * Bluetooth status message for a lost device connection, carrying the device's name and Guid and
 * the Plugin.BLE device object as independently settable properties.
 */
using System;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class BluetoothDeviceDisconnectedMessage : BluetoothStatusMessage
    {
        public BluetoothDeviceDisconnectedMessage(object sender) : base(sender)
        {
        }

        public string DeviceName { get; set; }

        public Guid DeviceGuid { get; set; }

        public IDevice Device { get; set; }
    }
}
