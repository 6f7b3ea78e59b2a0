/*
 * Resolves MvvmCross services from the IoC container. The messenger and main-thread dispatcher are
 * resolved on first access and then cached in their fields.
 */
using DalveVel.Core.Services.Bluetooth;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using DalveVel.Core.Localisation;

namespace DalveVel.Core.Services.Bluetooth
{
    public class MvxSupport : IMvxSupport
    {
        private IMvxMessenger _mvxMessenger;
        private IMvxMainThreadAsyncDispatcher _mvxDispatcher;

        public IMvxMessenger Messenger => _mvxMessenger ?? (_mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>());
        public IMvxMainThreadAsyncDispatcher Dispatcher => _mvxDispatcher ?? (_mvxDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>());

        /// <summary>
        /// Not cached: each call resolves the adapter from the container again.
        /// </summary>
        public IBluetoothLE ResolveBluetoothAdapter()
        {
            return Mvx.IoCProvider.Resolve<IBluetoothLE>();
        }
    }
}
