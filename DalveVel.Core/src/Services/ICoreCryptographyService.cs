/*
 * Decrypts device data for a user, given as a string or as bytes, and also offers a raw AES
 * decrypt.
 */
namespace DalveVel.Core.Services
{
    public interface ICoreCryptographyService
    {
        byte[] DecryptDeviceData(string deviceData, string userId);
        byte[] DecryptDeviceData(byte[] deviceData, string userId);
        byte[] AesDecrypt(string userId, byte[] inputBytes);
    }
}
