/*
 * Broad category of a Bluetooth status, numbered 0 to 3 in declaration order.
 */
namespace DalveVel.Core.Models
{
    public enum BluetoothStatusEnum
    {
        Connection = 0,
        Device,
        Data,
        Error,
    }
}
