/*
 * Generates a random key string of the requested length.
 */
namespace DalveVel.Core.Services
{
    public interface IRandomKeyGenerator
    {
        string GenerateKey(int length);
    }
}
