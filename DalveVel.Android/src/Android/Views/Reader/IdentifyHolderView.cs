/*
 * Runs the identify-holder step of reader setup in an activity bound through
 * IdentifyHolderViewBinder. The screen has a connect button and six positioned buttons for
 * choosing icons. Besides setting up the toolbar, OnCreate subscribes to
 * AndroidCloseIdentifyHolderMessage through the MvvmCross messenger, and OnDestroy removes that
 * subscription. When the message arrives, this screen navigates up and then publishes
 * AndroidCloseSetupHolderMessage, which SetupReaderView listens for. One message therefore closes
 * both screens in turn.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Messages;

namespace DalveVel.Android.Views.Reader
{
    [ViewBinder(typeof(IdentifyHolderViewBinder), false)]
    [Activity(Label = "",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
              Theme = "@style/AltatraMain")]
    public partial class IdentifyHolderView : BaseActivity<IdentifyHolderViewModel>, IIdentifyHolderView
    {
        private IMvxMessenger _messenger;
        /// <summary>
        /// The token is kept so that the same subscription can be removed in OnDestroy.
        /// </summary>
        private MvxSubscriptionToken _closeHolderToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _closeHolderToken = _messenger.Subscribe<AndroidCloseIdentifyHolderMessage>(AndroidCloseHolderAction);
        }

        protected override void OnDestroy()
        {
            // Unsubscribing before base teardown means a close message published after this point
            // no longer reaches this activity.
            _messenger.Unsubscribe<AndroidCloseIdentifyHolderMessage>(_closeHolderToken);
            base.OnDestroy();
        }

        /// <summary>
        /// The override does not call base, so no instance state is written to the bundle when
        /// Android asks the activity to save its state.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
        }

        private void AndroidCloseHolderAction(AndroidCloseIdentifyHolderMessage obj)
        {
            try
            {
                // Any exception from navigating up is discarded, so the publish below still runs
                // and the setup screen is still told to close.
                OnNavigateUp();
            }
            catch (Exception)
            {
            }

            // Passes this activity as the message sender. SetupReaderView reacts by navigating up
            // as well.
            _messenger.Publish(new AndroidCloseSetupHolderMessage(this));
        }



        protected override int LayoutResource => Resource.Layout.identifyholderview;

        #region Controls

        public Button Connect => FindViewById<Button>(Resource.Id.connect);
        public TextView ConnectTitle => FindViewById<TextView>(Resource.Id.connectTitle);
        public TextView SelectIcons => FindViewById<TextView>(Resource.Id.selecticons);
        public Button TopLeft => FindViewById<Button>(Resource.Id.topLeft);
        public Button TopRight => FindViewById<Button>(Resource.Id.topRight);
        public Button MiddleLeft => FindViewById<Button>(Resource.Id.middleLeft);
        public Button MiddleRight => FindViewById<Button>(Resource.Id.middleRight);
        public Button BottomLeft => FindViewById<Button>(Resource.Id.bottomLeft);
        public Button BottomRight => FindViewById<Button>(Resource.Id.bottomRight);
        #endregion

        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
