// Stands in for the Android platform: Android.Content (Context, Intent, BroadcastReceiver, dialog interfaces), Android.Content.PM and Android.Content.Res.
// App files live in the phone's data folder DALVEVEL_DEVICE_DIR (files/, cache/, databases/ below it).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        /// <summary>The phone's data folder: DALVEVEL_DEVICE_DIR, else a folder in the temp directory.</summary>
        public static string DeviceDirectory
        {
            get
            {
                var dir = System.Environment.GetEnvironmentVariable("DALVEVEL_DEVICE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "dalvevel-device");
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir);
            }
        }

        public virtual Resources Resources => Resources.Instance;
        public virtual string PackageName => Resources.Table.PackageName;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual Context ApplicationContext => Application.Context;
        public virtual Java.IO.File DataDir => Java.IO.File.Dir(DeviceDirectory);
        public virtual Java.IO.File FilesDir => Java.IO.File.Dir(Path.Combine(DeviceDirectory, "files"));
        public virtual Java.IO.File CacheDir => Java.IO.File.Dir(Path.Combine(DeviceDirectory, "cache"));
        public virtual Java.IO.File GetDatabasePath(string name) =>
            new Java.IO.File(Path.Combine(Java.IO.File.Dir(Path.Combine(DeviceDirectory, "databases")).AbsolutePath, name));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case NotificationService: return new NotificationManager();
                case AlarmService: return new AlarmManager(this);
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);
        public virtual void SendBroadcast(Intent intent) => Phone.SendBroadcast(this, intent);
    }

    public class ContextWrapper : Context
    {
        readonly Context _base;
        public ContextWrapper(Context baseContext) { _base = baseContext; }
        public Context BaseContext => _base;
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTask = 0x8000, ClearTop = 0x4000000, SingleTop = 0x20000000, NoHistory = 0x40000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>The activity or receiver class the intent names (explicit intents).</summary>
        public Type Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { Extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Extras.PutBoolean(name, value); return this; }
        public Intent PutExtras(Bundle extras) { Extras.PutAll(extras); return this; }
        public string GetStringExtra(string name) => Extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.GetBoolean(name, defaultValue);
        public bool HasExtra(string name) => Extras.ContainsKey(name);

        public override string ToString() => Component != null ? Component.Name : $"{Action} {Data}".Trim();
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Locked = 14 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { None = 0 }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
        public string PackageName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>Version from the app's AndroidManifest.xml (android:versionCode / versionName).</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var table = Resources.Table;
            return new PackageInfo { PackageName = table.PackageName, VersionCode = table.VersionCode, VersionName = table.VersionName };
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        internal static ResourceTable Table => ResourceTable.Current;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        /// <summary>The id of a named resource; a name the app's Resource class lacks gets a stable new id (an image known by name only).</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => Table.Identifier(defType, name);
        public string GetResourceEntryName(int resid) => Table.EntryName(resid) ?? throw new NotFoundException($"Resource ID #0x{resid:x}");
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(Table.ColorValue(id));
        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public string GetString(int id) => Table.StringValue(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Android.Graphics.Drawables.Drawable.FromResource(id);

        public class Theme : Java.Lang.Object { }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
