// Jobs of the holder set-up, the profile and the results screens, driven on the stand-in phone (see JobsDevice).
using System;
using DalveVel.Core.Helpers;
using Xunit;

namespace DalveVel.Tests
{
    // One phone at a time: the jobs wait on the app as a user would, and several phones at once slow each other.
    [Collection("Jobs")]
    public class JobsResultsTests
    {
        [Fact]
        public void Set_up_the_holder_search_identify_and_complete()
        {
            using var phone = new JobsDevice();
            phone.CreateAccount();
            // The test has no asserts of its own, so it passes when both helpers run to the end
            // without failing.
            phone.SetUpHolder();
        }

        [Fact]
        public void Disclaimer_last_period_cycle_length_and_all_done()
        {
            using var phone = new JobsDevice();
            phone.CreateAccount();
            phone.SetUpHolder();
            // A last period five days ago makes that day cycle day 1, so today is day 6, shown
            // zero-padded as "06".
            phone.EnterProfile(daysAgo: 5);
            phone.Shows("cycleDayNumber: Text \"06\"", "No test today");
        }

        [Fact]
        public void Today_shows_the_result_downloaded_from_the_holder()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 11);
            // The holder is made to report a high result. The 25-second wait gives the app time to
            // download it before the Today screen is read.
            phone.Do("holder test high", "wait 25");
            phone.Shows("High fertility");
        }

        [Fact]
        public void Calendar_shows_the_downloaded_result()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 12);
            // Twelve days in, the peak result from the holder must show on the tab at index 1.
            phone.Do("holder test peak", "wait 25", "pick sliding_tabs 1");
            phone.Shows("myinfo_predicted_fertility_level: Text \"Peak\"");
            // The tabs stay on the screen on every page, with the help of the page shown.
            phone.Do("tap calendarCompareHelp");
            // Help on tab 1 and on tab 2 shows different descriptions, which ties each help text
            // to the page it was opened from.
            phone.Shows("nextTestDayDescription");
            phone.Do("tap closeButton", "pick sliding_tabs 2", "tap calendarCompareHelp");
            phone.Shows("firstDayPeakDescription");
            phone.Do("tap closeButton", "pick sliding_tabs 0");
            // Back on tab 0, today is day 13 (twelve days after day 1). That page offers neither
            // the help button nor the select-today button.
            phone.Shows("cycleDayNumber: Text \"13\"");
            phone.ShowsNot("calendarCompareHelp");
            phone.ShowsNot("selectTodayButton");
        }

        [Fact]
        public void Compare_shows_the_current_cycle()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 5);
            phone.Do("pick sliding_tabs 2");
            var start = DateTime.Today.AddDays(-5);
            // The first compare row spans the current cycle. It starts five days ago and ends 27
            // days later, which is 28 days inclusive at the default length. Both ends go through
            // ToDate(true) so they match the row's text.
            phone.Shows($"(desc \"Index: 0 DATE_RANGE:{start.ToDate(true)} - {start.AddDays(27).ToDate(true)} ");
        }

        [Fact]
        public void Add_data_records_spotting_sex_and_a_negative_pregnancy_test()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 15);
            phone.Do("tap actionButton");
            phone.Shows("AddDataView");
            // Add data opens on today's date.
            phone.Shows("date: Text \"Today\"");
            // Spotting, sex and a negative pregnancy test are tapped, the view is closed, and the
            // calendar tab must then list spotting and sex. The negative test is not checked on
            // screen.
            phone.Do("tap spotting", "tap sex", "tap negative", "tap addData_closeButton", "pick sliding_tabs 1");
            phone.Shows("Spotting", "Sex");
        }

        [Fact]
        public void Create_cycle_when_a_new_period_starts()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 25);
            // The calendar column is today's day of week (Sunday is 0), so the tap lands on today.
            // A medium period on day 26 gives a 25-day cycle, 3 days off 28, which is within 5
            // days of the average.
            phone.Do("tap actionButton", $"pick calendar {(int)DateTime.Today.DayOfWeek}", "tap mediumPeriod");
            phone.Shows("CreateCycleView", "within 5 days of the average");
            phone.Do("tap UseDefaultRadioButton", "tap okButton", "tap addData_closeButton");
            // Keeping the default and closing starts a new cycle, so today becomes day "01".
            phone.Shows("cycleDayNumber: Text \"01\"");
        }

        [Fact]
        public void Delete_cycle_by_removing_its_first_period_day()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 0);
            // With the last period starting today, a period tapped on today hits the cycle's first
            // period day, so the app offers to delete the cycle instead of creating one.
            phone.Do("tap actionButton", $"pick calendar {(int)DateTime.Today.DayOfWeek}", "tap mediumPeriod");
            phone.Shows("DeleteCycleView");
            phone.Do("tap okDeleteButton");
            phone.Shows("Cycle information missing");
        }
    }
}
