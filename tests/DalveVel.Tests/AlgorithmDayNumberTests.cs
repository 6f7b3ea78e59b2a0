using System;
using DalveVel.Core.Services.Algorithm;
using Xunit;

namespace DalveVel.Tests
{
    // The algorithm keeps every day as a whole-day number since 1970; results and cycles are stored so.
    public class AlgorithmDayNumberTests
    {
        [Fact]
        public void DayNumbersRoundTripAndDropTheTimeOfDay()
        {
            Assert.Equal(10, new DateTime(1970, 1, 11).ConvertDateToDayNumber());
            Assert.Equal(1, new DateTime(1970, 1, 2, 23, 0, 0).ConvertDateToDayNumber());
            var day = new DateTime(2026, 3, 14);
            Assert.Equal(day, day.ConvertDateToDayNumber().ConvertDayNumberToDate());
        }
    }
}
