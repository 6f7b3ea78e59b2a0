/*
 * Target bindings that run a bound command when an EditText gains or loses focus. By default the
 * generic base subscribes to FocusChange and passes the new focus state as the command parameter.
 * The derived classes either keep that bool form or run a parameterless command only on leaving
 * the field or only on entering it.
 */
using System;
using System.Windows.Input;
using Android.Content;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android;

namespace DalveVel.Android.Mvvm
{
    public class MvxBaseEditTextFocusChangedBinding<TCommand> : MvxAndroidTargetBinding
        where TCommand : ICommand
    {
        private readonly global::Android.Widget.EditText _editText;

        protected virtual TCommand Command { set; get; }

        public MvxBaseEditTextFocusChangedBinding(global::Android.Widget.EditText editText) : base(editText)
        {
            _editText = editText;
            _editText.FocusChange += EditTextOnFocusChange;
        }

        protected virtual void EditTextOnFocusChange(object sender, global::Android.Views.View.FocusChangeEventArgs eventArgs)
        {
            if (Command != null)
            {
                // HasFocus is true when the field gained focus and false when it lost it.
                Command.Execute(eventArgs.HasFocus);
            }
        }

        public override void SetValue(object value)
        {
            // A null value is accepted and disables the handler; a value of any other type throws
            // on the cast.
            Command = (TCommand)value;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                _editText.FocusChange -= EditTextOnFocusChange;

            base.Dispose(isDisposing);
        }

        public override Type TargetType => typeof(TCommand);

        protected override void SetValueImpl(object target, object value)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
    }

    /// <summary>
    /// The bool-command variant uses the base handler as it is.
    /// </summary>
    public class MvxEditTextOnFocusChangedBinding : MvxBaseEditTextFocusChangedBinding<IMvxCommand<bool>>
    {
        public MvxEditTextOnFocusChangedBinding(global::Android.Widget.EditText editText) : base(editText) { }
    }

    public class MvxEditTextOnExitBinding : MvxBaseEditTextFocusChangedBinding<IMvxCommand>
    {
        public MvxEditTextOnExitBinding(global::Android.Widget.EditText editText) : base(editText) { }

        protected override void EditTextOnFocusChange(object sender, global::Android.Views.View.FocusChangeEventArgs eventArgs)
        {
            // Fires only when focus is lost.
            if (!eventArgs.HasFocus && Command != null)
            {
                Command.Execute();
            }
        }
    }

    public class MvxEditTextOnEnterBinding : MvxBaseEditTextFocusChangedBinding<IMvxCommand>
    {
        public MvxEditTextOnEnterBinding(global::Android.Widget.EditText editText) : base(editText) { }

        protected override void EditTextOnFocusChange(object sender,
                global::Android.Views.View.FocusChangeEventArgs eventArgs)
        {
            // Fires only when focus is gained.
            if (eventArgs.HasFocus && Command != null)
            {
                Command.Execute();
            }
        }
    }
}
