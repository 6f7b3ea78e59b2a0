using System;
using System.Globalization;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;

namespace DalveVel.Android.Views.Menu
{
    /// <summary>
    /// Time picker dialog for the reminder times. It opens on the initial time and hands the picked
    /// time (on the initial date) to the handler.
    /// </summary>
    public class TimePickerFragment : DialogFragment
    {
        public const string TAG = "TimePickerFragment";

        private Action<DateTime> _timeSelectedHandler;
        private DateTime _initialTime;

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, DateTime initialTime)
        {
            return new TimePickerFragment { _timeSelectedHandler = onTimeSelected, _initialTime = initialTime };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var is24Hour = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
            return new TimePickerDialog(Activity, OnTimeSet, _initialTime.Hour, _initialTime.Minute, is24Hour);
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            _timeSelectedHandler?.Invoke(_initialTime.Date + new TimeSpan(e.HourOfDay, e.Minute, 0));
        }
    }
}
