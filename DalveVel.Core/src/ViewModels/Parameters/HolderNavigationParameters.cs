/*
 * Adds a public list field of Plugin.BLE devices to the shared navigation flags.
 */
using System.Collections.Generic;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.ViewModels.Parameters
{
    public class HolderNavigationParameters : NavigationParameters
    {
        public IList<IDevice> DiscoveredDevices;
    }
}
