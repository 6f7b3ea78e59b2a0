/*
 * A Bluetooth test case that runs asynchronously through Execute and exposes a status, a
 * sub-status and whether Bluetooth is on.
 */
using DalveVel.Core.Models;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth.TestCases
{
    public interface ITestCase
    {
        BluetoothStatusEnum Status { get;  }
        BluetoothSubStatusEnum SubStatus { get; }
        bool BluetoothIsOn { get; }
        Task Execute();
    }
}
