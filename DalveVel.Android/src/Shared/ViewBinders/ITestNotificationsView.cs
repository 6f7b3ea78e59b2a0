/*
 * Exposes two parallel reminder sets, one for the day and one for the day before, each with
 * titles, a time label, a message edit field, a remaining-characters label, an on/off switch, and
 * frequency and message layouts.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ITestNotificationsView : ICommonView
    {
        TextView DayTitle { get; }
        TextView DayReminderMessageTitle { get; }
        TextView DayBeforeTitle { get; }
        TextView DayBeforeReminderMessageTitle { get; }
        TextView DayTimeTitle { get; }
        EditText DayEditMessage { get; }
        TextView DayBeforeTimeTitle { get; }
        EditText DayBeforeEditMessage { get; }
        TextView DayTime { get; }
        TextView DayBeforeTime { get; }
        Switch DaySwitch { get; }
        Switch DayBeforeSwitch { get; }
        LinearLayout DayFrequencyLayout { get; }
        LinearLayout DayMessageLayout { get; }
        LinearLayout DayBeforeFrequencyLayout { get; }
        LinearLayout DayBeforeMessageLayout { get; }
        TextView DayBeforeRemainingCharacters { get; }
        TextView DayRemainingCharacters { get; }
        /// <summary>
        /// Read-write flags for each reminder, holding whether it is on and whether its time is
        /// shown; implementations must accept assignment as well as reads.
        /// </summary>
        bool DayIsOn { get; set; }
        bool DayShowTime { get; set; }
        bool DayBeforeIsOn { get; set; }
        bool DayBeforeShowTime { get; set; }
    }
}
