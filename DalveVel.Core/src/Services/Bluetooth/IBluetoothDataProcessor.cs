/*
 * Handles raw byte responses from a BLE device. Each step of the exchange takes the response bytes
 * and the device. Test data is decoded into a DeviceRecord paired with a flag, and a final call
 * synchronises and publishes.
 */
using DalveVel.Core.Models;
using Plugin.BLE.Abstractions.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth
{
  public interface IBluetoothDataProcessor
  {
    KeyValuePair<DeviceRecord, bool> ProcessTestData(byte[] data);

    Task<bool> ProcessGetTestRecordNoDataAsync(byte[] response, IDevice device);
    /// <summary>
    /// Also takes a dictionary of device responses keyed by string, and returns bytes.
    /// </summary>
    Task<byte[]> ProcessGetModuleTickResponseAsync(byte[] response, IDevice device, Dictionary<string, byte[]> deviceResponses);
    Task<bool> ProcessIndicationEnabledResponseAsync(byte[] response, IDevice device);

    Task<bool> ProcessSetUserIdResponseAsync(byte[] response, IDevice device);

    Task<string> ProcessGetDeviceIdResponseAsync(byte[] isAny, IDevice device);

    Task<bool> ProcessDatabaseTimestampErrorAsync(byte[] response, IDevice device);

    Task<bool> SynchroniseAndPublish();

  }
}
