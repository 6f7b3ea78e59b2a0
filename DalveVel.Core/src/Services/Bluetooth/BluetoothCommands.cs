/*
 * Command byte values for the module. ToString maps a value back to its constant name and returns
 * an empty string for any other byte.
 */
namespace DalveVel.Core.Services.Bluetooth
{
    public class BluetoothCommands
    {
        public const byte SetUserId = 0x11;
        /// <summary>
        /// Same value as ResponseCodes.Success; the predicates read it from byte 2.
        /// </summary>
        public const byte GetAfterNext = 0x01;
        public const byte ReportDeviceId = 0x22;
        public const byte ReportCurrentTime = 0x07;

        public static string ToString(byte value)
        {
            switch (value)
            {
                case SetUserId: return nameof(SetUserId);
                case GetAfterNext: return nameof(GetAfterNext);
                case ReportDeviceId: return nameof(ReportDeviceId);
                case ReportCurrentTime: return nameof(ReportCurrentTime);
                default: return string.Empty;

            }
        }
    }
}
