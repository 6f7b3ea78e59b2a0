/*
 * Marks an object that can subscribe and that reacts to connectivity changes from the Connectivity
 * plugin.
 */
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface IRequiresInternet : ISubscribable
    {

        void HandleInternetChange(ConnectivityChangedEventArgs args);
    }
}
