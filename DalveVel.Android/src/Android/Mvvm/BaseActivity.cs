/*
 * Base for MvvmCross activities. It inflates the layout chosen by the subclass, attaches the
 * shared view binder and wires an optional help button to the view model's helpline action. Up
 * navigation finishes the activity before the base handling runs.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using DalveVel.Core.Mvvm;

namespace DalveVel.Android.Mvvm
{
    public abstract class BaseActivity<T> : MvxActivity<T> where T : BaseViewModel, IMvxViewModel
    {
        protected abstract int LayoutResource { get; }

        /// <summary>
        /// Looked up again on each access, and null when the layout has no helpButton view.
        /// </summary>
        public ImageView HelpButton => FindViewById<ImageView>(Resource.Id.helpButton);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(LayoutResource);

            CoreViewBinder.AttachViewBinder(this);

            // Layouts without a help button skip the click wiring.
            if (HelpButton != null)
            {
                HelpButton.Click += HandleHelpHandler;
            }
        }

        public override bool OnNavigateUp()
        {
            Finish();
            return base.OnNavigateUp();
        }

        public override bool OnSupportNavigateUp()
        {
            Finish();
            return base.OnSupportNavigateUp();
        }

        private void HandleHelpHandler(object sender, EventArgs e)
        {
            // Help taps do nothing when the view model is not a BaseViewModelWithHelp.
            if (ViewModel is BaseViewModelWithHelp)
            {
                (ViewModel as BaseViewModelWithHelp).ShowContactHelpline();
            }
        }
    }
}
