using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // The first setup saves the last period (with its period day) and then the cycle length: one cycle
    // setup record results, and the calendar shows the period day as the start of that cycle.
    [Collection(nameof(Phone))]
    public class ProfileTests
    {
        [Fact]
        public void LastPeriodAndCycleLengthMakeOneCycleThatTheCalendarShows()
        {
            Phone.Start("http://127.0.0.1:9/");
            Phone.SignIn();
            var start = SystemDate.Today.AddDays(-10).AddHours(12);
            var dayNo = start.ConvertDateToDayNumber();
            var profile = Mvx.IoCProvider.Resolve<IProfileService>();
            Assert.True(profile.SaveLastPeriod(start, new SymptomRecord(dayNo, SymptomRecordTypesEnum.Medium, false, SymptomRecordPregnancyTypesEnum.None, "user-1")));
            Assert.True(profile.SaveCycleLength(30, 1));

            var algo = Mvx.IoCProvider.Resolve<IAlgoService>();
            var cycle = Assert.Single(algo.DataProvider.GetAllCycleSetupForUser("user-1"));
            Assert.Equal((start.Date, dayNo, 30, 1, true), (cycle.StartDate.Date, cycle.StartDayNo, cycle.CycleLength, cycle.Source, cycle.IsModified));

            algo.UpdateDayRecords();
            var calendar = Mvx.IoCProvider.Resolve<ICalendarHandler>();
            var cell = (CalendarResultsDataItemViewModel)calendar.GetCalendarResultDataItem(start);
            Assert.Equal((SymptomRecordTypesEnum.Medium, start.Date), (cell.DataModel.BleedEvent, cell.DataModel.CycleStartDate.Date));
        }
    }
}
