/*
 * Wraps four upgrade service calls over an HttpClient that the caller supplies. CreateUpgrade
 * returns an UpgradeProgressResponse, and its UpgradeId is the value the other three calls take:
 * GenerateSasUri, ProcessDatabase and GetProgress. SendAsync builds an absolute URL from BaseUrl
 * on every request, sends any body as JSON, throws HttpOperationException for a non-success status
 * and otherwise parses the body.
 */
namespace XUS
{
    using System = global::System;
    using Microsoft.Rest;

    /// <summary>
    /// Client of the Xamarin upgrade service: api/Upgrade/{operation}; a non-success answer is
    /// thrown as an HttpOperationException carrying the response body.
    /// </summary>
    public class XamarinUpgradeClient : IXamarinUpgradeClient
    {
        private readonly System.Net.Http.HttpClient _httpClient;

        /// <summary>
        /// The HttpClient comes from the caller, and this class never disposes it.
        /// </summary>
        public XamarinUpgradeClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Read on each request, so a change applies to every later call.
        /// </summary>
        public string BaseUrl { get; set; }

        public System.Threading.Tasks.Task<UpgradeProgressResponse> Upgrade_CreateUpgradeAsync(System.Threading.CancellationToken cancellationToken)
            => SendAsync<UpgradeProgressResponse>(System.Net.Http.HttpMethod.Post, "CreateUpgrade", null, cancellationToken);

        /// <summary>
        /// The Guid is added with its default hyphenated format, which needs no URL escaping. The
        /// body is parsed as JSON into a string, so it must be a quoted JSON string.
        /// </summary>
        public System.Threading.Tasks.Task<string> Upgrade_GenerateSasUriAsync(System.Guid upgradeId, System.Threading.CancellationToken cancellationToken)
            => SendAsync<string>(System.Net.Http.HttpMethod.Get, "GenerateSasUri?upgradeId=" + upgradeId, null, cancellationToken);

        public System.Threading.Tasks.Task Upgrade_ProcessDatabaseAsync(ProcessDatabaseRequest processDatabaseRequest, System.Threading.CancellationToken cancellationToken)
            => SendAsync<object>(System.Net.Http.HttpMethod.Post, "ProcessDatabase", processDatabaseRequest, cancellationToken);

        public System.Threading.Tasks.Task<UpgradeProgressResponse> Upgrade_GetProgressAsync(System.Guid upgradeId, System.Threading.CancellationToken cancellationToken)
            => SendAsync<UpgradeProgressResponse>(System.Net.Http.HttpMethod.Get, "GetProgress?upgradeId=" + upgradeId, null, cancellationToken);

        private async System.Threading.Tasks.Task<T> SendAsync<T>(System.Net.Http.HttpMethod method, string operation, object body, System.Threading.CancellationToken cancellationToken)
        {
            // TrimEnd('/') makes "base/" and "base" both give "base/api/Upgrade/…". A null BaseUrl
            // throws here, before anything is sent.
            var httpRequest = new System.Net.Http.HttpRequestMessage(method, BaseUrl.TrimEnd('/') + "/api/Upgrade/" + operation);
            if (body != null)
                httpRequest.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
            using (var httpResponse = await _httpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false))
            {
                var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    throw new HttpOperationException($"Operation {operation} returned status code '{(int)httpResponse.StatusCode}'")
                    {
                        Request = new HttpRequestMessageWrapper(httpRequest, null),
                        Response = new HttpResponseMessageWrapper(httpResponse, content)
                    };
                }
                // Passing object as T, as ProcessDatabase does, returns null without parsing the
                // body. Any other type is deserialized from the body.
                return typeof(T) == typeof(object) ? default(T) : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(content);
            }
        }
    }
}
