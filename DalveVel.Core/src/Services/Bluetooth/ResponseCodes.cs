/*
 * Byte codes compared against module responses. Several share a value: 0x0B is
 * DatabaseTimestampError, DeviceReady and IndicationEnabledResponse; 0x06 is GeneralResponsePacket
 * and NoRecordsFound; 0x26 is PowerLevelNotSet and TransmitPower.
 */
namespace DalveVel.Core.Services.Bluetooth
{
    public struct ResponseCodes
    {
        public const byte GeneralResponsePacket = 0x06;

        //common message code
        public const byte Success = 0x01;
        public const byte NoRecordsFound = 0x06;
        public const byte WriteUserIdError = 0x0A;
        public const byte WriteUserIdSuccess = 0x12;
        public const byte DatabaseTimestampError = 0x0B;
        public const byte CommandNotRecognised = 0x0C;
        public const byte DeviceIdNotSet = 0x23;
        public const byte AdvertisingModeNotSet = 0x24;
        public const byte PowerLevelInvalid = 0x25;
        public const byte PowerLevelNotSet = 0x26;

        public const byte ReportCurrentTime = 0x07;
        public const byte DataPacket = 0x2A;
        public const byte DeviceReady = 0x0B;
        public const byte NewTestResult = 0x09;
        public const byte TransmitPower = 0x26;
        public const byte ReportDeviceId = 0x22;
        public const byte ForceDisconnect = 0x08;
        public const byte IndicationEnabledResponse = 0x0B;

        /// <summary>
        /// Names only seven values, and for a shared value the name listed here wins. So 0x0B
        /// always reads as IndicationEnabledResponse and 0x06 as GeneralResponsePacket, while codes
        /// such as 0x0A give an empty string.
        /// </summary>
        public static string ToString(byte value)
        {
            switch (value)
            {
                case GeneralResponsePacket: return nameof(GeneralResponsePacket);
                case Success: return nameof(Success);
                case WriteUserIdSuccess: return nameof(WriteUserIdSuccess);

                case ReportCurrentTime: return nameof(ReportCurrentTime);
                case ReportDeviceId: return nameof(ReportDeviceId);
                case ForceDisconnect: return nameof(ForceDisconnect);
                case IndicationEnabledResponse: return nameof(IndicationEnabledResponse);
                default: return string.Empty;
            }
        }
    }
}
