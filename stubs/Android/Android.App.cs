// Stands in for the Android platform: Android.App (Activity, Application, dialogs, notifications, alarms, attributes).
// Activities run Android's lifecycle on the main thread (see Android.OS.cs); the Phone class (Phone.cs) keeps the activity stack.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper
    {
        public Application() : base(null) { }
        public static Context Context { get; } = new Application();
    }

    public class Activity : ContextWrapper
    {
        Window _window;
        LayoutInflater _inflater;
        internal readonly List<Action> PendingResults = new List<Action>();

        public Activity() : base(Application.Context) { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(Application.Context) { }

        public Intent Intent { get; set; }
        string _title;
        public string Title
        {
            get => _title;
            set { _title = value; ApplyTitle(value); }
        }
        internal virtual void ApplyTitle(string title) { }
        public Window Window => _window ??= new Window(this);
        public View CurrentFocus => Window.CurrentFocus;
        public LayoutInflater LayoutInflater => _inflater ??= LayoutInflater.From(this);
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public Activity CallingActivity { get; internal set; }
        internal int RequestCode { get; set; } = -1;
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        internal bool Stopped { get; set; }
        internal bool Resumed { get; set; }

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else new Handler().Post(action);
        }

        public void Finish() => Phone.Finish(this);
        public void FinishAffinity() => Phone.FinishAffinity(this);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnNavigateUp() => false;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // Lifecycle steps the phone runs, in Android's order; FragmentActivity moves its fragments along.
        internal virtual void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal virtual void PerformStart() { if (Stopped) OnRestart(); Stopped = false; OnStart(); }
        internal virtual void PerformResume()
        {
            foreach (var result in PendingResults.ToList()) result();
            PendingResults.Clear();
            OnResume();
            Resumed = true;
            Window.DecorView.DispatchAttached(true);
        }
        internal virtual void PerformPause() { Resumed = false; OnPause(); }
        internal virtual void PerformStop() { OnSaveInstanceState(new Bundle()); Stopped = true; OnStop(); }
        internal virtual void PerformDestroy() { IsDestroyed = true; OnDestroy(); Window.DecorView.DispatchAttached(false); }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        /// <summary>
        /// Every requested permission is reported as Granted. On Android the user may deny any of
        /// them.
        /// </summary>
        internal void DeliverPermissions(int requestCode, string[] permissions) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray());

        public override string ToString() => GetType().Name;
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window _window;
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public Window Window => _window ??= new Window(Context);
        public string Title { get; private set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        internal IDialogInterfaceOnCancelListener CancelListener { get; set; }
        public event EventHandler DismissEvent;

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel)
        {
            if (cancel) Cancelable = true;
            CanceledOnTouchOutside = cancel;
        }
        public void SetContentView(View view) => Window.SetContentView(view);
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => CancelListener = listener;

        public virtual void Show()
        {
            if (IsShowing) return;
            OnBuild();
            IsShowing = true;
            Phone.AddDialog(this);
            Window.DecorView.DispatchAttached(true);
        }

        internal virtual void OnBuild() { }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Phone.RemoveDialog(this);
            Window.DecorView.DispatchAttached(false);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            if (!IsShowing) return;
            CancelListener?.OnCancel(this);
            Dismiss();
        }

        /// <summary>The back key (Phone.Back) while the dialog shows.</summary>
        public void OnBackPressed() { if (Cancelable) Cancel(); }

        /// <summary>A touch outside the dialog.</summary>
        public void TouchOutside() { if (Cancelable && CanceledOnTouchOutside) Cancel(); }
    }

    /// <summary>A dialog with a title, a message or custom view, and up to three buttons (each a Button view whose Click runs its handler, then dismisses).</summary>
    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Button> _buttons = new Dictionary<DialogButtonType, Button>();
        internal AlertDialog(Context context) : base(context) { }
        public string Message { get; internal set; }
        public View CustomView { get; internal set; }
        public IReadOnlyDictionary<DialogButtonType, Button> Buttons => _buttons;

        public Button GetButton(int whichButton) => _buttons.TryGetValue((DialogButtonType)whichButton, out var b) ? b : null;

        internal void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs((int)which));
                Dismiss();
            };
            _buttons[which] = button;
        }

        internal override void OnBuild()
        {
            var content = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            if (Title != null) content.AddView(new TextView(Context) { Text = Title });
            if (Message != null) content.AddView(new TextView(Context) { Text = Message });
            if (CustomView != null && CustomView.Parent == null) content.AddView(CustomView);
            foreach (var which in new[] { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive })
                if (_buttons.TryGetValue(which, out var button) && button.Parent == null) content.AddView(button);
            SetContentView(content);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;
            public Builder(Context context) { _dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetView(View view) { _dialog.CustomView = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Neutral, text, handler); return this; }
            public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { _dialog.CancelListener = listener; return this; }
            public AlertDialog Create() => _dialog;
            public AlertDialog Show() { _dialog.Show(); return _dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Message = message;
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    /// <summary>A posted notification as the phone shows it.</summary>
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public override string ToString() => $"{Title}: {Text}";
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Phone.Notify(id, notification);
        public void Cancel(int id) => Phone.CancelNotification(id);
        public void CancelAll() => Phone.CancelNotification(null);
        public void CreateNotificationChannel(NotificationChannel channel) => Phone.AddChannel(channel);
        /// <summary>
        /// Always true in this stub. Android returns false when the user has turned the app's
        /// notifications off.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000, Mutable = 0x2000000 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, int requestCode, Intent intent, bool broadcast) { Context = context; RequestCode = requestCode; Intent = intent; IsBroadcast = broadcast; }
        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public bool IsBroadcast { get; }
        /// <summary>
        /// The flags are ignored in this stub. Android uses them, for example UpdateCurrent
        /// replaces the extras of a matching pending intent and NoCreate returns null when no match
        /// exists.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, true);
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, false);

        /// <summary>Android's identity of a pending intent: request code, kind and the intent without its extras.</summary>
        public bool Matches(PendingIntent other) => other != null && RequestCode == other.RequestCode && IsBroadcast == other.IsBroadcast
            && Intent.Component == other.Intent.Component && Intent.Action == other.Intent.Action && Intent.Data?.ToString() == other.Intent.Data?.ToString();

        public void Send()
        {
            if (IsBroadcast) Phone.SendBroadcast(Context, Intent);
            else Phone.StartActivity(Context, Intent, -1);
        }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class AlarmManager : Java.Lang.Object
    {
        readonly Context _context;
        internal AlarmManager(Context context) { _context = context; }
        /// <summary>
        /// All four setter methods behave the same in this stub. On Android, Set and
        /// SetAndAllowWhileIdle may be delivered late or batched, and only the exact variants aim
        /// at triggerAtMillis.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(type, triggerAtMillis, operation);
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(type, triggerAtMillis, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(type, triggerAtMillis, operation);
        public void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(type, triggerAtMillis, operation);
        public void Cancel(PendingIntent operation) => Phone.CancelAlarm(operation);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}

namespace Android.App.Assist
{
    public class AssistStructure : Java.Lang.Object { }
}
