// Stands in for the Android platform: the system side of the phone (activity manager, window manager's dialogs, toasts,
// notification shade, alarm manager, broadcasts). The device console program reads it to print the screen and drives it.
// Everything that changes app state runs on the main thread (Android.OS.Looper); the lists here are snapshots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static class Phone
    {
        static readonly object Lock = new object();
        static readonly List<Activity> _activities = new List<Activity>();
        static readonly List<Dialog> _dialogs = new List<Dialog>();
        static readonly List<string> _toasts = new List<string>();
        static readonly Dictionary<int, Notification> _notifications = new Dictionary<int, Notification>();
        static readonly List<NotificationChannel> _channels = new List<NotificationChannel>();
        static readonly List<Intent> _externalIntents = new List<Intent>();
        static readonly List<Alarm> _alarms = new List<Alarm>();

        /// <summary>Raised on the main thread after each lifecycle step of an activity ("Created", "Started", "Resumed", "Paused", "Stopped", "Destroyed").</summary>
        public static event EventHandler<ActivityStateEventArgs> ActivityStateChanged;

        /// <summary>The task's activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (Lock) return _activities.ToList(); } }
        public static Activity TopActivity { get { lock (Lock) return _activities.LastOrDefault(); } }
        /// <summary>Dialogs on screen, oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (Lock) return _dialogs.ToList(); } }
        public static IReadOnlyList<string> Toasts { get { lock (Lock) return _toasts.ToList(); } }
        public static IReadOnlyDictionary<int, Notification> Notifications { get { lock (Lock) return new Dictionary<int, Notification>(_notifications); } }
        public static IReadOnlyList<NotificationChannel> Channels { get { lock (Lock) return _channels.ToList(); } }
        /// <summary>Intents handed to other apps (browser, dialer, settings).</summary>
        public static IReadOnlyList<Intent> ExternalIntents { get { lock (Lock) return _externalIntents.ToList(); } }
        public static IReadOnlyList<Alarm> Alarms { get { lock (Lock) return _alarms.ToList(); } }

        /// <summary>Starts the app as the launcher does: the activity marked MainLauncher in the assembly.</summary>
        public static void LaunchMainActivity(Assembly appAssembly)
        {
            var main = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity with MainLauncher = true in " + appAssembly.GetName().Name);
            StartActivity(Application.Context, new Intent(Application.Context, main).AddFlags(ActivityFlags.NewTask), -1);
        }

        /// <summary>The back key: cancels the top dialog, else the top activity's OnBackPressed.</summary>
        public static void Back() => Post(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null) dialog.OnBackPressed();
            else TopActivity?.OnBackPressed();
        });

        /// <summary>Delivers BOOT_COMPLETED to the receivers that filter for it.</summary>
        public static void Boot() => SendBroadcast(Application.Context, new Intent(Intent.ActionBootCompleted));

        static void Post(Action action) => Looper.MainLooper.Enqueue(action);

        static void Raise(Activity activity, string state) => ActivityStateChanged?.Invoke(null, new ActivityStateEventArgs(activity, state));

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                // An intent with no component is only recorded here, even where one of the app's
                // own activities filters for it. Android resolves such an intent against every app
                // and throws ActivityNotFoundException when nothing matches.
                lock (Lock) _externalIntents.Add(intent);
                return;
            }
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label;
                activity.RequestCode = requestCode;
                activity.CallingActivity = requestCode >= 0 ? from as Activity : null;
                var previous = TopActivity;
                if (previous != null && previous.Resumed) { previous.PerformPause(); Raise(previous, "Paused"); }
                lock (Lock) _activities.Add(activity);
                activity.PerformCreate(null);
                Raise(activity, "Created");
                if (!activity.IsFinishing)
                {
                    activity.PerformStart();
                    Raise(activity, "Started");
                    activity.PerformResume();
                    Raise(activity, "Resumed");
                }
                var clearTask = intent.Flags.HasFlag(ActivityFlags.ClearTask) && intent.Flags.HasFlag(ActivityFlags.NewTask);
                foreach (var old in Activities.Where(a => a != activity && !a.IsDestroyed).Reverse())
                {
                    var noHistory = old.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || old.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true;
                    if (clearTask || (old == previous && noHistory)) Destroy(old);
                    else if (old == previous && !old.Stopped) { old.PerformStop(); Raise(old, "Stopped"); }
                }
            });
        }

        internal static void Finish(Activity activity) => Post(() =>
        {
            if (activity.IsDestroyed) return;
            activity.IsFinishing = true;
            var wasTop = TopActivity == activity;
            if (activity.CallingActivity != null)
            {
                var caller = activity.CallingActivity;
                int code = activity.RequestCode; var result = activity.ResultCode; var data = activity.ResultData;
                caller.PendingResults.Add(() => caller.DeliverResult(code, result, data));
            }
            if (activity.Resumed) { activity.PerformPause(); Raise(activity, "Paused"); }
            lock (Lock) _activities.Remove(activity);
            var next = TopActivity;
            if (wasTop && next != null && !next.Resumed)
            {
                next.PerformStart(); Raise(next, "Started");
                next.PerformResume(); Raise(next, "Resumed");
            }
            Destroy(activity);
        });

        internal static void FinishAffinity(Activity activity) => Post(() =>
        {
            var index = Activities.ToList().IndexOf(activity);
            // Every activity from the bottom of the task up to this one is finished, whatever its
            // affinity. Android's FinishAffinity stops at an activity with another affinity.
            foreach (var a in Activities.Take(index + 1).Reverse()) Finish(a);
        });

        static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            if (activity.Resumed) { activity.PerformPause(); Raise(activity, "Paused"); }
            if (!activity.Stopped && !activity.IsDestroyed) { activity.PerformStop(); Raise(activity, "Stopped"); }
            lock (Lock) _activities.Remove(activity);
            foreach (var dialog in Dialogs.Where(d => d.Context == activity)) dialog.Dismiss();
            activity.PerformDestroy();
            Raise(activity, "Destroyed");
        }

        internal static void SendBroadcast(Context context, Intent intent) => Post(() =>
        {
            // Only receivers declared by IntentFilter attributes in the app assembly are reached,
            // and no permission is checked. Android also delivers to receivers registered at run
            // time and requires a permission for BOOT_COMPLETED.
            var receivers = intent.Component != null
                ? new[] { intent.Component }
                : ResourcesAssemblies().SelectMany(a => a.GetTypes())
                    .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                        && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                    .ToArray();
            foreach (var type in receivers)
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, intent);
        });

        static IEnumerable<Assembly> ResourcesAssemblies()
        {
            var app = Android.Content.Res.ResourceTable.Current.AppAssembly;
            return app != null ? new[] { app } : Array.Empty<Assembly>();
        }

        internal static void AddDialog(Dialog dialog) { lock (Lock) _dialogs.Add(dialog); }
        internal static void RemoveDialog(Dialog dialog) { lock (Lock) _dialogs.Remove(dialog); }

        internal static void ShowToast(string text)
        {
            lock (Lock) _toasts.Add(text);
            Console.WriteLine("[toast] " + text);
        }

        /// <summary>
        /// The notification is kept whatever its channel. Android drops one posted to a channel
        /// that was never created.
        /// </summary>
        internal static void Notify(int id, Notification notification) { lock (Lock) _notifications[id] = notification; }
        /// <summary>
        /// A repeated channel id replaces the whole channel. Android keeps the first channel's
        /// settings and updates only its name, its description and a lowered importance.
        /// </summary>
        internal static void AddChannel(NotificationChannel channel) { lock (Lock) { _channels.RemoveAll(c => c.Id == channel.Id); _channels.Add(channel); } }

        internal static void CancelNotification(int? id)
        {
            lock (Lock)
            {
                if (id.HasValue) _notifications.Remove(id.Value);
                else _notifications.Clear();
            }
        }

        /// <summary>Taps a notification: it goes (when auto-cancel) and its content intent is sent.</summary>
        public static void TapNotification(int id)
        {
            Notification notification;
            lock (Lock)
            {
                if (!_notifications.TryGetValue(id, out notification)) return;
                if (notification.AutoCancel) _notifications.Remove(id);
            }
            notification.ContentIntent?.Send();
        }

        internal static void SetAlarm(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var due = type == AlarmType.Rtc || type == AlarmType.RtcWakeup
                ? DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).LocalDateTime
                : DateTime.Now.AddMilliseconds(triggerAtMillis - SystemClock.ElapsedRealtime());
            var alarm = new Alarm(due, operation);
            lock (Lock)
            {
                foreach (var old in _alarms.Where(a => a.Operation.Matches(operation)).ToList()) Cancel(old);
                _alarms.Add(alarm);
            }
            var delay = (due - DateTime.Now).TotalMilliseconds;
            // The alarm fires at its exact due time on a timer thread, and its delay is capped
            // near 24.8 days. Android may defer and batch inexact alarms.
            alarm.Timer = new Timer(_ => Fire(alarm), null, (long)Math.Clamp(delay, 0, int.MaxValue - 1), Timeout.Infinite);
        }

        internal static void CancelAlarm(PendingIntent operation)
        {
            lock (Lock)
                foreach (var old in _alarms.Where(a => a.Operation.Matches(operation)).ToList()) Cancel(old);
        }

        static void Cancel(Alarm alarm)
        {
            _alarms.Remove(alarm);
            alarm.Timer?.Dispose();
        }

        static void Fire(Alarm alarm)
        {
            lock (Lock)
            {
                if (!_alarms.Contains(alarm)) return;
                Cancel(alarm);
            }
            alarm.Operation.Send();
        }

        /// <summary>Fires at once every alarm due at or before the given time (the device moving the clock on); returns how many fired.</summary>
        public static int FireAlarmsUntil(DateTime time)
        {
            var due = Alarms.Where(a => a.Due <= time).OrderBy(a => a.Due).ToList();
            foreach (var alarm in due) Fire(alarm);
            return due.Count;
        }

        public sealed class Alarm
        {
            internal Alarm(DateTime due, PendingIntent operation) { Due = due; Operation = operation; }
            public DateTime Due { get; }
            public PendingIntent Operation { get; }
            internal Timer Timer { get; set; }
        }
    }

    public class ActivityStateEventArgs : EventArgs
    {
        public ActivityStateEventArgs(Activity activity, string state) { Activity = activity; State = state; }
        public Activity Activity { get; }
        public string State { get; }
    }
}
