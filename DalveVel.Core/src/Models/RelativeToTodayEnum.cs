/*
 * Where a date lies relative to today; None is 0 and is the default.
 */
namespace DalveVel.Core.Models
{
    public enum RelativeToTodayEnum
    {  
        None = 0,
        Past,
        On,
        Future,
        Tomorrow,
        Yesterday
    }
}
