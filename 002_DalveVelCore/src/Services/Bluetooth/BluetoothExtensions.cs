using System;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Services.Bluetooth
{
    public static class BluetoothExtensions
    {
        /// <summary>
        /// Serializes the device object's public properties through Json.NET; any property that
        /// throws on read makes this throw.
        /// </summary>
        public static string ToJson(this IDevice device)
        {
            return JsonConvert.SerializeObject(device);
        }

        /// <summary>
        /// The 16 bytes in the order the Guid is written as text; the holder takes them as the user id
        /// and as the key of its test records.
        /// </summary>
        public static byte[] ToSimpleByteArray(this Guid guid)
        {
            return guid.ToByteArray(true);
        }

        public static Guid ToGuid(this string value)
        {
            return new Guid(value);
        }
    }
}
