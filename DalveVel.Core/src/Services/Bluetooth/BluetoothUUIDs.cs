/*
 * GUIDs of the module's service and of its command, response and data characteristics, parsed in
 * the hyphenated "d" format; they differ only in the first group.
 */
using System;

namespace DalveVel.Core.Services.Bluetooth
{
    public struct BluetoothUUIDs
    {
        public static Guid STU = Guid.ParseExact("9ee70010-4fd0-11e4-9030-0002a5d5c51b", "d"); // STU = Service to use     
        public static Guid COMMAND = Guid.ParseExact("9ee72007-4fd0-11e4-9030-0002a5d5c51b", "d"); // Command
        public static Guid RESPONSE = Guid.ParseExact("9ee72008-4fd0-11e4-9030-0002a5d5c51b", "d"); // Acknowledge
        public static Guid DATA = Guid.ParseExact("9ee72009-4fd0-11e4-9030-0002a5d5c51b", "d"); // Send Data
    }
}
