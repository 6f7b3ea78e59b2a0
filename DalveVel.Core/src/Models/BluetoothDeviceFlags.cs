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
        UserSet = 128,
        // The six icon positions of the identify screen, top left to bottom right, from the
        // highest icon bit down; the top two bits are masked when icons are matched.
        DeviceBook = Book,
        DeviceStick = Stick,
        HasPinBottom = Smiley,
        DeviceNameBottom = Asterisk,
        HasPinTop = Circle,
        DeviceNameTop = Bluetooth,
        NewBeat = Reserved,
        StealthMode = UserSet,
        TopLeftMask = DeviceNameTop,
        TopRightMask = HasPinTop,
        MiddleLeftMask = DeviceNameBottom,
        MiddleRightMask = HasPinBottom,
        BottomLeftMask = DeviceStick,
        BottomRightMask = DeviceBook
    }
}
