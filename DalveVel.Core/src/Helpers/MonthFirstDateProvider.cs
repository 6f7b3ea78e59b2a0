namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Formats a date month first, e.g. "March 14", or "Mar 14" with the short month.
    /// </summary>
    public class MonthFirstDateProvider : BaseDateProvider
    {
        public MonthFirstDateProvider(bool useShortMonth) : base(useShortMonth)
        {
        }

        protected override string DateFormat => MonthFormat + " d";
    }
}
