namespace DMS
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// DataSync operations.
    /// </summary>
    public partial interface IDataSync
    {
        /// <summary>
        /// Sends the records changed on the phone and receives those changed on the server since
        /// the request's LastSyncSTN.
        /// </summary>
        Task<HttpOperationResponse<DMSDataSyncResponse>> PostDataSyncWithHttpMessagesAsync(DMSDataSync dataSync, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
