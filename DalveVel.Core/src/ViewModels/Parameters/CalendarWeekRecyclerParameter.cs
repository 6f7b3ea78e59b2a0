/*
 * Holds a start and end date passed between view models.
 */
using System;

namespace DalveVel.Core.ViewModels.Parameters
{
    public class CalendarWeekRecyclerParameter
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
