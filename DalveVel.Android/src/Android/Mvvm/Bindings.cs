/*
 * Custom MvvmCross target bindings that run a bound command when the user presses the keyboard
 * action key in an EditText. The generic base subscribes to EditorAction on construction,
 * unsubscribes on dispose, and keeps the command handed over by SetValue. The IMvxCommand variant
 * also hides the soft keyboard before running its command.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.Target;

namespace DalveVel.Android.Mvvm
{
    public class MvxBaseEditTextEditorActionBinding<TCommand> : MvxAndroidTargetBinding
        where TCommand : ICommand
    {
        private readonly EditText _editText;

        /// <summary>
        /// Set only through SetValue; a bound value that is not a TCommand makes the cast there
        /// throw.
        /// </summary>
        protected virtual TCommand Command { set; get; }

        public MvxBaseEditTextEditorActionBinding(EditText editText) : base(editText)
        {
            _editText = editText;
            _editText.EditorAction += EditTextEditorAction;
        }

        protected virtual void EditTextEditorAction(object sender, TextView.EditorActionEventArgs e)
        {            
            // Only the Done action triggers the command, which receives the event arguments as its
            // parameter.
            if (Command != null && e.ActionId == ImeAction.Done)
            {
                Command.Execute(e);
            }
        }

        public override void SetValue(object value)
        {
            // Overriding SetValue itself means the empty SetValueImpl below is bypassed.
            Command = (TCommand) value;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                _editText.EditorAction -= EditTextEditorAction;

            base.Dispose(isDisposing);
        }

        public override Type TargetType => typeof (TCommand);

        protected override void SetValueImpl(object target, object value)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
    }

    public class MvxEditTextEditorActionBinding : MvxBaseEditTextEditorActionBinding<IMvxCommand>
    {
        public MvxEditTextEditorActionBinding(EditText editText) : base(editText) { }
        
        /// <summary>
        /// Unlike the base, this runs on any editor action, not only Done, and executes without a
        /// parameter.
        /// </summary>
        protected override void EditTextEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The activity is looked up when the event fires, from the current top activity
            // provider.
            HideKeyboard(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            Command?.Execute();
        }
        
        public static void HideKeyboard(Activity activity)
        {
            // With no activity or no focused view there is no window token for the input manager,
            // so nothing is hidden.
            if (activity == null || activity.CurrentFocus == null)
            {
                return;
            }
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
        }
    }
}
