/*
 * Turns an encrypted test record read from a holder into a TestRecord plus a validity flag. The
 * bytes are Base64-encoded, decrypted with the current user's id and checked for a two-byte
 * header. Byte 7 is then classified as a test result or an error code. For a good header, it
 * parses a six-byte tick and a power-up count and compares the count with the stored last tick and
 * the caller's count. It then stores the new tick on the device and back-dates the device's UTC
 * time by the elapsed ticks to stamp the record.
 */
namespace DalveVel.Core.Services.Bluetooth
{
    using DalveVel.Core.Localisation;
    using DalveVel.Core.Messages;
    using DalveVel.Core.Models;
    using MvvmCross.Plugin.Messenger;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public class TestRecordDecoder : ITestRecordDecoder
    {
        private readonly ILoginAssistant _loginAssistant;
        private readonly ICoreCryptographyService _dataCryptograhy;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAlertService _alertService;

        public TestRecordDecoder(ILoginAssistant loginAssistant, ICoreCryptographyService dataCryptograhy, IAnalyticsService analyticsService, IAlertService alertService)
        {
            _loginAssistant = loginAssistant;
            _dataCryptograhy = dataCryptograhy;
            _analyticsService = analyticsService;
            _alertService = alertService;

        }

        /// <summary>
        /// Returns a null record with false when the header check fails. Otherwise a record is
        /// always built, and the flag turns false if the power-up counts disagree. timePuc is the
        /// caller's count, which must match the one in the record.
        /// </summary>
        public KeyValuePair<TestRecord, bool> GetTestRecord(byte[] data, DeviceRecord activeDevice, int timePuc)
        {
            bool isValid = true;
            TestRecord testRecord = null;

            // activeDevice must not be null, since its name is read before any other step.
            _analyticsService.LogDiagnostics("TestRecord", new Dictionary<string, string>() { { "GetTestRecord", "Started" }, { "DeviceName", activeDevice.DeviceName } });


            // The Base64 text is both the decryption input and the raw payload stored in the
            // TestRecord.
            string base64 = Convert.ToBase64String(data);

            var userId = _loginAssistant.CurrentUser.UserId;
            // The lowercased id of the logged-in user is passed with the data, so CurrentUser must
            // be set before decoding.
            var decryptData = _dataCryptograhy.DecryptDeviceData(base64, userId.ToLower());

            // A bad header only clears isValid. Byte 7 is still classified and reported in the
            // corrupt-record log.
            if (decryptData[0] != 0x2A || decryptData[1] != 0x05)//Magic number 0x2A, 0x05
            {
                isValid = false;
            }

            //Get the test result form the decrypted data
            var testResult = GetTestResult(decryptData[7]);
            var errorResult = TestErrorEnum.None;

            // Any byte with bit 7 set maps to a result, so an error code is only looked up for
            // bytes below 0x80. For example, 0x93 & 0xB0 = 0x90 gives High with no error lookup.
            if (testResult == TestResultEnum.None)
            {
                errorResult = GetErrorResult(decryptData[7]);
            }

            // A byte that is neither a result nor a known error code is marked ParseError.
            if (testResult == TestResultEnum.None && errorResult == TestErrorEnum.None)
            {
                errorResult = TestErrorEnum.ParseError;
            }
            // Any error forces the result to ErrorOccured, so a record never carries both a result
            // level and an error.
            testResult = errorResult == TestErrorEnum.None ? testResult : TestResultEnum.ErrorOccured;
                      
            
            if (isValid)
            {
                
                // The tick is read from TimestampLSB onward. The same offset feeds the tick array
                // below, whose bytes 6 and 7 hold the power-up count.
                long lastTick = ParseTick(decryptData, BluetoothConsts.TimestampLSB);

                byte[] ticArray = decryptData.Skip(BluetoothConsts.TimestampLSB).Take(BluetoothConsts.TickLength).ToArray();

                // Position 0 of the copied array is TimestampLSB in the record, so TickLength must
                // be at least 8 for the count bytes to exist.
                int timePUC = this.ParsePowerUpCount(ticArray, 0);

                int lastPUC = 0;
                // An all-zero stored LastTick means no earlier tick, so only the caller's count is
                // compared. Otherwise the record's, the stored and the caller's counts must all be
                // equal.
                if (_loginAssistant.CurrentDevice.LastTick.Any(x => x != 0x00))
                {
                    lastPUC = this.ParsePowerUpCount(_loginAssistant.CurrentDevice.LastTick, 0);
                    if (timePUC != lastPUC || timePUC != timePuc || timePuc != lastPUC)
                    {
                        _analyticsService.Log("PUC count Error", null);
                        _alertService.ShowError(CoreText.CT_Alert_HolderIssue_Caption, CoreText.CT_Alert_HolderIssue_Title);
                        // A mismatch shows an alert and clears isValid. The record is still built
                        // and the new tick still stored below.
                        isValid = false;
                        
                    }
                }
                else
                {
                    if (timePUC != timePuc)
                    {
                        _analyticsService.Log("Initial PUC count Error", null);
                        _alertService.ShowError(CoreText.CT_Alert_HolderIssue_Caption, CoreText.CT_Alert_HolderIssue_Title);
                        isValid = false;
                    }
                }

                activeDevice.LastTick = ticArray;

                // ModuleTick minus the record's tick, divided by 1,000,000 with integer division,
                // gives the seconds to subtract from UtcDateTime. For example, a difference of
                // 90,500,000 gives 90.
                var elapsedSeconds = ((Convert.ToInt64(activeDevice.ModuleTick) - lastTick) / 1000000L);
                DateTimeOffset correctedStartTime = activeDevice.UtcDateTime.AddSeconds(-elapsedSeconds);
                var timeStamp = correctedStartTime.ToLocalTime();

                // Rebuilding the DateTime from its fields drops fractions of a second and leaves
                // Kind unspecified, though the values are local time.
                testRecord = new TestRecord(new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second), base64, activeDevice.DeviceId, testResult, (int)errorResult, _loginAssistant.CurrentUser.UserId, lastTick);

                _analyticsService.LogDiagnostics("TestRecord", new Dictionary<string, string>() { { "GetTestRecord", "Complete" }, { "DeviceName", activeDevice.DeviceName },{ "TimeStamp", timeStamp.ToString() },{ "TestResult", testResult.ToString() },{ "ErrorResult", errorResult.ToString() } });

            }
            else
            {
                _analyticsService.LogDiagnostics("TestRecord Corrupt", new Dictionary<string, string>() { { "GetTestRecord", "Corrupt" }, { "DeviceName", activeDevice.DeviceName }, { "TimeStamp", "" }, { "TestResult", testResult.ToString() }, { "ErrorResult", errorResult.ToString() } });
            }
            return new KeyValuePair<TestRecord, bool>(testRecord, isValid);
        }

        private string ModuleTickToString(byte[] lastTick) => lastTick != null ? BitConverter.ToString(lastTick).Replace("-", string.Empty) : "No Module Tick";    

        /// <summary>
        /// Reads six bytes from position as a little-endian number, walking from the highest index
        /// down and shifting left 8 bits each step. For example, bytes 01 02 00 00 00 00 give
        /// 0x0201 = 513.
        /// </summary>
        private long ParseTick(byte[] data, int position)
        {           
            long tick = 0;
            for (int index = position + 5; index >= position; index--)
            {
                tick <<= 8;
                tick += data[index];
            }
            return tick;
        }

        /// <summary>
        /// Little-endian 16-bit value from position+6 (low byte) and position+7 (high byte). For
        /// example, 05 then 01 gives 0x0105 = 261.
        /// </summary>
        private int ParsePowerUpCount(byte[] data, int position) => (data[position + 7] << 8) + data[position + 6];


        //New LH Test Result Values
        private TestResultEnum GetTestResult(byte testResultByte)
        {
            // Masking with 0xB0 keeps bits 7, 5 and 4, so every byte from 0x80 up lands in one of
            // these cases. For example, 0xA7 & 0xB0 = 0xA0 gives Peak, while anything below 0x80
            // gives None.
            switch (testResultByte & 0xB0) //0xB0 for Ovulation Monitor test results
            {
                case 0x80:
                    return TestResultEnum.Low;
                case 0x90:
                    return TestResultEnum.High;
                case 0xB0:
                case 0xA0:
                    return TestResultEnum.Peak;
                default:
                    return TestResultEnum.None;
            }
        }        

        private TestErrorEnum GetErrorResult(byte testResultByte)
        {
            bool notValid = testResultByte < 0x80;
            switch ((TestErrorCodeEnum)testResultByte)
            {
                //Class B - Error as per TMwD
                case TestErrorCodeEnum.FLOW_TOO_SLOW:
                case TestErrorCodeEnum.FLOW_TOO_FAST:
                case TestErrorCodeEnum.STICK_OUT_LH_FLOW_FAIL:
                case TestErrorCodeEnum.STICK_OUT_E3G_FLOW_FAIL:
                case TestErrorCodeEnum.NO_REF_FLOW:
                case TestErrorCodeEnum.STICK_OUT_FDT:
                case TestErrorCodeEnum.LH_TIME_OUT:
                case TestErrorCodeEnum.CTRL_FAIL:
                    return TestErrorEnum.ErrorB;

                //Class C - Reset As Per TMwD
                case TestErrorCodeEnum.LH_MEASURE_OVERFLOW:
                case TestErrorCodeEnum.REF_MEASURE_OVERFLOW:
                case TestErrorCodeEnum.E3G_MEASURE_OVERFLOW:
                case TestErrorCodeEnum.BLE_COMMS_ERROR:
                case TestErrorCodeEnum.T3_M1_OVERFLOW:
                case TestErrorCodeEnum.T3_M8_OVERFLOW:
                case TestErrorCodeEnum.CHECKSUM_ERROR:
                case TestErrorCodeEnum.CALIBRATE_OUT_OF_LIMITS:
                case TestErrorCodeEnum.OVERFLOW_IN_CALIBRATE:
                case TestErrorCodeEnum.RAM_FAIL_CODE:
                    return TestErrorEnum.ErrorC;
                default:
                    // Bytes in neither list are ParseError below 0x80 and None otherwise.
                    // GetTestRecord turns a None from here into ParseError when there is no result
                    // either.
                    if (notValid)//New Test result bit status RFU, but not yet released to User support 
                        return TestErrorEnum.ParseError;

                    return TestErrorEnum.None;
            }
        }
    }
}
