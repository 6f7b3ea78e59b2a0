/*
 * Uses the base keyed hashing service unchanged, adding no members.
 */
using DalveVel.Core.Services;

namespace DalveVel.Shared.Cryptography
{
    public class KeyedHashCryptographyService : BaseKeyedHashCryptographyService
    {
    }
}
