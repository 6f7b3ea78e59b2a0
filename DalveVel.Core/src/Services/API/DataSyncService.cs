/*
 * Runs a two-way sync between the local record repositories and the cloud. SyncDataWithCloudAsync
 * lets one caller in at a time through a static semaphore, runs the implementation, then turns any
 * error status into a user alert or a sign-out. The implementation collects local device,
 * cycle-setup, test and symptom records changed since the user's last sync and sends them through
 * IDataSyncProvider. It then writes the returned records into the same repositories, stores the
 * new transaction number and sync time on the current user, and recomputes day records from the
 * earliest returned date. Each run is bracketed by BeginTask and EndTask on the backgrounding
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Database.Models;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity.Abstractions;


namespace DalveVel.Core.Services.API
{
    public class DataSyncService : IDataSyncService
    {
        private readonly IBackgroundingService _backgroundingService;
        private readonly IDataSyncProvider _dataSyncProvider;
        private readonly IRepository<DeviceRecord> _deviceRepository;
        private readonly IRepository<SymptomRecord> _symptomRepository;
        private readonly IRepository<TestRecord> _testRepository;
        private readonly IRepository<CycleSetupRecord> _cycleSetupRepository;
        private readonly IUserService _userService;
        private readonly IAppValues _appValues;
        private readonly IAlertService _alertService;
        private readonly ILauncher _launcher;
        private readonly IAlgoService _algoService;
        private readonly IMvxMessenger _messenger;
        private readonly IConnectivity _connectivity;
        private readonly IMvxNavigationService _navigationService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Static, so every instance shares it: at most one sync runs at a time in the process, and
        /// later callers wait rather than being skipped.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public DataSyncService(
            IRepository<DeviceRecord> deviceRepository,
            IRepository<SymptomRecord> symptomRepository,
            IRepository<TestRecord> testRepository,
            IRepository<CycleSetupRecord> cycleSetupRepository,
            IUserService userService,
            IDataSyncProvider dataSyncProvider,
            IBackgroundingService backgroundingService,
            IAppValues appValues,
            IAlertService alertService,
            ILauncher launcher,
            IConnectivity connectivity,
            IMvxNavigationService navigationService,
            IAlgoService algoService,
            IMvxMessenger messenger,
            IAnalyticsService analyticsService)
        {
            _deviceRepository = deviceRepository;
            _symptomRepository = symptomRepository;
            _testRepository = testRepository;
            _cycleSetupRepository = cycleSetupRepository;
            _backgroundingService = backgroundingService;
            _dataSyncProvider = dataSyncProvider;
            _userService = userService;
            _appValues = appValues;
            _alertService = alertService;
            _launcher = launcher;
            _connectivity = connectivity;
            _navigationService = navigationService;
            _algoService = algoService;
            _messenger = messenger;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// silentError suppresses the time-mismatch, no-connection and generic alerts, but never
        /// the user-not-found prompt.
        /// </summary>
        public async Task<DataSyncResult> SyncDataWithCloudAsync(bool silentError)
        {
            // Starts as an error so that, if the implementation throws instead of returning, the
            // finally block still shows a generic failure.
            ApiStatus status = new ApiStatusError();

            await _semaphore.WaitAsync();

            try
            {
                (ApiStatus, DataSyncResult) result = await SyncDataWithCloudAsyncImplementation();
                status = result.Item1;

                return result.Item2;
            }
            finally
            {
                // The semaphore is released before any alert is shown, so a waiting sync can start
                // while the user reads it. The caller's task still completes only after the alert
                // handling below.
                _semaphore.Release();

                if (status.IsError)
                {
                    if (status is ApiStatusUserNotFound)
                    {
                        // This alert is shown regardless of silentError. The user is logged out
                        // and sent to the welcome screen only if the alert returns true.
                        if (await _alertService.Show(
                            CoreText.CT_Alert_CredentialChanged_Title,
                            CoreText.CT_Alert_CredentialChanged_Caption,
                            CoreText.CT_Alert_CredentialChanged_SignIn_Button))
                        {
                            await _userService.Logout();
                            await _navigationService.Navigate<ViewModels.WelcomeViewModel>();
                        }
                    }
                    else if (!silentError)
                    {
                        if (status is ApiStatusTimeMismatch)
                        {
                            // A false result from this two-button alert opens the device's date
                            // and time settings page.
                            if (!await _alertService.Show(
                                "",
                                CoreText.CT_Alert_PhoneTimeMismatch_Caption,
                                CoreText.CT_Alert_Common_Ok_Button,
                                CoreText.CT_Alert_Common_Settings_Button).ConfigureAwait(false))
                            {
                                await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                            }
                        }
                        else if (status is ApiStatusNoInternetConnection)
                        {
                            await _alertService.ShowError(CoreText.CT_Alert_Common_InternetConnectionError_Caption, CoreText.CT_Alert_Common_InternetConnectionError_Title);
                        }
                        else
                        {
                            await _alertService.ShowError(CoreText.CT_Alert_ServiceCall_Error_Caption, CoreText.CT_Alert_ServiceCall_Error_Title).ConfigureAwait(false);
                        }
                    }
                }
            }
        }

        private async Task<(ApiStatus, DataSyncResult)> SyncDataWithCloudAsyncImplementation()
        {
            // Stays 0 if anything throws before BeginTask returns, and EndTask is still called
            // with that value in the finally block.
            int taskId = 0;

            try
            {
                _analyticsService.Log("SyncDataWithCloudAsync",
                    new Dictionary<string, string>() { ["Connected"] = _connectivity.IsConnected.ToString() });

                taskId = _backgroundingService.BeginTask(default(Action));

                // Taken before local records are read and before the request is sent, and saved as
                // LastSync only after a successful write-back. A record modified while the request
                // is in flight gets a later Modified time, so the next sync picks it up.
                int lastSyncTime = SystemDate.Now.ConvertDateTimeToNumber();

                // A null current user makes the LastSync access below throw, and the catch turns
                // that into an unhandled error.
                UserRecord currentUser = GetCurrentUser();

                // Local changes are collected before the connectivity check, so the repositories
                // are read even when the sync then stops because the device is offline.
                DMS.Models.DMSDataSync dataToSync = GetDataToSync(currentUser, currentUser.LastSync.GetDateTimeFromNumber());

                if (!_connectivity.IsConnected)
                {
                    return new(new ApiStatusNoInternetConnection(),
                        DataSyncResult.HandledError);
                }

                DataSyncApiResponse result = await _dataSyncProvider.SyncDataWithCloudAsync(dataToSync).ConfigureAwait(false);

                // Time-mismatch and user-not-found count as handled errors because the caller
                // shows a dedicated alert for each. Every other server error counts as unhandled.
                if (result.Status.IsError)
                {
                    if (result.Status is ApiStatusTimeMismatch or ApiStatusUserNotFound)
                    {
                        return new(result.Status, DataSyncResult.HandledError);
                    }
                    else
                    {
                        return new(result.Status, DataSyncResult.UnhandledError);
                    }
                }


                // Each repository's transaction is nested inside the previous one, and the user's
                // sync markers are updated in the innermost step. As a result, TransactionNumber
                // and LastSync are written only after every returned record has been inserted or
                // updated without an exception. Each returned record is stamped with the current
                // user's id.
                _deviceRepository.RunInTransaction(() =>
                {
                    foreach (DMS.Models.DeviceRecord device in result.DeviceRecords ?? Enumerable.Empty<DMS.Models.DeviceRecord>())
                    {
                        _deviceRepository.InsertOrUpdateDataSyncRecords(new DalveVel.Core.Models.DeviceRecord(device, currentUser.UserId));
                    }

                    _testRepository.RunInTransaction(() =>
                    {
                        foreach (DMS.Models.TestRecord test in result.TestRecords ?? Enumerable.Empty<DMS.Models.TestRecord>())
                        {
                            _testRepository.InsertOrUpdateDataSyncRecords(new DalveVel.Core.Models.TestRecord(test, currentUser.UserId));
                        }

                        _cycleSetupRepository.RunInTransaction(() =>
                        {
                            foreach (DMS.Models.CycleSetupRecord setup in result.CycleSetupRecords ?? Enumerable.Empty<DMS.Models.CycleSetupRecord>())
                            {
                                _cycleSetupRepository.InsertOrUpdateDataSyncRecords(new DalveVel.Core.Models.CycleSetupRecord(setup, currentUser.UserId));
                            }

                            _symptomRepository.RunInTransaction(() =>
                            {
                                foreach (DMS.Models.SymptomRecord symptom in result.SymptomRecords ?? Enumerable.Empty<DMS.Models.SymptomRecord>())
                                {
                                    _symptomRepository.InsertOrUpdateDataSyncRecords(new DalveVel.Core.Models.SymptomRecord(symptom, currentUser.UserId));
                                }

                                // The server's transaction number is stored here and sent back as
                                // LastSyncSTN in the next GetDataToSync payload.
                                currentUser.TransactionNumber = result.LastSyncSTN;
                                currentUser.LastSync = lastSyncTime;
                                _userService.UpdateUser(currentUser);
                            });
                        });
                    });
                });

                // Day records are recomputed after the transactions finish. If this throws, the
                // catch reports an unhandled error even though the returned records were already
                // stored.
                DateTime? earliestDate = GetEarliestDateFromRecords(result);
                // Update all day records as required #6216
                UpdateDayRecords(earliestDate);

                return new(new ApiStatusOk(), DataSyncResult.Ok);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the provider call or from the repository
                // writes, is logged and reported as a generic unhandled error. The user's sync
                // markers are left unchanged if the throw came before the innermost update.
                _analyticsService.Error(ex);
                return new(new ApiStatusError(), DataSyncResult.UnhandledError);
            }
            finally
            {
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Returns the earliest calendar date, with the time stripped, among the returned cycle
        /// start dates, symptom dates and test times, or null when none of these three lists has
        /// entries. For example, a symptom on day D at 09:30 and a test on day D+1 give day D at
        /// midnight. Device records are not considered.
        /// </summary>
        private DateTime? GetEarliestDateFromRecords(DataSyncApiResponse response)
        {
            var allDates = new List<DateTime>();
            if (response.CycleSetupRecords != null && response.CycleSetupRecords.Any())
            {
                allDates.AddRange(response.CycleSetupRecords.Select(cycle => cycle.StartDate));
            }

            if (response.SymptomRecords != null && response.SymptomRecords.Any())
            {
                allDates.AddRange(response.SymptomRecords.Select(symptom => symptom.Date));
            }

            if (response.TestRecords != null && response.TestRecords.Any())
            {
                allDates.AddRange(response.TestRecords.Select(test => test.DateTime));
            }

            if (!allDates.Any())
            {
                return null;
            }

            return allDates.Min(x => x.Date);
        }

        /// <summary>
        /// Passes fromDate straight to the algorithm service along with a null second argument. It
        /// returns true whenever that call returns, and an exception from the call propagates to
        /// the caller.
        /// </summary>
        public bool UpdateDayRecords(DateTime? fromDate = null)
        {
            // ********************************************************************
            // CAUTION - There's a possibility that the following code will
            // be executed in background by the OS. This means that the UI
            // is frozen and it won't receive messages sent be the app.
            // It's important to understand that once this method has finished
            // it will discard the thread, so any kind of data returned must be
            // ready (written) to be read from the UI, a this point, or from a
            // manual callback (messenger is probably the best option).
            // ********************************************************************
            _algoService.UpdateDayRecords(fromDate, null);
            return true;
        }

        /// <summary>
        /// A record is sent only if it is still flagged IsModified and its Modified time, in local
        /// time, is later than lastSyncTime, so a flagged record changed at or before the last sync
        /// is left out. For example, with LastSync at 10:00, a flagged record modified at 10:05 is
        /// sent and one modified at 09:55 is not.
        /// </summary>
        private DMS.Models.DMSDataSync GetDataToSync(UserRecord currentUser, DateTime lastSyncTime)
        {
            var devicesToSync = _deviceRepository.GetList();
            var cycleSetupToSync = _cycleSetupRepository.GetList();
            var testsToSync = _testRepository.GetList();
            var symptomsToSync = _symptomRepository.GetList();

            IList<DeviceRecord> deviceRecordsToSync = devicesToSync
                .Where(d => d.IsModified && d.Modified.LocalDateTime > lastSyncTime)
                .OrderBy(d => d.IsModified)
                .ToList();

            IList<CycleSetupRecord> cycleSetupRecordsToSync = cycleSetupToSync
                .Where(d => d.IsModified && d.Modified.LocalDateTime > lastSyncTime)
                .OrderBy(d => d.IsModified)
                .ToList();

            IList<TestRecord> testRecordsToSync = testsToSync
                .Where(d => d.IsModified && d.Modified.LocalDateTime > lastSyncTime)
                .OrderBy(d => d.IsModified)
                .ToList();

            IList<SymptomRecord> symptomRecordsToSync = symptomsToSync
                .Where(d => d.IsModified && d.Modified.LocalDateTime > lastSyncTime)
                .OrderBy(d => d.IsModified)
                .ToList();

            // The payload starts with empty lists, which the loops below fill with store-format
            // conversions. It also carries the user's last transaction number, the user id parsed
            // as a Guid, and the phone details. A UserId that is not a valid GUID string makes the
            // Guid constructor throw.
            DMS.Models.DMSDataSync dataToSync = new DMS.Models.DMSDataSync(

                 new List<DMS.Models.TestRecord>(),
                 new List<DMS.Models.SymptomRecord>(),
                 new List<DMS.Models.DeviceRecord>(),
                 new List<DMS.Models.CycleSetupRecord>(),

                 null,
                 null,
                 null)
                {
                    LastSyncSTN = currentUser.TransactionNumber,
                    UserId = new Guid(currentUser.UserId),


                    Phone = _appValues.GetPhoneDetails().ConvertToDMSPhoneType()
                };

            foreach (Models.DeviceRecord deviceToSync in deviceRecordsToSync)
            {
                dataToSync.DeviceRecords.Add(deviceToSync.ConvertToStoreRecord());
            }

            foreach (Models.CycleSetupRecord cycleToSync in cycleSetupRecordsToSync)
            {
                dataToSync.CycleSetupRecords.Add(cycleToSync.ConvertToStoreRecord());
            }

            foreach (Models.TestRecord testToSync in testRecordsToSync)
            {
                dataToSync.TestRecords.Add(testToSync.ConvertToStoreRecord());
            }

            foreach (Models.SymptomRecord symptomToSync in symptomRecordsToSync)
            {
                dataToSync.SymptomRecords.Add(symptomToSync.ConvertToStoreRecord());
            }

            return dataToSync;
        }

        private UserRecord GetCurrentUser()
        {
            // Reads the user from app values on each call, so a sync uses whoever is current when
            // it starts.
            return _appValues.CurrentUser;
        }
    }
}
