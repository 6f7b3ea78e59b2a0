/*
 * One-way binding that applies an Android Color as a background, either directly on a View or on
 * an Activity's window decor view.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace DalveVel.Android.Mvvm
{
    public class MvxBackgroundColorBinding<T> : MvxAndroidTargetBinding
        where T : class
    {
        private readonly T _view;

        public MvxBackgroundColorBinding(T view) : base(view)
        {
            _view = view;
        }

        public override void SetValue(object value)
        {
            // The as-cast yields null for anything that is not a boxed Color, including null, so
            // such values are ignored.
            if ((value as global::Android.Graphics.Color?) != null)
            {
                var color = (global::Android.Graphics.Color)value;
                // A target that is neither a View nor an Activity is left unchanged.
                if (_view is global::Android.Views.View)
                {
                    (_view as global::Android.Views.View).SetBackgroundColor(color);
                    return;
                }
                if (_view is global::Android.App.Activity)
                {
                    (_view as global::Android.App.Activity).Window.DecorView.SetBackgroundColor(color);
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
