/*
 * Error and ErrorOccured share 4, and None and Empty share -1. Pregnant and Invalid follow Error
 * as 5 and 6.
 */
namespace DalveVel.Core.Models
{
    public enum TestResultEnum
    {
        None = -1,
        CorruptedTestResult = -2,
        Low = 1,
        High,
        Peak,
        Missed = 0,
        Error = 4,
        Pregnant,
        Invalid,
        ErrorOccured = Error,
        Empty = None,
    }
}
