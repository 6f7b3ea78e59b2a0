/*
 * Posts reminders on Android through the application context. The immediate Show ensures that the
 * reminders channel exists, then posts a notification that opens the splash screen on tap. The
 * timed Show serializes title, body and id to XML and sets an exact wake-up alarm whose broadcast
 * carries it. Matching is by id, so reusing an id replaces the earlier notification or alarm.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using DalveVel.Android.BroadcastReceivers;
using DalveVel.Core.Services;

namespace DalveVel.Android.Platform_Specific
{
    /// <summary>
    /// Local notifications: shown at once through the notification manager, or at a set time
    /// through an alarm that hands the notification (as XML) to ScheduledAlarmHandler, which shows
    /// it. The id addresses both the notification and its alarm.
    /// </summary>
    public class AndroidLocalNotificationService : ILocalNotificationService
    {
        private const string ChannelId = "DalveVelReminders";

        private static Context Context => Application.Context;

        public void Show(string title, string body, int id = 0)
        {
            var manager = (NotificationManager)Context.GetSystemService(Context.NotificationService);
            // Channels exist only from API 26; creating the same channel again keeps the existing
            // one.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                manager.CreateNotificationChannel(new NotificationChannel(ChannelId, "Reminders", NotificationImportance.Default));
            }
            var openApp = PendingIntent.GetActivity(Context, id, new Intent(Context, typeof(SplashScreen)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            var notification = new NotificationCompat.Builder(Context, ChannelId)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetSmallIcon(Resource.Drawable.app_high_res_icon_512x512)
                .SetAutoCancel(true)
                .SetContentIntent(openApp)
                .Build();
            // Every call without an id uses 0, and so replaces the previous such notification.
            manager.Notify(id, notification);
        }

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            var notification = new LocalNotification { Title = title, Body = body, Id = id };
            var writer = new StringWriter();
            new XmlSerializer(typeof(LocalNotification)).Serialize(writer, notification);
            var intent = new Intent(Context, typeof(ScheduledAlarmHandler)).PutExtra(ScheduledAlarmHandler.LocalNotificationKey, writer.ToString());
            var alarm = PendingIntent.GetBroadcast(Context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            // ToUniversalTime treats a DateTime of Unspecified kind as local time; the alarm takes
            // Unix milliseconds, e.g. one second past the epoch gives 1000.
            var triggerAt = new DateTimeOffset(notifyTime.ToUniversalTime()).ToUnixTimeMilliseconds();
            // RtcWakeup wakes the device and AllowWhileIdle lets the alarm fire in Doze; an alarm
            // set with a matching pending intent replaces the old one.
            AlarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, triggerAt, alarm);
        }

        public void Cancel(int id)
        {
            // Intent matching ignores extras, so this bare intent with the same request code finds
            // the alarm set by the timed Show.
            var alarm = PendingIntent.GetBroadcast(Context, id, new Intent(Context, typeof(ScheduledAlarmHandler)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            AlarmManager.Cancel(alarm);
            ((NotificationManager)Context.GetSystemService(Context.NotificationService)).Cancel(id);
        }

        /// <summary>Android keeps no badge count of its own for the app.</summary>
        public void ClearBadgeNumbers()
        {
        }

        /// <summary>
        /// Removes only posted notifications; alarms already set still fire.
        /// </summary>
        public Task ClearAllNotifications()
        {
            ((NotificationManager)Context.GetSystemService(Context.NotificationService)).CancelAll();
            return Task.CompletedTask;
        }

        private static AlarmManager AlarmManager => (AlarmManager)Context.GetSystemService(Context.AlarmService);

        /// <summary>What an alarm carries to ScheduledAlarmHandler.</summary>
        public class LocalNotification
        {
            /// <summary>
            /// XmlSerializer needs public read-write properties and a parameterless constructor, so
            /// these must stay settable.
            /// </summary>
            public string Title { get; set; }
            public string Body { get; set; }
            public int Id { get; set; }
        }
    }
}
