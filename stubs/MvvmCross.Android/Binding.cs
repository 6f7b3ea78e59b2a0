// Stands in for MvvmCross's Android layer: the Android binding context and layout inflater holder, the Android
// target binding base and the built-in target bindings of the Android views. Written from the callers.
using System;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public class MvxSimpleLayoutInflater : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflater(LayoutInflater layoutInflater)
        {
            LayoutInflater = layoutInflater;
        }

        public LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>A binding context that inflates layouts through its inflater holder (the layouts hold no bindings of their own).</summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
        {
            Context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        protected Context Context { get; }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => LayoutInflaterHolder.LayoutInflater.Inflate(resourceId, viewGroup, attachToRoot);
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target) { }
    }

    /// <summary>The text of a TextView; an EditText reports typed text back (two-way).</summary>
    public class MvxTextViewTextTargetBinding : MvxPropertyInfoTargetBinding
    {
        public MvxTextViewTextTargetBinding(TextView view)
            : base(view, typeof(TextView).GetProperty(nameof(TextView.Text)), view is EditText ? nameof(TextView.TextChanged) : null,
                view is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay)
        {
        }
    }

    /// <summary>The check of a checkable view, reported back when the user changes it (two-way).</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxPropertyInfoTargetBinding
    {
        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view)
            : base(view, typeof(CompoundButton).GetProperty(nameof(CompoundButton.Checked)), nameof(CompoundButton.CheckedChange), MvxBindingMode.TwoWay)
        {
        }
    }

    /// <summary>A click runs the bound command when it can execute; the view is enabled while the command can execute.</summary>
    public class MvxViewClickBinding : MvxAndroidTargetBinding
    {
        readonly View _view;
        ICommand _command;

        public MvxViewClickBinding(View view) : base(view)
        {
            _view = view;
            _view.Click += ViewOnClick;
        }

        public override Type TargetType => typeof(ICommand);

        void ViewOnClick(object sender, EventArgs e)
        {
            if (_command != null && _command.CanExecute(null))
                _command.Execute(null);
        }

        protected override void SetValueImpl(object target, object value)
        {
            if (_command != null)
                _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
            _command = value as ICommand;
            if (_command != null)
                _command.CanExecuteChanged += CommandOnCanExecuteChanged;
            CommandOnCanExecuteChanged(null, EventArgs.Empty);
        }

        void CommandOnCanExecuteChanged(object sender, EventArgs e) => _view.Enabled = _command == null || _command.CanExecute(null);

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _view.Click -= ViewOnClick;
                if (_command != null)
                    _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>The app keeps a field of this type (handed to the hint popups); no member of it is called.</summary>
    public class MvxAdapter : Java.Lang.Object
    {
    }
}
