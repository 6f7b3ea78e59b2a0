/*
 * Abstract base for simulated Bluetooth cases: subclasses fix Status, SubStatus and BluetoothIsOn,
 * and Execute acts on them.
 */
using DalveVel.Core.Models;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Bluetooth.TestCases
{
    public abstract class BaseTestCase : ITestCase
    {
        public BluetoothStatusEnum Status { get; protected set; }

        public BluetoothSubStatusEnum SubStatus { get; protected set; }

        public bool BluetoothIsOn { get; protected set; }

        public abstract Task Execute();

    }
}
