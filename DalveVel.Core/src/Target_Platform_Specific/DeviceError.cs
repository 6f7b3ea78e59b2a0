namespace DalveVel.Core.Target_Platform_Specific
{
    /// <summary>
    /// Kinds of test error, as stored in TestRecord.ErrorTypeId in the order of TestErrorEnum:
    /// none, an error of the test (class B), of the holder (class C), or an unreadable result.
    /// </summary>
    public enum DeviceError
    {
        NONE = 0,
        TEST_ERROR,
        HOLDER_ERROR,
        INVALID
    }
}
