/*
 * Defines a sync outcome enum and a cloud sync service contract.
 */
using System;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.API
{
	public enum DataSyncResult
	{
		UnhandledError,
		HandledError,
		Ok,
		/// <summary>
		/// These are aliases: Success has the same value as Ok, and Error has the same value as
		/// UnhandledError.
		/// </summary>
		Success = Ok,
		Error = UnhandledError
	}

	public interface IDataSyncService
	{
		Task<DataSyncResult> SyncDataWithCloudAsync(bool silentError = false);
    bool UpdateDayRecords(DateTime? fromDate = null);
  }
}
