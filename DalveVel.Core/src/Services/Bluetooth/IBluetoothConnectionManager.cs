/*
 * Defines connection states and a manager that controls a background Bluetooth task, searches for
 * BLE devices and connects to one by name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth
{
	public enum ConnectionManagerState
	{
		Available,
		Searching,
		Connecting,
		Connected,
		Disconnecting,
		Disconnected,
		Faulted,
		SearchException,
		SearchCancelled,
    Disabled
  }

	public interface IBluetoothConnectionManager
	{
    bool StartBackgroundTask();
    bool StopBackgroundTask();
    bool StopCurrentSearchTask();
    bool BackgroundTaskIsActive { get; }
    bool AppIsInBackground { get; set; }
    Task<IList<Plugin.BLE.Abstractions.Contracts.IDevice>> SearchForAllDevicesAsync();
    Task<DeviceConnectionInformation> ConnectToDeviceAsync(string deviceName);
    bool CheckBlueTooth();
    bool DisableBackgroundTask();
    bool EnableBackgroundTask();
    /// <summary>
    /// These are settable EventHandler properties rather than C# events, so assigning a handler
    /// replaces any existing one.
    /// </summary>
    EventHandler SearchCancelled { get; set; }
    EventHandler BackgroundCancelled { get; set; }
  }
}
