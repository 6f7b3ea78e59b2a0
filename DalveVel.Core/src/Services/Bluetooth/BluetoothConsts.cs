/*
 * Packet offsets; the tick and power-up parsers start reading at ModuleTime.
 */
namespace DalveVel.Core.Services.Bluetooth
{
    public class BluetoothConsts
    {
        public static int TimestampLSB = 24;
        public static int ModuleTime = 2;
        public static int TickLength = 8;
    }
}
