/*
 * Sends one data sync request. The body is serialized with the client's settings and posted as
 * UTF-8 JSON to api/DataSync under the client's base address, and the answer is read as text. A
 * failure status becomes an HttpOperationException carrying both bodies; a success becomes a
 * result holding the parsed answer with the live request and response.
 */
namespace DMS
{
    using Microsoft.Rest;
    using Microsoft.Rest.Serialization;
    using Models;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// DataSync operations: POST api/DataSync.
    /// </summary>
    public partial class DataSync : IServiceOperations<DataManagementService>, IDataSync
    {
        public DataSync(DataManagementService client)
        {
            if (client == null)
            {
                throw new System.ArgumentNullException("client");
            }
            Client = client;
        }

        public DataManagementService Client { get; private set; }

        /// <summary>
        /// A non-success answer is thrown as an HttpOperationException holding the body (e.g.
        /// {"Message":"Access token expired"}).
        /// </summary>
        public async Task<HttpOperationResponse<DMSDataSyncResponse>> PostDataSyncWithHttpMessagesAsync(DMSDataSync dataSync, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var baseUrl = Client.BaseUri.AbsoluteUri;
            // The trailing slash makes the relative path append: a base path /dms gives
            // /dms/api/DataSync, while without the slash the last segment would be replaced,
            // giving /api/DataSync.
            var url = new System.Uri(new System.Uri(baseUrl + (baseUrl.EndsWith("/") ? "" : "/")), "api/DataSync").ToString();
            var httpRequest = new HttpRequestMessage(HttpMethod.Post, url);
            if (customHeaders != null)
            {
                foreach (var header in customHeaders)
                {
                    // Header values are not checked; names that belong on content, such as
                    // Content-Type, are refused and dropped without error.
                    httpRequest.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            var requestContent = SafeJsonConvert.SerializeObject(dataSync, Client.SerializationSettings);
            httpRequest.Content = new StringContent(requestContent, System.Text.Encoding.UTF8);
            // Replaces StringContent's default text/plain type.
            httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");

            cancellationToken.ThrowIfCancellationRequested();
            var httpResponse = await Client.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
            // The body is read before the status check so that the exception can hold it.
            var responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!httpResponse.IsSuccessStatusCode)
            {
                var ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", httpResponse.StatusCode));
                ex.Request = new HttpRequestMessageWrapper(httpRequest, requestContent);
                ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
                httpRequest.Dispose();
                httpResponse.Dispose();
                throw ex;
            }
            var result = new HttpOperationResponse<DMSDataSyncResponse>();
            // On success the request and response are not disposed here; the returned result owns
            // them, and disposing it frees them.
            result.Request = httpRequest;
            result.Response = httpResponse;
            result.Body = SafeJsonConvert.DeserializeObject<DMSDataSyncResponse>(responseContent, Client.DeserializationSettings);
            return result;
        }
    }
}
