// Stands in for the MvvmCross BLE plugin (MvvmCross.Plugins.BLE.Droid): registers the Bluetooth LE
// radio and its adapter with the IoC container when Setup loads it.
using MvvmCross;
using MvvmCross.Plugin;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;

namespace MvvmCross.Plugins.BLE.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBluetoothLE>(() => new BluetoothLE());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAdapter>(() => Mvx.IoCProvider.Resolve<IBluetoothLE>().Adapter);
        }
    }
}
