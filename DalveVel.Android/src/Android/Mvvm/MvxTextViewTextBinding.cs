/*
 * Declares a one-way binding target on a TextView whose target type is string.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Commands;

namespace DalveVel.Android.Mvvm
{
    public class MvxTextViewTextBinding : MvxAndroidTargetBinding
    {
        private readonly TextView _textView;

        public MvxTextViewTextBinding(TextView textView) : base(textView)
        {
            _textView = textView;
        }

        protected override void SetValueImpl(object target, object value)
        {
        }

        /// <summary>
        /// The binding engine uses this type to convert source values before passing them to the
        /// target.
        /// </summary>
        public override Type TargetType
        {
            get { return typeof (string); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
