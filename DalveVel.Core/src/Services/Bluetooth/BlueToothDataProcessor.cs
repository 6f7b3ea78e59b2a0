/*
 * Turns Bluetooth module response packets into device and test records saved through the algorithm
 * data provider, then syncs with the cloud and notifies listeners. For a module time response,
 * ProcessGetModuleTickResponseAsync first resolves the device record from the earlier device-ID
 * response, replacing an active record whose Id does not match. It then parses the tick and
 * power-up count and checks that count inside a transaction. The count stays in _timePuc for
 * ProcessTestData to hand to the test record decoder, so the time response must be handled before
 * test data or the decoder gets zero. No-data and timestamp-error replies stamp LastSync, sync and
 * publish TestRecordsCompleteMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;


namespace DalveVel.Core.Services.Bluetooth
{
    public class BlueToothDataProcessor : IBluetoothDataProcessor
    {
        private readonly IAlgorithmDataProvider _algorithmDataProvider;
        private readonly ILoginAssistant _loginAssistant;
        private readonly ITestRecordDecoder _testRecordDecoder;
        private readonly IAnalyticsService _analyticsService;
        private readonly IDataSyncService _dataSyncService;
        private readonly IAlertService _alertService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Power-up count from the last time response processed, taken from bytes 8 and 9 of that
        /// packet. It stays zero until one has been parsed and is shared across calls on this
        /// instance.
        /// </summary>
        private int _timePuc;

        public BlueToothDataProcessor(IAlgorithmDataProvider algorithmDataProvider, ILoginAssistant loginAssistant, ITestRecordDecoder testRecordDecoder, IAnalyticsService analyticsService, IMvxSupport mvxSupport, IDataSyncService dataSyncService, IAlertService alertService)
        {
            _algorithmDataProvider = algorithmDataProvider;
            _loginAssistant = loginAssistant;
            _testRecordDecoder = testRecordDecoder;
            _analyticsService = analyticsService;
            _dataSyncService = dataSyncService;
            _alertService = alertService;
            _messenger = mvxSupport.Messenger;
        }

        /// <summary>
        /// Needs deviceResponses to hold the device-ID response under device.Name; a missing key
        /// throws and, like other failures here, is logged and rethrown. Returns the saved LastTick
        /// when the check passes. Returns null when the power-up count mismatches or no device
        /// record could be obtained.
        /// </summary>
        public async Task<byte[]> ProcessGetModuleTickResponseAsync(byte[] response, IDevice device, Dictionary<string, byte[]> deviceResponses)
        {
            try
            {
                // Runs on every call, even when an active record for this name exists, so a
                // mismatched active record is already disabled by the time the list is read below.
                var newDevice = CreateDeviceFromDeviceId(deviceResponses[device.Name], response, device);

                var devices = _algorithmDataProvider.GetDeviceList();
                // Matches by BLE name first, then takes the first active record. Otherwise it
                // falls back to the record from CreateDeviceFromDeviceId, which can be null when
                // that step failed.
                var currentDevice = devices.Where(d => d.DeviceName == device.Name).FirstOrDefault(d => d.IsActive);

                if (currentDevice == null)
                {
                    currentDevice = newDevice;
                }

                // With ModuleTime = 2, the tick is bytes 2 to 7 and the power-up count is bytes 8
                // and 9 of the time response.
                var currentTick = ParseTick(response, BluetoothConsts.ModuleTime);
                _timePuc = ParsePowerUpCount(response, BluetoothConsts.ModuleTime);

                if (currentDevice != null)
                {
                    try
                    {
                        // The transaction covers the record save inside UpdateModuleTick; an Error
                        // result rolls it back and any other result commits.
                        _algorithmDataProvider.Connection.BeginTransaction();
                        var check = await UpdateModuleTick(currentDevice, currentTick, response);
                        if (check != ModuleUpdateType.Error)
                        {
                            _algorithmDataProvider.Connection.Commit();
                            return currentDevice.LastTick;
                        }
                        else
                        {
                            _algorithmDataProvider.Connection.Rollback();
                            return null;
                        }
                    }
                    catch (Exception e)
                    {
                        _algorithmDataProvider.Connection.Rollback();
                        _analyticsService.Error(e);
                        throw;
                    }
                }
                else
                {
                    _analyticsService.LogDiagnostics("Module Tick response with no Current Device", null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Decodes the hex ID from the device-ID response and compares it with the first active
        /// record in the whole list, not filtered by name. A match is saved again and returned. A
        /// mismatch disables that record and creates a new one, and with no active record or no
        /// list a new one is created. Errors are logged, not rethrown, and the result is whatever
        /// deviceToReturn held at that moment. So a failed replacement returns the old active
        /// record, and a failed creation with none returns null.
        /// </summary>
        private DeviceRecord CreateDeviceFromDeviceId(byte[] response, byte[] timeResponse, IDevice device)
        {
            DeviceRecord deviceToReturn = null;

            try
            {
                var deviceId = DecodeDeviceId(response);

                var devices = _algorithmDataProvider.GetDeviceList();

                if(devices != null)
                {
                    deviceToReturn = devices.FirstOrDefault(d => d.IsActive);

                    if (deviceToReturn != null)
                    {
                        var activeDeviceReallyExists = false;
                        if (!string.IsNullOrEmpty(deviceId))
                        {
                            // A substring test, so the stored Id only needs to contain the
                            // lowercase hex ID somewhere.
                            activeDeviceReallyExists = deviceToReturn.Id.Contains(deviceId);
                        }

                        if (!activeDeviceReallyExists)
                        {
                            DisableDevice(deviceToReturn);
                            deviceToReturn = CreateNewDevice(device, deviceId, response, timeResponse);
                        }
                        else
                        {
                            // TransactionLock.Lock stops this transaction from interleaving with
                            // the other locked transactions in this class.
                            lock (TransactionLock.Lock)
                            {
                                try
                                {
                                    _algorithmDataProvider.Connection.BeginTransaction();
                                    _algorithmDataProvider.UpdateDeviceRecord(deviceToReturn);
                                    _algorithmDataProvider.Connection.Commit();
                                }
                                catch (Exception ex)
                                {
                                    _algorithmDataProvider.Connection.Rollback();
                                    _analyticsService.Error(ex);
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            deviceToReturn = CreateNewDevice(device, deviceId, response, timeResponse);
                        }
                        catch (Exception ex)
                        {
                            _analyticsService.Error(ex);
                        }
                    }
                }
                else
                {
                    try
                    {
                        deviceToReturn = CreateNewDevice(device, deviceId, response, timeResponse);
                    }
                    catch (Exception ex)
                    {
                        _analyticsService.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
            }

            return deviceToReturn;
        }

        /// <summary>
        /// Clears IsActive and saves it in its own locked transaction. The rethrow keeps
        /// CreateDeviceFromDeviceId from creating a replacement.
        /// </summary>
        private void DisableDevice(DeviceRecord currentDevice)
        {
            lock (TransactionLock.Lock)
            {
                try
                {
                    _algorithmDataProvider.Connection.BeginTransaction();
                    currentDevice.IsActive = false;
                    _algorithmDataProvider.UpdateDeviceRecord(currentDevice);
                    _algorithmDataProvider.Connection.Commit();
                }
                catch (Exception ex)
                {
                    _algorithmDataProvider.Connection.Rollback();
                    _analyticsService.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a record from the current user's id (null when nobody is logged in), the decoded
        /// ID and the BLE name. The fourth argument is the module tick parsed from the time
        /// response, written as decimal text. Failures are rolled back, logged and rethrown.
        /// </summary>
        private DeviceRecord CreateNewDevice(IDevice device, string decodedDeviceId, byte[] response, byte[] timeResponse)
        {
            lock (TransactionLock.Lock)
            {
                try
                {
                    _algorithmDataProvider.Connection.BeginTransaction();
                    
                    var name = device.Name;
                    var deviceIdString = ParseTick(timeResponse, BluetoothConsts.ModuleTime).ToString();
                    UserRecord currentUser = _loginAssistant.CurrentUser;
                    DeviceRecord currentDevice = new DeviceRecord(currentUser?.UserId, decodedDeviceId, name, deviceIdString);

                    _algorithmDataProvider.InsertOrUpdateDeviceRecord(currentDevice);
                    _algorithmDataProvider.Connection.Commit();
                    return currentDevice;
                }
                catch (Exception ex)
                {
                    _algorithmDataProvider.Connection.Rollback();
                    _analyticsService.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the stored LastTick from the login assistant's current device, not from
        /// currentDevice. Example: stored bytes 6 and 7 = 0x03, 0x00 give count 3, and response
        /// bytes 8 and 9 = 0x04, 0x00 give 4, so an alert is shown and Error is returned without
        /// saving.
        /// </summary>
        private async Task<ModuleUpdateType> UpdateModuleTick(DeviceRecord currentDevice, long currentTick, byte[] response)
        {
            var updated = ModuleUpdateType.NotRequired;

            if (currentDevice.HasTick())
            {
                var existingTick = _loginAssistant.CurrentDevice.LastTick;
                // An all-zero LastTick, as written below or by ResetLastTickCount, skips the
                // power-up check entirely.
                if (existingTick.Any(x => x != 0))
                {
                    var puc = ParsePowerUpCount(response, BluetoothConsts.ModuleTime);
                    if (puc != ParsePowerUpCount(_loginAssistant.CurrentDevice.LastTick, 0))
                    {
                        await _alertService.ShowError(CoreText.CT_Alert_HolderIssue_Caption,
                            CoreText.CT_Alert_HolderIssue_Title, null);
                        return ModuleUpdateType.Error;
                    }
                }
            }
            else
            {
                // When HasTick() is false, this stores the tick as decimal text, the current UTC
                // time and an all-zero eight-byte LastTick. Later calls then skip the power-up
                // check until LastTick holds non-zero bytes.
                currentDevice.ModuleTick = currentTick.ToString();
                currentDevice.UtcDateTime = DateTimeOffset.UtcNow;
                currentDevice.LastTick = new byte[8];
                updated = ModuleUpdateType.Updated;
            }
            // Reached for both Updated and NotRequired, so the record is saved even when nothing
            // changed here.
            _algorithmDataProvider.UpdateDeviceRecord(currentDevice);
            return updated;
        }

        /// <summary>
        /// Only the active record with this BLE name gets LastSync stamped. It always returns true,
        /// because failures in the save or the sync are only logged.
        /// </summary>
        public async Task<bool> ProcessGetTestRecordNoDataAsync(byte[] response, IDevice device)
        {
            try
            {
                var activeDevice = _algorithmDataProvider.GetDeviceList().Where(d => d.DeviceName == device.Name).FirstOrDefault(d => d.IsActive);
                if (activeDevice != null)
                {
                    activeDevice.LastSync = SystemDate.Now;
                    _algorithmDataProvider.UpdateDeviceRecord(activeDevice);
                }
                await SynchroniseAndPublish();
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
            }
            return true;
        }

        /// <summary>
        /// Publishes only after the cloud sync completes; if the sync throws, nothing is published
        /// and the exception reaches the caller. Because of ConfigureAwait(false), the publish may
        /// run on a thread-pool thread.
        /// </summary>
        public async Task<bool> SynchroniseAndPublish()
        {
            await _dataSyncService.SyncDataWithCloudAsync(true).ConfigureAwait(false);
            _messenger.Publish(new TestRecordsCompleteMessage(this));
            return true;
        }

        /// <summary>
        /// Same flow as the no-data case, plus an all-zero LastTick, which makes the next
        /// UpdateModuleTick skip the power-up check. Always returns true.
        /// </summary>
        public async Task<bool> ProcessDatabaseTimestampErrorAsync(byte[] response, IDevice device)
        {
            try
            {
                var activeDevice = _algorithmDataProvider.GetDeviceList().Where(d => d.DeviceName == device.Name).FirstOrDefault(d => d.IsActive);
                if (activeDevice != null)
                {
                    activeDevice.LastTick = ResetLastTickCount();
                    activeDevice.LastSync = SystemDate.Now;
                    _algorithmDataProvider.UpdateDeviceRecord(activeDevice);
                }
                await _dataSyncService.SyncDataWithCloudAsync(true).ConfigureAwait(false);
                _messenger.Publish(new TestRecordsCompleteMessage(this));
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
            }
            return true;
        }

        private byte[] ResetLastTickCount()
        {
            return new byte[8];
        }

        /// <summary>
        /// Finds the active record of the logged-in user, not matched by BLE name, and decodes
        /// using the count held in _timePuc. The test record save and the device save each catch
        /// their own errors, so the later steps still run. Returns the device and true only when
        /// decoding succeeds. Otherwise it returns null and false, including when no user is logged
        /// in and the lookup throws.
        /// </summary>
        public KeyValuePair<DeviceRecord, bool> ProcessTestData(byte[] data)
        {
            try
            {
                var activeDevice = _algorithmDataProvider.GetDeviceRecord(d => d.IsActive && d.UserId == _loginAssistant.CurrentUser.UserId);
                if (activeDevice != null)
                {
                    var result = _testRecordDecoder.GetTestRecord(data, activeDevice, _timePuc);
                    if (result.Value)
                    {
                        try
                        {
                            _algorithmDataProvider.InsertOrUpdateTestRecord(result.Key);
                        }
                        catch (Exception ex)
                        {
                            _analyticsService.Error(ex);
                        }

                        try
                        {
                            _algorithmDataProvider.UpdateDeviceRecord(activeDevice);
                        }
                        catch (Exception ex)
                        {
                            _analyticsService.Error(ex);
                        }

                        AddSecondPeak(result.Key.TestTypeId, result.Key.DateTime, activeDevice);

                        return new KeyValuePair<DeviceRecord, bool>(activeDevice, true);
                    }
                }
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            return new KeyValuePair<DeviceRecord, bool>(null, false);
        }

        /// <summary>
        /// For Peak results only, adds a second Peak record one day later with the new date's
        /// ticks. The date keeps whole seconds and drops the offset, so 12:00:05.7 becomes 12:00:05
        /// on the next day.
        /// </summary>
        private void AddSecondPeak(TestResultEnum testResult, DateTimeOffset timeStamp, DeviceRecord activeDevice)
        {
            if (testResult == TestResultEnum.Peak)
            {
                var newTestDate = new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second).AddDays(1);
                var tick = newTestDate.Ticks;
                var newTestRecord = new TestRecord(newTestDate, "", activeDevice.DeviceId, TestResultEnum.Peak, 0, _loginAssistant.CurrentUser.UserId, tick);
                try
                {
                    _algorithmDataProvider.InsertOrUpdateTestRecord(newTestRecord);
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                }
            }
        }

        /// <summary>
        /// Reads six bytes little-endian from position to position + 5, so data[position] is the
        /// lowest byte. Example: bytes 2 to 7 = 01 02 00 00 00 00 give 0x0201 = 513.
        /// </summary>
        private long ParseTick(byte[] data, int position)
        {
            long tickValue = 0;
            for (int i = position + 5; i >= position; i--)
            {
                tickValue = (tickValue << 8) + data[i];
            }

            return tickValue;
        }

        /// <summary>
        /// Builds a little-endian 16-bit value from position + 6 (low byte) and position + 7 (high
        /// byte): 0x05, 0x01 gives 0x0105 = 261. A packet that is too short throws, which is logged
        /// and rethrown.
        /// </summary>
        private int ParsePowerUpCount(byte[] data, int position)
        {
            try
            {
                return (data[position + 7] << 8) + data[position + 6];
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Formats bytes 2 to 7 as two-digit hex and lowercases the result, always 12 characters;
        /// 0xAB, 0x01 at the start give "ab01". A packet shorter than eight bytes throws after
        /// logging.
        /// </summary>
        public string DecodeDeviceId(byte[] data)
        {
            try
            {
                var stringToReturn = "";
                var start = 2;
                for (int i = start; i < start + 6; i++)
                {
                    stringToReturn += data[i].ToString("X2");
                }
                return stringToReturn.ToLower();
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// True when byte 1 is 0x01; a null response throws and is logged and rethrown.
        /// Task.FromResult only wraps the value, so this completes synchronously.
        /// </summary>
        public async Task<bool> ProcessIndicationEnabledResponseAsync(byte[] response, IDevice device)
        {
            try
            {
                if (device != null && response.Length > 1 && response[1] == 0x01)
                {
                    return await Task.FromResult(true);
                }
                else
                    return await Task.FromResult(false);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Accepts only 0x12 in byte 1, the value of ResponseCodes.WriteUserIdSuccess. Any other
        /// status, or a null device, gives false.
        /// </summary>
        public async Task<bool> ProcessSetUserIdResponseAsync(byte[] response, IDevice device)
        {
            if (device != null && response.Length > 1 && response[1] == 0x12)
            {
                return await Task.FromResult(true);
            }
            else
                return await Task.FromResult(false);
        }

        /// <summary>
        /// Returns the decoded ID when byte 1 is 0x01, otherwise an empty string.
        /// </summary>
        public async Task<string> ProcessGetDeviceIdResponseAsync(byte[] response, IDevice device)
        {
            if (device != null && response.Length > 1 && response[1] == 0x01)
            {
                return await Task.FromResult(DecodeDeviceId(response));
            }
            else
                return await Task.FromResult(string.Empty);
        }
    }
}
