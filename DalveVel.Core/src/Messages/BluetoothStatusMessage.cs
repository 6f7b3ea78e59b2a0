/*
 * Intermediate Bluetooth message that adds a status and sub-status pair; the device-related
 * Bluetooth messages derive from it and inherit both fields.
 */
using DalveVel.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class BluetoothStatusMessage : BluetoothMessage
    {
        public BluetoothStatusMessage(object sender) : base(sender)
        {
        }

        public BluetoothStatusEnum Status { get; set; }

        public BluetoothSubStatusEnum SubStatus { get; set; }
    }
}
