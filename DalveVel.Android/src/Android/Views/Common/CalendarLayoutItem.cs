/*
 * Member-less marker types that tell calendar month-header rows apart from week rows.
 */
namespace DalveVel.Android.Views.Common
{
    public abstract class CalendarLayoutItem
    {
    }

    public class MonthHeaderItem : CalendarLayoutItem
    { }

    public class WeekLineItem : CalendarLayoutItem
    { }

}
