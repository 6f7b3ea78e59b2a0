/*
 * Shows the reader setup steps and the button that leads on to identifying the holder, bound
 * through SetupReaderViewBinder. The up arrow appears only when the app already has a current
 * device. OnCreate subscribes to AndroidCloseSetupHolderMessage, which IdentifyHolderView
 * publishes after closing itself, and the handler then navigates this screen up as well. OnDestroy
 * removes that subscription. Permission results from Android are handed to the shared IPermissions
 * service.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using MvvmCross.Plugin.Messenger;
using System;
using DalveVel.Core.Messages;
using MvvmCross;

namespace DalveVel.Android.Views.Reader
{
    [ViewBinder(typeof(SetupReaderViewBinder), false)]
    [Activity(Label = "",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
              Theme = "@style/AltatraMain")]
    public partial class SetupReaderView : BaseActivity<SetupReaderViewModel>, ISetupReaderView
    {
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _closeHolderToken;

        /// <summary>
        /// Resolves IAppValues on each call. A null CurrentDevice returns false, so no up arrow is
        /// offered.
        /// </summary>
        protected bool ShouldShowBackButton()
        {
            return Mvx.IoCProvider.Resolve<IAppValues>().CurrentDevice != null;
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetSupportActionBar(Toolbar);
            // The action bar is installed either way; only the up arrow depends on the device
            // check.
            if (ShouldShowBackButton())
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _closeHolderToken = _messenger.Subscribe<AndroidCloseSetupHolderMessage>(AndroidCloseHolderAction);
        }

        protected override void OnDestroy()
        {
            // Removes the handler before base teardown, so later close messages do not reach this
            // instance.
            _messenger.Unsubscribe<AndroidCloseSetupHolderMessage>(_closeHolderToken);
            base.OnDestroy();
        }

        /// <summary>
        /// Empty and without a base call, so nothing is saved into outState.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
        }

        private void AndroidCloseHolderAction(AndroidCloseSetupHolderMessage obj)
        {
            try
            {
                // Any exception from navigating up is swallowed, so a failed close is silently
                // ignored.
                OnNavigateUp();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Passes only the first grant result on and ignores requestCode and permissions. An empty
        /// grantResults array (an interrupted request) is not passed on.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (grantResults != null && grantResults.Length > 0)
            {
                // Permission is an Android enum whose Granted value is 0 and Denied value is -1,
                // so a granted result is sent on as 0. The second argument is always null here.
                Mvx.IoCProvider.Resolve<IPermissions>().OnRequestPermissionsResult((int)grantResults[0], null);
            }
        }

        protected override int LayoutResource => Resource.Layout.setupview;

        #region Controls

        public TextView WelcomeMessageLabel => FindViewById<TextView>(Resource.Id.welcomemessageLabel);
        public TextView Step1Label => FindViewById<TextView>(Resource.Id.step1Label);
        public TextView Step2Label => FindViewById<TextView>(Resource.Id.step2Label);
        public TextView Step3Label => FindViewById<TextView>(Resource.Id.step3Label);
        public TextView Step4Label => FindViewById<TextView>(Resource.Id.step4Label);
        public Button HolderButton => FindViewById<Button>(Resource.Id.gotHolder);

        #endregion

        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
