/*
 * Shows the Today page: a cycle wheel drawn by SkiaSharp, an icon and caption beside it, a
 * notification panel that can be expanded, and the add-data button. OnViewCreated creates the
 * wheel, squares its canvas to half the screen height and hooks painting, refresh, click and
 * layout events. It also subscribes to the expand/collapse message, which OnDestroyView drops
 * again. The binder sets the icon and notification properties. Their setters resize the image
 * views and caption, then recompute whether the expand arrow is needed from the caption's
 * ellipsis.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.NavigationStrategies;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.CustomControls;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Helpers;
using DalveVel.Android.Mvvm;
using DalveVel.Android.Views.Common;
using Google.Android.Material.FloatingActionButton;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Plugin.Messenger;
using DalveVel.Android.Views.Profile;
using Android.Net;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(TodayResultsViewBinder))]
    public class TodayScreenFragment :
        MvxSupportFragment<TodayResultsViewModel>, ITodayResultsView
    {
        /// <summary>
        /// Resolved when the fragment is constructed and used for the expand/collapse subscription
        /// and its removal.
        /// </summary>
        readonly IMvxMessenger _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        protected override int LayoutResource => Resource.Layout.TodayFragment;
        public SkiaCycleWheel CycleWheel { get; private set; }

        #region Controls

        public FloatingActionButton AddDataButton => Activity.FindViewById<FloatingActionButton>(Resource.Id.actionButton);
        public TextView CycleDay => Activity.FindViewById<TextView>(Resource.Id.cycleDay);
        public TextView CycleDayNumber => Activity.FindViewById<TextView>(Resource.Id.cycleDayNumber);
        public View CycleDayLine => Activity.FindViewById<View>(Resource.Id.cycledayLine);
        public SkiaSharp.Views.Android.SKCanvasView CycleWheelContainer => Activity.FindViewById<SkiaSharp.Views.Android.SKCanvasView>(Resource.Id.cycleWheelContainer);
        public ImageView CycleWheelIconImageView => Activity.FindViewById<ImageView>(Resource.Id.cycleWheelImageView);
        public ImageView NotificationIconImageView => Activity.FindViewById<ImageView>(Resource.Id.notificationIconImageView);
        public TextView CycleWheelCaption => Activity.FindViewById<TextView>(Resource.Id.cycleWheelCaption);
        public TextView NotificationCaption => Activity.FindViewById<TextView>(Resource.Id.notificationCaption);
        public TextView CycleWheelDescription => Activity.FindViewById<TextView>(Resource.Id.cycleWheelDescription);
        public View CycleWheelDivider => Activity.FindViewById<View>(Resource.Id.cycleWheelDivider);
        public RelativeLayout NotificationLayout => Activity.FindViewById<RelativeLayout>(Resource.Id.notificationLayout);
        public ImageView NotificationExpand => Activity.FindViewById<ImageView>(Resource.Id.notificationIconExpand);
        public RelativeLayout WheelInfo => Activity.FindViewById<RelativeLayout>(Resource.Id.wheelInfo);
        public AndroidX.ViewPager.Widget.ViewPager ViewPager => Activity.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewPager);

        #endregion

        /// <summary>
        /// Setting this shows the notification panel or makes it Invisible, so its space stays
        /// reserved.
        /// </summary>
        public bool Notification
        {
            get => _notificationLayout;
            set => SetNotificationLayout(value);
        }
        public string NotificationIcon
        {
            get => _notificationIcon;
            set => SetNotificationIcon(value);
        }

        public string Title { get; set; }

        public object BinderInstance { get; set; }

        string _cycleWheelIcon;
        string _notificationIcon;
        bool _notificationLayout;
        bool _isNotificationExpanded = false;

        MvxSubscriptionToken _expandCollapseToken;

        private bool IsNotificationExpanded
        {
            get
            {
                return _isNotificationExpanded;
            }
            set {
                _isNotificationExpanded = value;
                // Collapsed shows at most 4 caption lines and an unrotated arrow; expanded lifts
                // the line limit and turns the arrow 180 degrees to point the other way.
                NotificationCaption.SetMaxLines(_isNotificationExpanded ? int.MaxValue : 4);
                NotificationExpand.Rotation = _isNotificationExpanded ? 180 : 0;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Starts each new view collapsed, which also applies the 4-line limit before the
            // caption is first laid out.
            IsNotificationExpanded = false;

            // Scale is the display density, so Gap and Offset behave as density-independent
            // values; on a 3.0-density screen the wheel receives 3 as its scale.
            CycleWheel = new SkiaCycleWheel
            {
                Gap = 15,
                Offset = 40,
                Scale = Resources.DisplayMetrics.Density
            };

            //subscribe to the cyclewheel's paint surface event
            CycleWheelContainer.PaintSurface += OnPainting;
            // The wheel raises OnRefresh when it needs redrawing; invalidating the canvas makes
            // Android raise PaintSurface, which calls CycleWheel.Paint.
            CycleWheel.OnRefresh += Refresh;
            AddDataButton.Click += AddDataActionButton_Click;

            // Whether the caption is ellipsized is only known after layout, so the arrow is
            // re-evaluated on each caption layout change.
            NotificationCaption.LayoutChange += NotificationCaption_LayoutChange;

            base.OnViewCreated(view, savedInstanceState);

            // Subscribed after base.OnViewCreated; the token is used in OnDestroyView to
            // unsubscribe, so messages stop once the view is gone.
            _expandCollapseToken = _messenger.Subscribe<ExpandCollapseTodayNotificationMessage>(HandleExpandCollapseTodayNotificationMessage);
            LayoutContainer();
        }

        public void LayoutContainer()
        {
            // The canvas is forced square with each side half the screen height; for a
            // 1920-pixel-tall screen it becomes 960 by 960.
            var height = Context.Resources.DisplayMetrics.HeightPixels / 2;
            var layoutParameters = CycleWheelContainer.LayoutParameters;
            layoutParameters.Height = height;
            layoutParameters.Width = height;
            CycleWheelContainer.LayoutParameters = layoutParameters;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            AddDataButton.Click -= AddDataActionButton_Click;
            // Unsubscribing here means the handler no longer touches caption views after they are
            // destroyed.
            _messenger.Unsubscribe<ExpandCollapseTodayNotificationMessage>(_expandCollapseToken);
        }

        public override void OnResume()
        {
            // The lookup by the viewPager id finds the host pager; only while its first (Today)
            // page is showing is the app-wide selected date reset to today, before the base resume
            // runs.
            if (ViewPager.CurrentItem == 0)
                App.SelectedDate = SystemDate.Today;

            base.OnResume();
        }

        private void HandleExpandCollapseTodayNotificationMessage(ExpandCollapseTodayNotificationMessage obj)
        {
            IsNotificationExpanded = !IsNotificationExpanded;
        }

        private ViewStates ShouldShowExpandIcon()
        {
            // An expanded caption always shows the arrow so the user can collapse it again.
            if (IsNotificationExpanded)
            {
                return ViewStates.Visible;
            }

            var textLayout = NotificationCaption.Layout;
            var lines = NotificationCaption.LineCount;

            if (lines > 0 && textLayout.GetEllipsisCount(lines - 1) > 0)
            {
                return ViewStates.Visible;
            }
            return ViewStates.Gone;
        }

        void OnPainting(object sender, SkiaSharp.Views.Android.SKPaintSurfaceEventArgs e)
        {
            CycleWheel.Paint(e);
        }

        void Refresh(object sender, EventArgs e)
        {
            CycleWheelContainer.Invalidate();
        }

        public string CycleWheelIcon
        {
            get { return _cycleWheelIcon; }
            set => SetCycleWheelIcon(value);
        }

        void SetNotificationIcon(string iconName)
        {
            _notificationIcon = iconName;
            // A null or empty name clears the image and collapses the icon to zero height.
            if (string.IsNullOrEmpty(_notificationIcon))
            {
                NotificationIconImageView.SetImageDrawable(null);
                AdjustForNoNotificationIconLayout();
                return;
            }
            else
            {
                // The name is resolved as a mipmap resource in this app's package; Android's
                // GetIdentifier returns 0 when no resource has that name.
                var resourceId = this.Resources.GetIdentifier(_notificationIcon, "mipmap", this.Context.PackageName);
                NotificationIconImageView.SetImageResource(resourceId);
                AdjustForNotificationIconLayout();
            }
        }

        void SetNotificationLayout(bool showLayout)
        {
            NotificationLayout.Visibility = showLayout ? ViewStates.Visible : ViewStates.Invisible;
        }

        void AdjustForNoNotificationIconLayout()
        {
            // Max height is in pixels: 0 hides the icon's space, while
            // AdjustForNotificationIconLayout caps it at 50; ForceLayout marks the view for
            // re-measuring on the next layout pass.
            NotificationIconImageView.SetMaxHeight(0);
            View.ForceLayout();
        }

        void AdjustForNotificationIconLayout()
        {
            NotificationIconImageView.SetMaxHeight(50);
            View.ForceLayout();
        }

        /// <summary>
        /// Same pattern as SetNotificationIcon, but the layout changes affect the caption beside
        /// the wheel as well as the icon.
        /// </summary>
        void SetCycleWheelIcon(string iconName)
        {
            _cycleWheelIcon = iconName;
            if (string.IsNullOrEmpty(_cycleWheelIcon))
            {
                CycleWheelIconImageView.SetImageDrawable(null);
                AdjustForNoCycleIconLayout();
                return;
            }
            else
            {
                var resourceId = this.Resources.GetIdentifier(_cycleWheelIcon, "mipmap", this.Context.PackageName);
                CycleWheelIconImageView.SetImageResource(resourceId);
                AdjustForCycleIconLayout();
            }
        }

        private void AdjustForCycleIconLayout()
        {
            // This uses the wheel's side, which LayoutContainer sets to half the screen height,
            // so the max width does not depend on the icon view's own current width.
            var width = Context.Resources.DisplayMetrics.HeightPixels / 2 * .25;
            // Example: 1920 pixels tall gives 1920 / 2 = 960 (integer division), times .25 = 240,
            // so the icon is at most 240 pixels wide. With an icon, the caption becomes a larger
            // two-line, start-aligned label next to it.
            CycleWheelCaption.TextSize = 26;
            CycleWheelIconImageView.SetMaxWidth((int)width);
            CycleWheelCaption.SetLines(2);
            CycleWheelCaption.TextAlignment = TextAlignment.ViewStart;
            NotificationExpand.Visibility = ShouldShowExpandIcon();

            View.ForceLayout();
            if (ViewModel == null)
            {
                return;
            }
            View.ForceLayout();

        }

        private void AdjustForNoCycleIconLayout()
        {
            // The factor makes the cast give 0 for any width under 10000 pixels, so the icon takes
            // no width and the caption returns to one centred line at 16.
            var width = CycleWheelIconImageView.Width * .0001;
            CycleWheelIconImageView.SetMaxWidth((int)width);
            CycleWheelCaption.TextSize = 16;
            CycleWheelCaption.SetLines(1);
            CycleWheelCaption.TextAlignment = TextAlignment.Center;
            NotificationExpand.Visibility = ShouldShowExpandIcon();

            View.ForceLayout();
            if (ViewModel == null)
            {
                return;
            }
            View.ForceLayout();
        }

        private void AddDataActionButton_Click(object sender, EventArgs e)
        {
            // A registered AddDataMenuStrategy takes over the button when it can execute;
            // otherwise the view model's own navigation to the add-data screen is used.
            var uiFavourite = Mvx.IoCProvider.Resolve<AddDataMenuStrategy>();

            if (uiFavourite != null && uiFavourite.CanExecute)
            {
                uiFavourite.Execute();
            }
            else
            {
                ViewModel.NavigateToAddDataViewModel();
            }
        }

        private void NotificationCaption_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            // The views are reached through Activity, so a layout change that arrives after the
            // fragment is detached is ignored.
            if (Activity == null) return;
                NotificationExpand.Visibility = ShouldShowExpandIcon();
        }
    }
}
