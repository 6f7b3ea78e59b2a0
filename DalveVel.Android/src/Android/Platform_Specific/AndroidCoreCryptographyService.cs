/*
 * Decrypts a 48-byte device payload, given either as Base64 text or as raw bytes, with a key built
 * from a user ID GUID. The payload is split into three 16-byte blocks. Each block is decrypted on
 * its own with AES-128 in ECB mode without padding, and the three results are joined in their
 * original order. Both overloads go through AesDecrypt, which builds a fresh cipher for each
 * block.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using System.Security.Cryptography;
using System.IO;

namespace DalveVel.Android.Platform_Specific
{
	public class AndroidCoreCryptographyService : ICoreCryptographyService
	{
        public byte[] DecryptDeviceData(string deviceData, string userId)
        {
            // The decoded data must be at least 48 bytes, or Array.Copy throws; any bytes after
            // the 48th are ignored.
            var b64 = Convert.FromBase64String(deviceData);

            var encrypted1 = new byte[16];
            var encrypted2 = new byte[16];
            var encrypted3 = new byte[16];

            Array.Copy(b64, 0, encrypted1, 0, 16);
            Array.Copy(b64, 16, encrypted2, 0, 16);
            Array.Copy(b64, 32, encrypted3, 0, 16);


            var decrypted1 = AesDecrypt(userId, encrypted1);
            var decrypted2 = AesDecrypt(userId, encrypted2);
            var decrypted3 = AesDecrypt(userId, encrypted3);

            var combined = new byte[48];

            // Offsets 0, 16 and 32 keep each decrypted block at the position it came from.
            Buffer.BlockCopy(decrypted1, 0, combined, 0, 16);
            Buffer.BlockCopy(decrypted2, 0, combined, 16, 16);
            Buffer.BlockCopy(decrypted3, 0, combined, 32, 16);

            return combined;
        }

        public byte[] DecryptDeviceData(byte[] deviceData, string userId)
        {
            // Same block layout as the Base64 overload, minus the decoding step.
            var b64 = deviceData;

            var encrypted1 = new byte[16];
            var encrypted2 = new byte[16];
            var encrypted3 = new byte[16];

            Array.Copy(b64, 0, encrypted1, 0, 16);
            Array.Copy(b64, 16, encrypted2, 0, 16);
            Array.Copy(b64, 32, encrypted3, 0, 16);


            var decrypted1 = AesDecrypt(userId, encrypted1);
            var decrypted2 = AesDecrypt(userId, encrypted2);
            var decrypted3 = AesDecrypt(userId, encrypted3);

            var combined = new byte[48];

            Buffer.BlockCopy(decrypted1, 0, combined, 0, 16);
            Buffer.BlockCopy(decrypted2, 0, combined, 16, 16);
            Buffer.BlockCopy(decrypted3, 0, combined, 32, 16);

            return combined;
        }

        public byte[] AesDecrypt(string userId, byte[] inputBytes)
        {
            // userId must parse as a GUID or the Guid constructor throws; the bytes from
            // ToSimpleByteArray become the AES key.
            var key = new Guid(userId).ToSimpleByteArray();

            RijndaelManaged cryptoAlgorithm = GetCryptoAlgorithm();
            // ECB mode takes no IV, so null is passed.
            ICryptoTransform cryptoTransform = cryptoAlgorithm.CreateDecryptor(key, null);

            var output = new byte[16];

            using (var ms = new MemoryStream(inputBytes))
            using (var cryptoStream = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Read))
            {
                // Exactly one 16-byte block is read; with no padding, the ciphertext and plaintext
                // have the same length.
                cryptoStream.Read(output, 0, 16);
            }
            return output;
        }
        private static RijndaelManaged GetCryptoAlgorithm()
        {
            // Rijndael with a 128-bit block size is AES.
            var rijndaelManaged = new RijndaelManaged
            {
                Padding = PaddingMode.None,
                Mode = CipherMode.ECB,
                KeySize = 128,
                BlockSize = 128
            };

            return rijndaelManaged;
        }
    }
}
