using System;
namespace DalveVel.Core.Models
{
    /// <summary>
    /// Bit flags, so values can be combined.
    /// </summary>
    [Flags]
    public enum BluetoothDeviceFlags
    {
        Book = 1,
        Stick = 2,
        Smiley = 4,
        Asterisk = 8,
        Circle = 16,
        Bluetooth = 32,
        Reserved = 64,
        UserSet = 128
    }
}
