/*
 * Test error codes. Each member has an explicit number, and the list is not in numeric order.
 * Converting a code that is not listed gives a value with no name, which Enum.IsDefined tells
 * apart from listed codes.
 */
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    public enum TestErrorCodeEnum
    {
        RAM_FAIL_CODE = 100
        , LH_TIME_OUT = 64
        , NO_REF_FLOW = 16
        , OVERFLOW_IN_CALIBRATE = 51
        , CALIBRATE_OUT_OF_LIMITS = 17
        , LH_MEASURE_OVERFLOW = 1
        , REF_MEASURE_OVERFLOW = 2
        , E3G_MEASURE_OVERFLOW = 3
        , FLOW_TOO_SLOW = 4
        , FLOW_TOO_FAST = 5
        , BLE_COMMS_ERROR = 6
        , T3_M1_OVERFLOW = 11
        , T3_M8_OVERFLOW = 12
        , STICK_OUT_LH_FLOW_FAIL = 13
        , STICK_OUT_E3G_FLOW_FAIL = 14
        , CHECKSUM_ERROR = 15
        , CTRL_FAIL = 99
        , STICK_OUT_FDT = 19
    }
}
