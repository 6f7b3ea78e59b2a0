// Stands in for the Android platform: Android.Views (View, ViewGroup, Window, menus, Display), Android.Views.InputMethods and Android.Views.Animations.
// Views keep their state and raise their events; there is no measuring or drawing engine (Invalidate runs Draw on a canvas that draws nowhere).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400, KeepScreenOn = 0x80 }

    public class View : Java.Lang.Object
    {
        Context _context;
        ViewStates _visibility;
        bool _enabled = true, _selected, _invalidatePosted;
        ViewGroup.LayoutParams _layoutParameters;

        public View(Context context) { _context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public Context Context => _context ?? Android.App.Application.Context;
        public Resources Resources => Context.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public ViewGroup Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent != null) v = v.Parent; return v; } }
        public Drawable Background { get; set; }
        public Drawable Foreground { get; set; }
        public float Rotation { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public int MinimumWidth { get; private set; }
        public int MinimumHeight { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        /// <summary>
        /// A new Display on every read, even while the view is in no window; Android gives null
        /// while the view is detached.
        /// </summary>
        public Display Display => new Display();
        /// <summary>
        /// A new Binder on each read, so two reads never compare equal as references; in Android
        /// every view in one window returns that window's one token.
        /// </summary>
        public Android.OS.IBinder WindowToken => IsAttachedToWindow ? new Android.OS.Binder() : null;
        public bool IsAttachedToWindow { get; private set; }
        public bool IsFocused { get; private set; }
        public bool HasFocus => IsFocused;
        /// <summary>
        /// Every view starts focusable here, unlike Android, where a plain View is not focusable by
        /// default.
        /// </summary>
        public bool Focusable { get; set; } = true;

        public ViewStates Visibility
        {
            get => _visibility;
            set { if (_visibility == value) return; _visibility = value; RequestLayout(); }
        }

        /// <summary>Shown to the user: it and all its parents are visible and it is in a window.</summary>
        public bool IsShown => IsAttachedToWindow && Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);

        public virtual bool Enabled { get => _enabled; set => _enabled = value; }
        public virtual bool Selected { get => _selected; set => _selected = value; }

        public ViewGroup.LayoutParams LayoutParameters
        {
            get => _layoutParameters;
            set { _layoutParameters = value; RequestLayout(); }
        }

        /// <summary>No layout engine: the size is the layout size in pixels, the parent's (or the display's) for match_parent, else 0.</summary>
        public int Width => Size(_layoutParameters?.Width ?? 0, p => p.Width, Resources.DisplayMetrics.WidthPixels, MinimumWidth);
        public int Height => Size(_layoutParameters?.Height ?? 0, p => p.Height, Resources.DisplayMetrics.HeightPixels, MinimumHeight);

        int Size(int requested, Func<View, int> ofParent, int display, int minimum)
        {
            if (requested > 0) return requested;
            if (requested == ViewGroup.LayoutParams.MatchParent) return Parent != null ? ofParent(Parent) : display;
            return Math.Max(minimum, 0);
        }

        /// <summary>
        /// Sums the Height of earlier non-Gone siblings, as if every parent stacked its children
        /// top to bottom; Android returns the top edge plus translation from the last layout pass.
        /// Example: earlier siblings 40 high (Gone) and 60 high give 60.
        /// </summary>
        public float GetY()
        {
            if (Parent == null) return 0;
            var y = 0;
            foreach (var sibling in Parent.Children.TakeWhile(c => c != this))
                if (sibling.Visibility != ViewStates.Gone) y += sibling.Height;
            return y;
        }

        public bool HasOnClickListeners => Click != null;

        /// <summary>
        /// A disabled view returns false and runs nothing; Android's performClick has no enabled
        /// check and still calls the click listener.
        /// </summary>
        public bool PerformClick()
        {
            if (!Enabled) return false;
            OnClick();
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>What a tap does to the view itself before its Click handlers run (a check box toggles).</summary>
        internal virtual void OnClick() { }

        public bool RequestFocus()
        {
            // Visibility is not checked, so a Gone or Invisible view can take focus here; Android
            // refuses focus to a view that is not visible.
            if (!Focusable || !Enabled || IsFocused) return IsFocused;
            var focused = FindFocus(RootView);
            focused?.SetFocused(false);
            SetFocused(true);
            return true;
        }

        public void ClearFocus() { if (IsFocused) SetFocused(false); }

        void SetFocused(bool focused)
        {
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
        }

        internal static View FindFocus(View root) => root.IsFocused ? root : (root as ViewGroup)?.Children.Select(FindFocus).FirstOrDefault(v => v != null);

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Drawable.FromResource(resid);
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(Width, Height);

        /// <summary>
        /// Posts at once even before the view is attached; Android holds such actions until the
        /// view is attached to a window.
        /// </summary>
        public bool Post(Action action) => new Handler().Post(action);

        /// <summary>
        /// LayoutChange fires at once on each request while attached, even if no size changed;
        /// Android raises it later, from the layout pass.
        /// </summary>
        public void RequestLayout() { if (IsAttachedToWindow) LayoutChange?.Invoke(this, new LayoutChangeEventArgs()); }
        /// <summary>
        /// Android's forceLayout only marks the view for the next layout and requests nothing; here
        /// it raises LayoutChange just as RequestLayout does.
        /// </summary>
        public void ForceLayout() => RequestLayout();

        /// <summary>Queues one Draw on the main thread while the view is in a window.</summary>
        public virtual void Invalidate()
        {
            if (!IsAttachedToWindow || _invalidatePosted) return;
            _invalidatePosted = true;
            new Handler().Post(() =>
            {
                _invalidatePosted = false;
                if (IsAttachedToWindow) Draw(new Canvas(Width, Height));
            });
        }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        internal virtual void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached) return;
            IsAttachedToWindow = attached;
            if (attached)
            {
                OnAttachedToWindow();
                LayoutChange?.Invoke(this, new LayoutChangeEventArgs());
                Invalidate();
            }
            else OnDetachedFromWindow();
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class LayoutChangeEventArgs : EventArgs { }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public void AddView(View child, int width, int height) { child.LayoutParameters = new LayoutParams(width, height); AddView(child); }
        public void AddView(View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child); }

        public virtual void AddView(View child, int index)
        {
            // Android throws Java.Lang.IllegalStateException with this message; here it is an
            // InvalidOperationException, so a catch for the Java type will not see it.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (child.LayoutParameters == null) child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
            child.Parent = this;
            if (IsAttachedToWindow) child.DispatchAttached(true);
            OnChildAdded(child);
            RequestLayout();
        }

        internal virtual void OnChildAdded(View child) { }

        public virtual void RemoveView(View view)
        {
            if (!_children.Remove(view)) return;
            view.Parent = null;
            if (view.IsAttachedToWindow) view.DispatchAttached(false);
            RequestLayout();
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children.ToList()) RemoveView(child);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        internal override void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached) return;
            base.DispatchAttached(attached);
            foreach (var child in _children.ToList()) child.DispatchAttached(attached);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    /// <summary>A window: the decor view whose content frame holds the activity's (or dialog's) layout.</summary>
    public class Window : Java.Lang.Object
    {
        public const int IdAndroidContent = 0x01020002;
        readonly Context _context;
        internal Window(Context context)
        {
            _context = context;
            DecorView = new Android.Widget.FrameLayout(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            ContentParent = new Android.Widget.FrameLayout(context) { Id = IdAndroidContent };
            ContentParent.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            ((ViewGroup)DecorView).AddView(ContentParent);
        }
        public View DecorView { get; }
        internal ViewGroup ContentParent { get; }
        public WindowManagerFlags Flags { get; private set; }
        public Drawable BackgroundDrawable { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = Drawable.FromResource(resId);
        public View CurrentFocus => View.FindFocus(DecorView);
        internal void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            ContentParent.AddView(view);
        }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.CopyFrom(Android.App.Application.Context.Resources.DisplayMetrics);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsEnabled { get; }
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetTitle(string title);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> _items = new List<MenuItem>();
        public IMenuItem Add(int groupId, int itemId, int order, string title) => Add(groupId, itemId, order, new Java.Lang.String(title));
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title)
        {
            var item = new MenuItem(groupId, itemId, order, title);
            _items.Add(item);
            return item;
        }
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => _items[index];
        public int Size() => _items.Count;
        public void Clear() => _items.Clear();
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int groupId, int itemId, int order, Java.Lang.ICharSequence title) { GroupId = groupId; ItemId = itemId; Order = order; TitleFormatted = title; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public Java.Lang.ICharSequence TitleFormatted { get; private set; }
        public bool IsEnabled { get; private set; } = true;
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { TitleFormatted = title; return this; }
        public IMenuItem SetTitle(string title) => SetTitle(new Java.Lang.String(title));
        public override string ToString() => TitleFormatted?.ToString();
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object { }
}
