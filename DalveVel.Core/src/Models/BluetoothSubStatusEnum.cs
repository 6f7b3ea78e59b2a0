/*
 * Detailed Bluetooth status. Values run from 0 in declaration order, from Discovery = 0 through
 * DeviceError = 20, so inserting a member in the middle renumbers every member after it.
 */
using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    public enum BluetoothSubStatusEnum
    {
        Discovery = 0,
        DiscoveryComplete,
        IdentifiedDevice,
        ConnectedToDevice,
        Disconnected,
        NoDeviceFound,
        DisconnectedOutOfRange,
        DisconnectedByDevice,
        DisconnectedUnknown,
        DataFound,
        NoDataFound,
        SetUserIdOK,
        SetUserIdFAIL,
        GetDeviceID,
        GetModuleTickOK,
        BluetoothOn,
        BluetoothOff,
        BluetoothNotReady,
        BluetoothUnknown,
        BluetoothNotSupported,
        DeviceError
    }
}
