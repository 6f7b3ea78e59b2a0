/*
 * One-way binding that applies an Android Color as the text colour of a Button or TextView target.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace DalveVel.Android.Mvvm
{
    public class MvxTextColorBinding<T> : MvxAndroidTargetBinding
        where T : class
    {
        private readonly T _view;

        public MvxTextColorBinding(T view) : base(view)
        {
            _view = view;
        }

        public override void SetValue(object value)
        {
            // Values that are not a boxed Color, including null, are ignored.
            if ((value as global::Android.Graphics.Color?) != null)
            {
                var color = (global::Android.Graphics.Color)value;
                // Button derives from TextView, so this branch and the next act the same way; any
                // other target is left unchanged.
                if (_view is Button)
                {
                    (_view as Button).SetTextColor(color);
                    return;
                }
                if (_view is TextView)
                {
                    (_view as TextView).SetTextColor(color);
                    return;
                }
                return;
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
        }

        public override Type TargetType => typeof(global::Android.Graphics.Color);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
    }
}
