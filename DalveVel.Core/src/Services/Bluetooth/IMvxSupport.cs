/*
 * Bundles the MvvmCross messenger, the main-thread dispatcher and a resolver for the BLE adapter
 * behind one interface.
 */
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Services.Bluetooth
{
  public interface IMvxSupport
  {
    IMvxMessenger Messenger { get; }
    IMvxMainThreadAsyncDispatcher Dispatcher { get; }
    IBluetoothLE ResolveBluetoothAdapter();
  }
}
