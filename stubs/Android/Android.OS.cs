// Stands in for the Android platform: Android.Runtime, Android.Manifest, Android.OS (Bundle, Build, Looper, Handler), Android.Net, Android.Util.
// The main thread: one dispatcher thread ("main") runs every posted action in order, as Android's main looper does.
// Activity lifecycles, fragment transactions, alarms and broadcasts run on it; await continuations made on it come back to it
// (it carries a SynchronizationContext). Other threads reach it with Handler.Post / Activity.RunOnUiThread (queued) or
// Looper.MainLooper.Invoke (runs and waits, rethrowing); Looper.MainLooper.WaitIdle() waits until the queue is empty.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static string Manufacturer => "DalveVel";
        public static string Model => "Stand-in phone";
        public static class VERSION
        {
            public static string Release => "13";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public interface IBinder { }

    internal sealed class Binder : Java.Lang.Object, IBinder { }

    /// <summary>Key/value state handed to OnCreate and OnSaveInstanceState.</summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Bundle() { }
        public ICollection<string> KeySet() => _values.Keys;
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public void PutInt(string key, int value) => _values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public bool GetBoolean(string key, bool defaultValue = false) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public void PutBundle(string key, Bundle value) => _values[key] = value;
        public Bundle GetBundle(string key) => _values.TryGetValue(key, out var v) ? v as Bundle : null;
        public void Remove(string key) => _values.Remove(key);
        public void PutAll(Bundle other) { foreach (var kv in other._values) _values[kv.Key] = kv.Value; }
    }

    /// <summary>The main thread's message queue (see the file comment).</summary>
    public sealed class Looper
    {
        static readonly Lazy<Looper> _main = new Lazy<Looper>(() => new Looper());
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly Thread _thread;
        int _running;

        public static Looper MainLooper => _main.Value;
        public static Looper MyLooper() => _main.IsValueCreated && _main.Value.IsCurrentThread ? _main.Value : null;

        /// <summary>Errors thrown by posted actions (Android would crash the app): written to the console and kept here.</summary>
        public static List<Exception> UnhandledErrors { get; } = new List<Exception>();

        Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public Thread Thread => _thread;
        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext(this));
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (_queue.Count == 0)
                        Monitor.Wait(_queue);
                    action = _queue.Dequeue();
                    _running = 1;
                }
                try { action(); }
                catch (Exception e)
                {
                    lock (UnhandledErrors) UnhandledErrors.Add(e);
                    Console.Error.WriteLine("[main thread] unhandled: " + e);
                }
                lock (_queue)
                {
                    _running = 0;
                    Monitor.PulseAll(_queue);
                }
            }
        }

        internal void Enqueue(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>Runs the action on the main thread and waits for it; an exception is rethrown to the caller.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrentThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Waits until the queue is empty and nothing runs (or the timeout passes); false on timeout.</summary>
        public bool WaitIdle(int timeoutMilliseconds = 10000)
        {
            if (IsCurrentThread) return false;
            var end = Environment.TickCount64 + timeoutMilliseconds;
            lock (_queue)
            {
                while (_queue.Count > 0 || _running != 0)
                {
                    var left = end - Environment.TickCount64;
                    if (left <= 0 || !Monitor.Wait(_queue, (int)left)) return _queue.Count == 0 && _running == 0;
                }
            }
            return true;
        }

        sealed class MainSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;
            public MainSynchronizationContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _looper.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;
        public Handler() : this(Looper.MainLooper) { }
        public Handler(Looper looper) { _looper = looper ?? Looper.MainLooper; }
        public Looper Looper => _looper;
        public bool Post(Action action) { _looper.Enqueue(action); return true; }
        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) return Post(action);
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); _looper.Enqueue(action); }, null, delayMillis, Timeout.Infinite);
            return true;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;
        Uri(string text) { _text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme { get { var i = _text.IndexOf(':'); return i < 0 ? null : _text.Substring(0, i); } }
        public override string ToString() => _text;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public int DensityDpi { get; set; } = 420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2340;
        public float ScaledDensity { get; set; } = 2.625f;
        internal void CopyFrom(DisplayMetrics other)
        {
            Density = other.Density; DensityDpi = other.DensityDpi; WidthPixels = other.WidthPixels;
            HeightPixels = other.HeightPixels; ScaledDensity = other.ScaledDensity;
        }
    }
}

namespace Android.OS
{
    public static class SystemClock
    {
        public static long ElapsedRealtime() => Environment.TickCount64;
    }
}
