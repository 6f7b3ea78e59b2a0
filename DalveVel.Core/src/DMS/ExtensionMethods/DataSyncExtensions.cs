/*
 * Shortcut that posts a sync without custom headers and returns only the parsed answer.
 */
namespace DMS.ExtensionMethods
{
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for DataSync.
    /// </summary>
    public static partial class DataSyncExtensions
    {
        public static async Task<DMSDataSyncResponse> PostDataSyncAsync(this IDataSync operations, DMSDataSync dataSync, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Disposing the result frees the request and response once Body is taken.
            using (var result = await operations.PostDataSyncWithHttpMessagesAsync(dataSync, null, cancellationToken).ConfigureAwait(false))
            {
                return result.Body;
            }
        }
    }
}
