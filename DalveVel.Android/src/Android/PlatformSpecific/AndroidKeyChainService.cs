/*
 * Adapts the secure data service interface to Xamarin.Essentials SecureStorage on Android. It
 * blocks the calling thread on the async set and get calls, so callers get synchronous results.
 */
using DalveVel.Core.Services;
using Xamarin.Essentials;

namespace DalveVel.Android.PlatformSpecific
{
    class AndroidKeyChainService : ISecureDataService
    {
        public void Set(string key, string value)
        {
            SecureStorage.SetAsync(key, value).Wait();
        }

        public void Remove(string key)
        {
            SecureStorage.Remove(key);
        }

        public string Get(string key)
        {
            return SecureStorage.GetAsync(key).Result;
        }
    }
}
