using System;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// The user id as the holder takes it: SetUserId sends these 16 bytes and the holder encrypts its
    /// test records with them as the AES key.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// The 16 bytes in the order the Guid is written as text.
        /// </summary>
        public static byte[] ToSimpleByteArray(this Guid guid)
        {
            return guid.ToByteArray(true);
        }

        public static Guid ToGuid(this string value)
        {
            return new Guid(value);
        }
    }
}
