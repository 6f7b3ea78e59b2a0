// Stands in for the Android platform: Android.Widget (text views, buttons, check boxes, radio groups, images, layouts, progress bars, toasts).
// No Android.Widget.Toolbar on purpose: the app's view interfaces import Android.Widget and AndroidX.AppCompat.Widget together.
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class TextView : View
    {
        Java.Lang.ICharSequence _text = new Java.Lang.String(string.Empty);

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value ?? string.Empty);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _text;
            set
            {
                var before = _text.ToString();
                _text = value ?? new Java.Lang.String(string.Empty);
                var after = _text.ToString();
                RequestLayout();
                TextChanged?.Invoke(this, new TextChangedEventArgs(after, 0, before.Length, after.Length));
            }
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public PaintFlags PaintFlags { get; set; }
        public float TextSize { get; set; } = 14;
        /// <summary>
        /// Fixed opaque black; in Android the default text color comes from the theme.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public int MaxLines { get; private set; } = int.MaxValue;
        /// <summary>
        /// Counts only '\n' breaks with no wrapping, so empty text gives 1; Android reports 0 until
        /// the text is laid out and counts wrapped lines.
        /// </summary>
        public int LineCount => Text.Split('\n').Length;
        public Layout Layout => new Layout(this);
        public int[] CompoundDrawableIds { get; private set; } = new int[4];

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        /// <summary>
        /// Sets only the maximum; Android's setLines fixes both the minimum and the maximum line
        /// count.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) => CompoundDrawableIds = new[] { left, top, right, bottom };

        /// <summary>The keyboard's action key (the device's "enter"): raises EditorAction.</summary>
        public void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(actionCode));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; }
            public ImeAction ActionId { get; }
            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button
    {
        bool _checked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.OnChildChecked(this, value);
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        internal override void OnClick() => Toggle();

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public int MaxHeight { get; private set; } = int.MaxValue;
        public int MaxWidth { get; private set; } = int.MaxValue;
        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : Drawable.FromResource(resId);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetMaxHeight(int maxHeight) => MaxHeight = maxHeight;
        public void SetMaxWidth(int maxWidth) => MaxWidth = maxWidth;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioGroup : LinearLayout
    {
        bool _updating;
        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId { get; private set; } = -1;

        public void Check(int id)
        {
            if (id == -1) { ClearCheck(); return; }
            // Any CompoundButton child joins the group here, check boxes and switches included;
            // Android's RadioGroup tracks only RadioButton children.
            var button = Children.OfType<CompoundButton>().FirstOrDefault(b => b.Id == id);
            if (button != null) button.Checked = true;
        }

        public void ClearCheck()
        {
            foreach (var button in Children.OfType<CompoundButton>()) button.Checked = false;
        }

        internal override void OnChildAdded(View child)
        {
            if (child is CompoundButton button && button.Checked) OnChildChecked(button, true);
        }

        internal void OnChildChecked(CompoundButton button, bool isChecked)
        {
            if (_updating) return;
            if (!isChecked)
            {
                if (CheckedRadioButtonId == button.Id) SetChecked(-1);
                return;
            }
            _updating = true;
            foreach (var other in Children.OfType<CompoundButton>().Where(b => b != button)) other.Checked = false;
            _updating = false;
            SetChecked(button.Id);
        }

        void SetChecked(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int Max { get; set; } = 100;
        /// <summary>
        /// Progress is stored as given; Android clamps it between 0 and Max.
        /// </summary>
        public int Progress { get; set; }
        public bool Indeterminate { get; set; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        Toast(string text) { Text = text; }
        public string Text { get; }
        /// <summary>
        /// The context and duration are dropped, so Short and Long toasts are not told apart.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Android.App.Phone.ShowToast(Text);
    }
}
