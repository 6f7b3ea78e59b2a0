/*
 * Which cycle information is missing; UnknownRecentPeriod is 0 and the rest follow in order.
 */
namespace DalveVel.Core.Models
{
    public enum CycleMissingEnum
    {
        UnknownRecentPeriod = 0,
        UnknownCycleLength,
        NoCycleInformation,
        Unknown,
    }
}
