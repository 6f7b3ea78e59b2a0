// Jobs of the main menu, driven on the stand-in phone (see JobsDevice).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DalveVel.Tests
{
    // One phone at a time: the jobs wait on the app as a user would, and several phones at once slow each other.
    [Collection("Jobs")]
    public class JobsMenuTests
    {
        /// <summary>
        /// Onboarding five days back must show a 28-day cycle and a last period dated today minus
        /// five, formatted as the full month name, a comma and a two-digit day.
        /// </summary>
        [Fact]
        public void My_cycle_information_shows_the_last_period_and_cycle_length()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 5);
            phone.Menu("My cycle");
            phone.Shows("MyCycleInformationView", "28 days", DateTime.Today.AddDays(-5).ToString("MMMM, dd"));
            // Changing the length follows the drop-down path: open the description, open the list,
            // check thirty, select, then confirm with the next button. The screen must then read
            // 30 days.
            phone.Do("tap currentCycleDescriptionText", "tap button_drop", "tap thirty", "tap selectButton", "tap cyclelength_next");
            phone.Shows("MyCycleInformationView", "currentCycleDescriptionText: Text \"30 days\"");
        }

        [Fact]
        public void My_holder_shows_its_id_and_how_to_sync()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("My holder");
            phone.Shows("MyHolderView", "DV1D4A07");
            phone.Do("tap howToSyncButton");
            phone.Shows("HowToSyncView");
        }

        [Fact]
        public void Test_reminder_sets_an_alarm_that_is_kept_across_a_reboot_and_shows_its_notification()
        {
            using var phone = new JobsDevice();
            phone.Onboard(daysAgo: 3);
            phone.Menu("Set/Modify test notifications");
            // Turning the day switch on and leaving the screen makes the scheduled alarms appear
            // in the screen text.
            phone.Do("tap daySwitch", "back");
            // Each match keeps the whole "alarm yyyy-MM-dd HH:mm" string, prefix included, so the
            // same strings can be looked for again after the reboot.
            var alarms = Regex.Matches(phone.Screen, @"alarm (\d{4}-\d\d-\d\d \d\d:\d\d)").Select(m => m.Value).ToList();
            Assert.NotEmpty(alarms);
            phone.Do("reboot");
            // Every alarm seen before the reboot must still be listed, character for character.
            phone.Shows(alarms.ToArray());
            var due = DateTime.Parse(alarms[0].Substring("alarm ".Length));
            // The wait is the whole seconds left until the first alarm, plus one, so it ends just
            // after the alarm is due. For example, 90.4 s left gives "wait 91".
            phone.Do($"wait {(int)(due - DateTime.Now).TotalSeconds + 1}");
            phone.Shows("notification", "Today is a test day");
        }

        [Fact]
        public void Instructions_QandA_terms_and_contact_helpline_pages()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("Instructions for use");
            phone.Do("tap howtousevideobutton");
            // Each help page is only checked to open a web page on the loopback server. The two
            // backs leave both the web page and the screen that led to it before the next menu
            // choice.
            phone.Shows("HowToUseView", "WebPage \"http://127.0.0.1");
            phone.Do("back", "back");
            phone.Menu("Q&A");
            phone.Do("tap AppInformation");
            phone.Shows("WebContentView", "WebPage \"http://127.0.0.1");
            phone.Do("back", "back");
            phone.Menu("Terms of use");
            phone.Do("tap termsButton");
            phone.Shows("WebContentView", "WebPage \"http://127.0.0.1");
            phone.Do("back", "back");
            phone.Menu("Contact the Altatra Careline");
            phone.Shows("ContactHelplineView", "0000 000 0000");
        }

        [Fact]
        public void Update_account_syncs_now_and_shows_the_time()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("Update my account");
            // No dialog may appear during the update. After one second the label must carry
            // today's date in dd MMM yyyy form.
            phone.ShowsNot("== dialog");
            phone.Do("wait 1");
            phone.Shows("\"Last updated " + DateTime.Now.ToString("dd MMM yyyy"));
        }
    }
}
