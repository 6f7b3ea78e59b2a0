using System.Security.Cryptography;

namespace DalveVel.Core.Services
{
    /// <summary>
    /// Keys of letters and digits drawn from the cryptographic random number generator.
    /// </summary>
    public class RandomKeyGenerator : IRandomKeyGenerator
    {
        private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public string GenerateKey(int length)
        {
            return RandomNumberGenerator.GetString(Characters, length);
        }
    }
}
