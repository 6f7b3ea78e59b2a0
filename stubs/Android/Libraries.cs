// Stands in for the Android platform's libraries: Google Material (FloatingActionButton, TabLayout, NavigationView, AppBar),
// Flexbox, RootBeer (this phone is never rooted), SkiaSharp.Views.Android (drawing onto a surface that is shown nowhere),
// App Center (events written to the console), the legacy support namespaces, and the Android half of Xamarin.Essentials
// (SecureStorage kept in a file in the phone's data folder, DeviceDisplay, ToPlatformColor).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using SkiaSharp;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Visibility changes at once with no animation; Material animates the button in and out
        /// and sets Gone only when the hide animation ends.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>Tabs; set up with a view pager they take its page titles and follow and move its current page.</summary>
    public class TabLayout : ViewGroup
    {
        readonly List<Tab> _tabs = new List<Tab>();
        ViewPager _pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => _tabs.Count;
        public int SelectedTabPosition { get; private set; } = -1;
        public int TextColor { get; private set; }
        public int SelectedTextColor { get; private set; }
        public int SelectedTabIndicatorColor { get; private set; }

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void SetTabTextColors(int normalColor, int selectedColor) { TextColor = normalColor; SelectedTextColor = selectedColor; }
        public void SetSelectedTabIndicatorColor(int color) => SelectedTabIndicatorColor = color;

        public void SetupWithViewPager(ViewPager viewPager)
        {
            _pager = viewPager;
            if (viewPager == null) return;
            viewPager.AdapterChanged += FillFromPager;
            viewPager.PageSelected += (s, e) => SelectedTabPosition = e.Position;
            FillFromPager();
        }

        void FillFromPager()
        {
            _tabs.Clear();
            var adapter = _pager.Adapter;
            for (var i = 0; i < (adapter?.Count ?? 0); i++) _tabs.Add(new Tab(this, i) { Text = adapter.GetPageTitle(i) });
            SelectedTabPosition = _tabs.Count == 0 ? -1 : _pager.CurrentItem;
        }

        void Select(Tab tab)
        {
            SelectedTabPosition = tab.Position;
            if (_pager != null) _pager.CurrentItem = tab.Position;
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;
            internal Tab(TabLayout parent, int position) { _parent = parent; Position = position; }
            public int Position { get; }
            public string Text { get; set; }
            public string ContentDescription { get; private set; }
            public bool IsSelected => _parent.SelectedTabPosition == Position;
            public Tab SetContentDescription(string contentDesc) { ContentDescription = contentDesc; return this; }
            public void Select() => _parent.Select(this);
        }
    }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IMenu Menu { get; } = new Menu();
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        /// <summary>A tap on the menu item with that id.</summary>
        public bool PerformItemSelected(int itemId)
        {
            var item = Menu.FindItem(itemId);
            if (item == null || !item.IsEnabled) return false;
            var args = new NavigationItemSelectedEventArgs(item);
            NavigationItemSelected?.Invoke(this, args);
            return args.Handled;
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem menuItem) { MenuItem = menuItem; }
            public IMenuItem MenuItem { get; }
            public bool Handled { get; set; }
        }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.Appbar
{
    /// <summary>The namespace in its older casing, which the app imports too.</summary>
    public static class LegacyNamespace { }
}

namespace Android.Support.V4.Widget
{
    /// <summary>The legacy support namespace, which the app still imports.</summary>
    public static class LegacyNamespace { }
}

namespace Android.Support.V7.Widget
{
    /// <summary>The legacy support namespace, which the app still imports.</summary>
    public static class LegacyNamespace { }
}

namespace Com.Google.Android.Flexbox
{
    public class FlexboxLayout : ViewGroup
    {
        public FlexboxLayout(Context context) : base(context) { }
        public FlexboxLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Com.Scottyab.Rootbeer
{
    /// <summary>Root detection on a phone that is not rooted: every check finds nothing.</summary>
    public class RootBeer : Java.Lang.Object
    {
        public RootBeer(Context context) { }
        public bool IsRooted => DetectRootManagementApps() || DetectPotentiallyDangerousApps() || CheckForSuBinary() || CheckForDangerousProps()
            || CheckForRWPaths() || DetectTestKeys() || CheckSuExists() || CheckForRootNative() || CheckForMagiskBinary();
        public bool DetectRootManagementApps() => false;
        public bool DetectPotentiallyDangerousApps() => false;
        public bool DetectRootCloakingApps() => false;
        public bool DetectTestKeys() => false;
        public bool CheckForBusyBoxBinary() => false;
        public bool CheckForSuBinary() => false;
        public bool CheckSuExists() => false;
        public bool CheckForMagiskBinary() => false;
        public bool CheckForRWPaths() => false;
        public bool CheckForDangerousProps() => false;
        public bool CheckForRootNative() => false;
        public bool CheckForNativeLibraryReadAccess() => true;
        public bool CanLoadNativeLibrary() => true;
    }
}

namespace SkiaSharp.Views.Android
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) : this(surface, info, info) { }
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info, SKImageInfo rawInfo) { Surface = surface; Info = info; RawInfo = rawInfo; }
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
        public SKImageInfo RawInfo { get; }
    }

    /// <summary>Each draw raises PaintSurface with a raster surface of the view's size (the display's width when it has none), shown nowhere.</summary>
    public class SKCanvasView : View
    {
        public SKCanvasView(Context context) : base(context) { }
        public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SKCanvasView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        /// <summary>
        /// Stored but never read, so Info and CanvasSize stay in pixels; when this is true,
        /// SkiaSharp instead scales the canvas so that drawing is in density-independent units.
        /// </summary>
        public bool IgnorePixelScaling { get; set; }
        public SKSize CanvasSize { get; private set; }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected override void OnDraw(Canvas canvas)
        {
            var width = Width > 0 ? Width : Resources.DisplayMetrics.WidthPixels;
            var height = Height > 0 ? Height : width;
            var info = new SKImageInfo(width, height);
            CanvasSize = new SKSize(width, height);
            using (var surface = SKSurface.Create(info))
                if (surface != null) OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }
        /// <summary>
        /// The app secret is ignored and no service is started; the call only sets Configured and
        /// prints the service names.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Console.WriteLine($"[appcenter] start {string.Join(", ", services.Select(s => s.Name))}");
        }
        public static void SetUserId(string userId) => Console.WriteLine($"[appcenter] user {userId}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[appcenter] event {name}" + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"))));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>
        /// The properties are ignored, and only the exception's type and message are printed.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[appcenter] error {exception.GetType().Name}: {exception.Message}");
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Key/value pairs kept in secure_storage.json in the phone's data folder.</summary>
    public static class SecureStorage
    {
        static readonly object Lock = new object();
        static string FilePath => Path.Combine(Context.DeviceDirectory, "secure_storage.json");

        /// <summary>
        /// Values are stored as plain, unencrypted JSON, whereas Xamarin.Essentials encrypts them
        /// with a key kept in the Android Keystore.
        /// </summary>
        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> values) => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));

        public static Task<string> GetAsync(string key)
        {
            lock (Lock) return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (Lock)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (Lock)
            {
                var values = Load();
                var removed = values.Remove(key);
                if (removed) Save(values);
                return removed;
            }
        }

        public static void RemoveAll() { lock (Lock) Save(new Dictionary<string, string>()); }
    }

    public enum DisplayOrientation { Unknown = 0, Portrait = 1, Landscape = 2 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation) { Width = width; Height = height; Density = density; Orientation = orientation; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
                // Orientation is always Portrait, even when the width exceeds the height;
                // Xamarin.Essentials derives it from the display's current orientation.
                return new DisplayInfo(metrics.WidthPixels, metrics.HeightPixels, metrics.Density, DisplayOrientation.Portrait);
            }
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatformColor(this System.Drawing.Color color) =>
            new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}
