/*
 * The Bluetooth operation in progress; values run from 0 to 3 in declaration order.
 */
namespace DalveVel.Core.Models
{
    public enum BluetoothServiceActionEnum
    {
        Discovering = 0,
        Connecting,
        Disconnecting,
        Reading
    }
}
