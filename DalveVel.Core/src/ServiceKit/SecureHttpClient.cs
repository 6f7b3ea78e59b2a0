using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.ServiceKit
{
    /// <summary>
    /// HttpClient for one service: its base address is the service's, and every request carries
    /// the app's identity (AccessId), a UTC timestamp signed with the app's secret key (HMAC-SHA256)
    /// and, when given, the user's access token. The server rejects a timestamp too far from its
    /// clock ("TimeStamp out of range").
    /// </summary>
    public class SecureHttpClient : HttpClient
    {
        public SecureHttpClient(ServiceValues service, ApplicationValues application)
            : this(service, application, null, new HttpClientHandler())
        {
        }

        public SecureHttpClient(ServiceValues service, ApplicationValues application, string accessToken, HttpClientHandler handler)
            : base(new SigningHandler(application, accessToken) { InnerHandler = handler }, true)
        {
            BaseAddress = service.Uri;
        }

        private class SigningHandler : DelegatingHandler
        {
            private readonly ApplicationValues _application;
            private readonly string _accessToken;

            public SigningHandler(ApplicationValues application, string accessToken)
            {
                _application = application;
                _accessToken = accessToken;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var accessId = _application.AccessId.ToString();
                var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_application.SecretKey.ToString())))
                {
                    var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(accessId + timeStamp)));
                    request.Headers.Add("AccessId", accessId);
                    request.Headers.Add("TimeStamp", timeStamp);
                    request.Headers.Add("Signature", signature);
                }
                if (!string.IsNullOrEmpty(_accessToken))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
