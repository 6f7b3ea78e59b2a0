/*
 * A string key-value store with set, remove and get operations.
 */
namespace DalveVel.Core.Services
{
    public interface ISecureDataService
    {
        void Set(string key, string value);
        void Remove(string key);
        string Get(string key);
    }
}
