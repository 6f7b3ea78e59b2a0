// Stands in for the Android platform: AndroidX AppCompat, Core, ViewPager, RecyclerView and DrawerLayout.
// ViewPager instantiates every page at once (only the current one visible); RecyclerView binds every item (no recycling).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        internal AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public int HomeAsUpIndicator { get; private set; }
        public string HomeActionContentDescription { get; private set; }
        public string Title { get => Toolbar.Title; set => Toolbar.Title = value; }
        public bool IsShowing => Toolbar.Visibility == ViewStates.Visible;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
        public void SetHomeAsUpIndicator(int resId) => HomeAsUpIndicator = resId;
        public void SetHomeActionContentDescription(string description) => HomeActionContentDescription = description;
        public void Hide() => Toolbar.Visibility = ViewStates.Gone;
        public void Show() => Toolbar.Visibility = ViewStates.Visible;
    }

    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        /// <summary>The id of the toolbar's home/up item (android.R.id.home).</summary>
        public const int HomeItemId = 0x0102002c;

        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
            if (toolbar == null) return;
            toolbar.Host = this;
            if (Title != null) toolbar.Title = Title;
        }

        /// <summary>The activity's title shows in its support action bar's toolbar.</summary>
        internal override void ApplyTitle(string title)
        {
            if (SupportActionBar != null) SupportActionBar.Title = title;
        }

        /// <summary>
        /// Always false here, where AppCompat navigates to the parent activity named in the
        /// manifest and returns true when there is one.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;

        /// <summary>The toolbar's home/up button: OnOptionsItemSelected(home), else OnSupportNavigateUp.</summary>
        internal void NavigateUp()
        {
            if (!OnOptionsItemSelected(new MenuItemHome())) OnSupportNavigateUp();
        }

        sealed class MenuItemHome : Java.Lang.Object, IMenuItem
        {
            public int ItemId => HomeItemId;
            public int GroupId => 0;
            public int Order => 0;
            public Java.Lang.ICharSequence TitleFormatted => null;
            public bool IsEnabled => true;
            public IMenuItem SetEnabled(bool enabled) => this;
            public IMenuItem SetTitle(Java.Lang.ICharSequence title) => this;
            public IMenuItem SetTitle(string title) => this;
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
        internal AndroidX.AppCompat.App.AppCompatActivity Host { get; set; }

        /// <summary>A tap on the home/up arrow, shown when the action bar has DisplayHomeAsUpEnabled.</summary>
        public bool PerformNavigationClick()
        {
            if (Host?.SupportActionBar?.DisplayHomeAsUpEnabled != true) return false;
            Host.NavigateUp();
            return true;
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        protected ContextCompat() { }
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        /// <summary>Every permission is granted on this phone.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        protected ActivityCompat() { }
        /// <summary>The user grants every permission: the result comes back on the main thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            new Android.OS.Handler().Post(() => activity.DeliverPermissions(requestCode, permissions));
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        /// <summary>
        /// Always true, where on Android it reflects whether the user has blocked this app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
        public void Notify(int id, Notification notification) => new NotificationManager().Notify(id, notification);
        public void Cancel(int id) => new NotificationManager().Cancel(id);
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();
            public Builder(Context context, string channelId) { _notification.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            /// <summary>
            /// The priority is ignored, where AndroidX sets it on the notification.
            /// </summary>
            public Builder SetPriority(int priority) => this;
            public Notification Build() => _notification;
        }
    }
}

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;

        /// <summary>The text of the HTML: line breaks for br and block ends, tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source, int flags)
        {
            // The flags are ignored and the result is plain text, so bold, links and other styling
            // that Android keeps as spans are dropped.
            var text = Regex.Replace(source ?? string.Empty, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h\d)>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li[^>]*>", "\n• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return new SpannableString(WebUtility.HtmlDecode(text).Trim('\n', ' '));
        }
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 0x800003;
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool IsOpen { get; private set; }
        /// <summary>
        /// The gravity is ignored and one flag stands for every drawer. DrawerLayout tracks each
        /// drawer and throws IllegalArgumentException when no drawer has that gravity.
        /// </summary>
        public void OpenDrawer(int gravity) => IsOpen = true;
        public void CloseDrawers() => IsOpen = false;
        public bool IsDrawerOpen(int gravity) => IsOpen;
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        internal readonly List<Action> Observers = new List<Action>();

        public abstract int Count { get; }
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        public void NotifyDataSetChanged() { foreach (var observer in Observers.ToList()) observer(); }
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter _adapter;
        readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object>();
        int _current;
        bool _firstLayout = true;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        internal event Action AdapterChanged;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Observers.Remove(DataSetChanged);
                    _adapter.StartUpdate(this);
                    for (var i = 0; i < _items.Count; i++) _adapter.DestroyItem(this, i, _items[i]);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    RemoveAllViews();
                }
                _adapter = value;
                _current = 0;
                if (_adapter != null)
                {
                    _adapter.Observers.Add(DataSetChanged);
                    Populate();
                    _firstLayout = true;
                    LayOutSoon();
                }
                AdapterChanged?.Invoke();
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            // The smoothScroll argument is ignored, so the page changes at once, with no animated
            // scroll as on Android.
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            if (item == _current) return;
            _current = item;
            ShowCurrent();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // Before its first layout the pager only notes the page; that layout reports the scroll to it.
            if (!_firstLayout) PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0, 0));
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            _firstLayout = true;
            LayOutSoon();
        }

        /// <summary>
        /// The first layout after an adapter is set or the pager joins a window (the next pass of the main
        /// thread) scrolls to the current page, which reports PageScrolled for it, as on Android.
        /// </summary>
        void LayOutSoon()
        {
            if (!IsAttachedToWindow) return;
            new Android.OS.Handler().Post(() =>
            {
                if (!_firstLayout || !IsAttachedToWindow || _adapter == null || _current >= _items.Count) return;
                _firstLayout = false;
                PageScrolled?.Invoke(this, new PageScrolledEventArgs(_current, 0, 0));
            });
        }

        void Populate()
        {
            _adapter.StartUpdate(this);
            for (var i = _items.Count; i < _adapter.Count; i++) _items.Add(_adapter.InstantiateItem(this, i));
            _adapter.FinishUpdate(this);
            ShowCurrent();
        }

        internal override void OnChildAdded(View child) { if (_adapter != null) ShowCurrent(); }

        void ShowCurrent()
        {
            if (_current >= _items.Count) return;
            _adapter.SetPrimaryItem(this, _current, _items[_current]);
            foreach (var child in Children)
                child.Visibility = _adapter.IsViewFromObject(child, _items[_current]) ? ViewStates.Visible : ViewStates.Gone;
        }

        void DataSetChanged()
        {
            _adapter.StartUpdate(this);
            for (var i = _items.Count - 1; i >= 0; i--)
                if (i >= _adapter.Count || _adapter.GetItemPosition(_items[i]) == PagerAdapter.PositionNone)
                {
                    _adapter.DestroyItem(this, i, _items[i]);
                    _items.RemoveAt(i);
                }
            _adapter.FinishUpdate(this);
            Populate();
            AdapterChanged?.Invoke();
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter _adapter;
        LayoutManager _layoutManager;
        readonly List<ViewHolder> _holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool HasFixedSize { get; set; }
        public int ScrollPosition { get; private set; }
        public IReadOnlyList<ViewHolder> ViewHolders => _holders;

        public Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            _adapter?.Observers.Remove(Rebuild);
            _adapter = adapter;
            _adapter?.Observers.Add(Rebuild);
            Rebuild();
        }

        public LayoutManager GetLayoutManager() => _layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            if (layout != null) layout.RecyclerView = this;
            Rebuild();
        }

        /// <summary>
        /// Only records the position and nothing moves, where RecyclerView hands the scroll to its
        /// layout manager.
        /// </summary>
        public void ScrollToPosition(int position) => ScrollPosition = position;
        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.AdapterPosition == position);

        void Rebuild()
        {
            RemoveAllViews();
            _holders.Clear();
            if (_adapter == null) return;
            var count = _adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var viewType = _adapter.GetItemViewType(position);
                var holder = _adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                _holders.Add(holder);
                holder.ItemView.Parent?.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
            }
            _layoutManager?.OnLayoutChildren(new Recycler(), new State(count));
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<Action> Observers = new List<Action>();
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;

            public void NotifyDataSetChanged() { foreach (var observer in Observers.ToList()) observer(); }
            /// <summary>
            /// Every change notice rebuilds all items from scratch with new holders, where
            /// RecyclerView updates only the given positions and keeps the other holders.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
            public void NotifyItemMoved(int fromPosition, int toPosition) => NotifyDataSetChanged();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            /// <summary>
            /// Always the adapter position here, where in RecyclerView the two can differ while
            /// updates wait for the next layout.
            /// </summary>
            public int LayoutPosition => AdapterPosition;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal RecyclerView RecyclerView { get; set; }
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public virtual bool CanScrollVertically() => false;
            public virtual bool CanScrollHorizontally() => false;
            public virtual void ScrollToPosition(int position) => RecyclerView?.ScrollToPosition(position);
        }

        public class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public class Recycler : Java.Lang.Object { }

        public class State : Java.Lang.Object
        {
            internal State(int itemCount) { ItemCount = itemCount; }
            public int ItemCount { get; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// The XML attributes are ignored and the manager stays vertical, where Android reads
        /// orientation and reverse layout from them.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Orientation = Vertical; }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public int ScrollOffset { get; private set; }

        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;

        public void ScrollToPositionWithOffset(int position, int offset)
        {
            ScrollOffset = offset;
            ScrollToPosition(position);
        }
    }

    /// <summary>Lays items out in rows of SpanCount spans; the span size lookup is asked for every item.</summary>
    public class GridLayoutManager : LinearLayoutManager
    {
        SpanSizeLookup _lookup;

        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { SpanCount = 1; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { SpanCount = 1; }

        public int SpanCount { get; set; }
        /// <summary>The row of each item after the last layout.</summary>
        public IReadOnlyList<int> Rows { get; private set; } = Array.Empty<int>();

        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) => _lookup = spanSizeLookup;
        public SpanSizeLookup GetSpanSizeLookup() => _lookup;

        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            var rows = new List<int>();
            int row = 0, used = 0;
            for (var position = 0; position < state.ItemCount; position++)
            {
                // A span size above SpanCount is cut down to SpanCount, where GridLayoutManager
                // throws IllegalArgumentException. For example, SpanCount 3 with sizes 2, 2, 5
                // gives rows 0, 1, 2.
                var span = Math.Min(_lookup?.GetSpanSize(position) ?? 1, SpanCount);
                if (used + span > SpanCount) { row++; used = 0; }
                rows.Add(row);
                used += span;
            }
            Rows = rows;
        }

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }
}
