// Stand-in for the services' app authentication: every api/ request carries AccessId, TimeStamp (Unix seconds,
// UTC) and Signature = base64(HMAC-SHA256(key: the app's secret key, AccessId + TimeStamp)), as SecureHttpClient sends.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal static class RequestSignature
    {
        // The app identities the servers know: AccessId -> SecretKey (the app's build uses the all-zero pair).
        private static readonly Dictionary<string, string> Apps = new Dictionary<string, string>
        {
            [Guid.Empty.ToString()] = Guid.Empty.ToString()
        };

        private static readonly TimeSpan Window = TimeSpan.FromMinutes(5);

        /// <summary>Null when the request is signed by a known app within the time window, else the failure message.</summary>
        public static string Check(HttpRequest request)
        {
            string accessId = request.Headers["AccessId"], timeStamp = request.Headers["TimeStamp"], signature = request.Headers["Signature"];
            if (accessId == null || !Apps.TryGetValue(accessId, out var secret) || !long.TryParse(timeStamp, out var seconds))
                return "Invalid signature";
            if ((DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(seconds)).Duration() > Window)
                return "TimeStamp out of range";
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                var expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(accessId + timeStamp)));
                return expected == signature ? null : "Invalid signature";
            }
        }
    }
}
