/*
 * Position relative to the testing range, from Before = 0 through Unknown = 3.
 */
namespace DalveVel.Core.Models
{
    public enum TestingRangeStatusEnum
    {
        Before = 0,
        Within,
        After,
        Unknown
	}
}
