namespace DalveVel.Core.Services
{
    /// <summary>
    /// SHA-1 of text: the account calls send GenerateSHA1Hash of e-mails and passwords, the
    /// breached-password check uses the hex form.
    /// </summary>
    public abstract class BaseHashCryptographyService
    {
        public abstract string GenerateSHA1Hash(string value);

        /// <summary>
        /// Upper-case hex, 40 characters, as the breached-password range service lists hashes.
        /// </summary>
        public abstract string GenerateSHA1HashAsHex(string value);
    }
}
