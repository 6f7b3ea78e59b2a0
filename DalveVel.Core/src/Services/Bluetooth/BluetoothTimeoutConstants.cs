/*
 * Scan timing values: a full scan timeout, a known-device scan timeout and a resume delay.
 */
namespace DalveVel.Core.Services.Bluetooth
{
    public class BluetoothTimeoutConstants
    {
        public const int ScanTimeout = 10000;
        public const int ScanKnownTimeout = 2000;
        public const int ScanResumeDelay = 2000;
    }
}
