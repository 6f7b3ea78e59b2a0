using System;
using System.Security.Cryptography;
using System.Text;
using DalveVel.Core.Services;

namespace DalveVel.Shared.Cryptography
{
    /// <summary>
    /// SHA-1 over the UTF-8 bytes of the text: Base64 for the account calls, upper-case hex for
    /// the breached-password check.
    /// </summary>
    public class HashCryptographyService : BaseHashCryptographyService
    {
        public override string GenerateSHA1Hash(string value)
        {
            return Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(value)));
        }

        public override string GenerateSHA1HashAsHex(string value)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(value)));
        }
    }
}
