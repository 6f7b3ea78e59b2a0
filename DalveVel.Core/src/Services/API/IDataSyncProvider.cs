/*
 * Sends a DMS data-sync request to the cloud and returns the API response asynchronously.
 */
using DMS.Models;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.API
{
  public interface IDataSyncProvider
  {
    Task<DataSyncApiResponse> SyncDataWithCloudAsync(DMSDataSync dataSyncRequest);
  }
}
