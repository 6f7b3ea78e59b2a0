/*
 * Moves an older native database to the server in a fixed order: copy test notification settings
 * locally, create a server upgrade, upload the zipped database to a URL the server issues, ask the
 * server to process it, then poll until progress leaves Processing. _upgradeId and UpgradeProgress
 * carry state between the steps, and each step checks them, so they only work in this order. The
 * native files are deleted when the run ends, whether it succeeded, failed or was cancelled.
 */
using DalveVel.Core.ServiceKit;
using System;
using System.Threading;
using System.Threading.Tasks;
using XUS;

using Phone = UMS.Phone;
using Platform = XUS.Platform;
using Task = System.Threading.Tasks.Task;
using XP = XUS.Phone;

namespace DalveVel.Core.Services.Database.Native_App
{
	public class XamarinUpgradeService : IXamarinUpgradeService
	{
        private readonly IAppValues _appValues;
		private readonly IXamarinUpgradeClient _client;
		private readonly INativeDatabaseService _nativeDatabaseService;
		private readonly IAzureBlobService _blobService;
		private readonly IWaitService _waitService;
        private readonly IAnalyticsService _analyticsService;

		/// <summary>
		/// A non-empty _upgradeId marks a created server upgrade; nothing here resets it.
		/// </summary>
		private UpgradeProgress _upgradeProgress;
		private Guid _upgradeId;

        public XamarinUpgradeService(IAppValues appValues, IXamarinUpgradeClient client, INativeDatabaseService nativeDatabaseService, IAzureBlobService blobService, IWaitService waitService, IAnalyticsService analyticsService)
		{
            _appValues = appValues;
			_client = client;
			_nativeDatabaseService = nativeDatabaseService;
			_blobService = blobService;
			_waitService = waitService;
            _analyticsService = analyticsService;

			_upgradeProgress = UpgradeProgress.Unknown;
			_upgradeId = Guid.Empty;
		}

		/// <summary>
		/// True exactly while the main native database file is on disk.
		/// </summary>
		public bool IsUpgradeRequired => _nativeDatabaseService.DoesNativeDatabaseExist;

		public UpgradeProgress UpgradeProgress
		{
			get => _upgradeProgress;
			// Fires UpgradeProgressChanged only on a real change, so repeated Processing replies
			// notify once.
			private set
			{
				if (_upgradeProgress == value)
					return;

				_upgradeProgress = value;
				UpgradeProgressChanged?.Invoke(value);
			}
		}

		public event Action<UpgradeProgress> UpgradeProgressChanged;

		public async Task UpgradeNativeDatabase(CancellationToken cancellationToken)
		{
            try
            {
                // With no native database there is nothing to send, so progress goes straight to
                // Finished.
                if (!IsUpgradeRequired)
                {
                    UpgradeProgress = UpgradeProgress.Finished;
                    return;
                }

                // Runs before any server call and swallows its own errors, so a failure here does
                // not stop the upload.
                MigrateTestNotificationSettingsDirectly();

                await CreateUpgradeOnServer(cancellationToken);

                await UploadDatabase(cancellationToken);

                await RequestServerToProcessData(cancellationToken);

                // Ends on any state other than Processing; each poll waits 10 seconds while still
                // Processing.
                while (UpgradeProgress == UpgradeProgress.Processing)
                {
                    await UpdateCurrentProgressFromServer(cancellationToken);

                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            catch (Exception ex)
            {
                // Errors, cancellation included, are logged and rethrown to the caller.
                _analyticsService.Error(ex);
                throw;
            }
            finally
            {
                // Runs on success, failure and cancellation alike; afterwards IsUpgradeRequired is
                // false, so a later call only reports Finished.
                _nativeDatabaseService.DeleteNativeDatabase();
            }
        }

        private void MigrateTestNotificationSettingsDirectly()
        {
            try
            {
                _nativeDatabaseService.MigrateTestNotificationSettingsDirectly();
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
            }
        }

        /// <summary>
        /// Deletes the native files without contacting the server, which makes IsUpgradeRequired
        /// false.
        /// </summary>
        public void ForceUpgradeCompletion()
		{
			_nativeDatabaseService.DeleteNativeDatabase();
		}

		private async Task CreateUpgradeOnServer(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if (_upgradeId != Guid.Empty)
				throw new Exception("Upgrade already in progress");

			var result = await _client.Upgrade_CreateUpgradeAsync(cancellationToken);

			// The server's reply sets the state, and UploadDatabase requires it to be
			// AwaitingUpload.
			_upgradeId = result.UpgradeId;
			UpgradeProgress = result.Progress;
		}

		private async Task UploadDatabase(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if (_upgradeId == Guid.Empty)
				throw new Exception("No upgrade currently running");

			if (UpgradeProgress != UpgradeProgress.AwaitingUpload)
				throw new Exception($"Upgrade not in right state. Expected {UpgradeProgress.AwaitingUpload} but was {UpgradeProgress}");

			// The URL is issued per upgrade id; the database is zipped into memory and sent there.
			var uploadUrl = await _client.Upgrade_GenerateSasUriAsync(_upgradeId, cancellationToken);
			var databaseStream = await _nativeDatabaseService.GetFullNativeDatabaseAsZippedStream(cancellationToken);

			await _blobService.UploadStream(databaseStream, uploadUrl, cancellationToken);
		}

		private async Task RequestServerToProcessData(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if (_upgradeId == Guid.Empty)
				throw new Exception("No upgrade currently running");

			// Still AwaitingUpload here because the upload step leaves progress unchanged; this
			// step sets Processing itself.
			if (UpgradeProgress != UpgradeProgress.AwaitingUpload)
				throw new Exception($"Upgrade not in right state. Expected {UpgradeProgress.AwaitingUpload} but was {UpgradeProgress}");

			// Copies the app's phone details into the upgrade client's own phone type, sent with
			// the native password and platform.
			Phone p = _appValues.GetPhoneDetails();
			var request = new ProcessDatabaseRequest
			{
				UpgradeId = _upgradeId,
				DatabasePassword = _nativeDatabaseService.NativeDatabasePassword,
				Platform = XusPlatform,
				Phone = new XP
				{
					AppVersion = p.AppVersion,
                    Make = p.Make,
                    Model = p.Model,
                    OSVersion = p.OSVersion,
                    TimeZoneOffset = p.TimeZoneOffset
				}
			};

			await _client.Upgrade_ProcessDatabaseAsync(request, cancellationToken);
			// Set locally, so the polling loop starts without waiting for a server report.
			UpgradeProgress = UpgradeProgress.Processing;

			// We need to wait at least 5 seconds before asking the server
			// for progress, as the processing will have just started
			await _waitService.WaitAsync(TimeSpan.FromSeconds(5), cancellationToken);
		}

		/// <summary>
		/// Any device type other than iOS or Android is sent as Unknown.
		/// </summary>
		private static Platform XusPlatform
		{
			get
			{
				switch (App.DeviceType)
				{
					case DalveVel.Core.Models.DeviceEnum.IOS:
						return Platform.IOS;

					case DalveVel.Core.Models.DeviceEnum.Android:
						return Platform.Android;

					default:
						return Platform.Unknown;
				}
			}
		}

		private async Task UpdateCurrentProgressFromServer(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if (_upgradeId == Guid.Empty)
				throw new Exception("No upgrade currently running");

			// The server's reported progress replaces the local one.
			var result = await _client.Upgrade_GetProgressAsync(_upgradeId, cancellationToken);
			UpgradeProgress = result.Progress;

			// Don't hammer the server if we're still processing
			if (UpgradeProgress == UpgradeProgress.Processing)
				await _waitService.WaitAsync(TimeSpan.FromSeconds(10), cancellationToken);
		}
	}
}
