/*
 * Serialises a BLE device to JSON using Newtonsoft.Json's default settings.
 */
using Newtonsoft.Json;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Services.Bluetooth
{
    public static class BluetoothExtensions
    {
        public static string ToJson(this IDevice device)
        {
            return JsonConvert.SerializeObject(device);
        }
    }
}
