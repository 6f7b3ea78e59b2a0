// Stands in for the Android platform: Android.App.TimePickerDialog. The time is shown in an editable field ("HH:mm");
// OK hands the time in that field to the callback.
using System;
using System.Globalization;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class TimePickerDialog : AlertDialog
    {
        readonly EditText _time;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _time = new EditText(context) { Text = $"{hourOfDay:00}:{minute:00}" };
            CustomView = _time;
            SetButton(DialogButtonType.Positive, "OK", (s, e) =>
            {
                var time = TimeSpan.ParseExact(_time.Text.Trim(), "h\\:mm", CultureInfo.InvariantCulture);
                callBack?.Invoke(this, new TimeSetEventArgs(time.Hours, time.Minutes));
            });
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
