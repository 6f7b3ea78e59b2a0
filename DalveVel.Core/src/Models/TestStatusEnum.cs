/*
 * Numbering starts at 1, so default(TestStatusEnum) is 0, which has no name.
 */
namespace DalveVel.Core.Models
{
    public enum TestStatusEnum
    {
        Unknown = 1,
        BeforeTestRange,
        DayBeforeFirstTest,
        InsideTestRange,
        ExtendedTestRange,
        AfterTestRange,
    }
}
