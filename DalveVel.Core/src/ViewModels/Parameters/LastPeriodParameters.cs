/*
 * Adds a start date, a day count and the UseWait and UseDefault flags to the shared navigation
 * flags.
 */
using System;

namespace DalveVel.Core.ViewModels.Parameters
{
    public class LastPeriodParameters : NavigationParameters
    {
        public DateTime StartDate { get; set; }
        public bool UseWait { get; set; }
        public bool UseDefault { get; set; }
        public int Days { get; set; }

    }
}
