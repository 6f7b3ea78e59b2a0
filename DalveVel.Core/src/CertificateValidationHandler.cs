/*
 * Accepts a TLS server certificate for HttpClient requests only if the platform reported no policy
 * errors, the certificate is within its validity window by local time and, when usable pins exist,
 * its public key equals one of them. The pins are read once, at construction, from the resolved
 * app values, and if no usable pin remains then any certificate passing the earlier checks is
 * accepted.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using DalveVel.Core.ServiceKit;
using MvvmCross;

namespace DalveVel.Core
{
    public class CertificateValidationHandler : HttpClientHandler
    {
        private readonly PinnedCertificate[] _pinnedCertificates;

        public CertificateValidationHandler() : base()
        {
            var _appValues = Mvx.IoCProvider.Resolve<IAppValues>();
            _pinnedCertificates = _appValues.PinnedCertificates;
            ServerCertificateCustomValidationCallback = ValidateServerCertificate;
        }

        private bool ValidateServerCertificate(
            HttpRequestMessage sender,
            X509Certificate2 certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            if (certificate == null)
                return false;

            if (sslPolicyErrors != SslPolicyErrors.None)
                return false;

            var now = DateTime.Now;

            if (now < certificate.NotBefore || now > certificate.NotAfter)
                return false;

            // A pin counts only while now is more than a day before its expiry, so a pin expiring
            // at noon stops counting from noon the previous day.
            var candidateCertificates = _pinnedCertificates?
                .Where(x => now < x.ExpiresOn.AddDays(-1)) // Take pinned certificates only if it expires more than a day from now
                .ToList();

            if (candidateCertificates == null || !candidateCertificates.Any())
                return true;

            var actualPublicKey = certificate.GetPublicKeyString();

            // The certificate's public key as a hex string is compared with each pin by exact
            // string equality.
            return candidateCertificates.Any(x => x.PublicKey == actualPublicKey);
        }
    }

    public class PinnedCertificate
    {
        public DateTime ExpiresOn { get; set; }

        public string PublicKey { get; set; }
    }
}
