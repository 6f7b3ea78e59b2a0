/*
 * Predicates that classify response packets by their first bytes: byte 0 is the packet code, byte
 * 1 a status and byte 2 the command being answered. None checks the length, so a packet shorter
 * than the highest byte a predicate reads throws.
 */
using System;

namespace DalveVel.Core.Services.Bluetooth
{
    internal static class BlueToothResponseIndications
    {
        internal static readonly Predicate<byte[]> IndicationEnabledResponse = response => response[0] == ResponseCodes.IndicationEnabledResponse;

        /// <summary>
        /// Ignores byte 1, so it matches both success and error replies to SetUserId.
        /// </summary>
        internal static readonly Predicate<byte[]> SetUserId = response => response[0] == ResponseCodes.GeneralResponsePacket && response[2] == BluetoothCommands.SetUserId;

        internal static readonly Predicate<byte[]> GetDeviceIdResponseCode = response => response[0] == BluetoothCommands.ReportDeviceId && response[1] == ResponseCodes.Success;

        internal static readonly Predicate<byte[]> GetModuleTickResponseCode = response => response[0] == BluetoothCommands.ReportCurrentTime;

        internal static readonly Predicate<byte[]> ForceDisconnect = response => response[0] == ResponseCodes.ForceDisconnect;

        /// <summary>
        /// These three share bytes 0 and 2 and differ only in status byte 1, so at most one matches
        /// any packet.
        /// </summary>
        internal static readonly Predicate<byte[]> GetTestRecordNoData = response => response[0] == ResponseCodes.GeneralResponsePacket && response[1] == ResponseCodes.NoRecordsFound && response[2] == BluetoothCommands.GetAfterNext;

        internal static readonly Predicate<byte[]> GetTestRecordTimestampError = response => response[0] == ResponseCodes.GeneralResponsePacket && response[1] == ResponseCodes.DatabaseTimestampError && response[2] == BluetoothCommands.GetAfterNext;

        internal static readonly Predicate<byte[]> GetTestRecordOk = response => response[0] == ResponseCodes.GeneralResponsePacket && response[1] == ResponseCodes.Success && response[2] == BluetoothCommands.GetAfterNext;
    }
}
