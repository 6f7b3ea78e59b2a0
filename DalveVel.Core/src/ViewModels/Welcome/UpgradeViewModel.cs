/*
 * Runs a native database upgrade while a progress bar fills over a fixed time limit. When the view
 * appears, the work moves to a background task. That task first waits for connectivity by
 * repeating an alert, then runs a timer task and an upgrade task together. The two share the
 * _upgradeDone flag and a cancellation token source. The timer advances Progress, and with it the
 * integer AndroidProgress, until the upgrade reports it is done or 60 seconds pass, and on timeout
 * it cancels the upgrade. Whatever the outcome, including errors, the screen then navigates to the
 * welcome screen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Database.Native_App;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;
using static DalveVel.Core.Localisation.CoreText;
using IAlertService = DalveVel.Core.Services.IAlertService;
using IAnalyticsService = DalveVel.Core.Services.IAnalyticsService;

namespace DalveVel.Core.ViewModels.Welcome
{
    public class UpgradeViewModel : BaseViewModel
    {
        private Services.ILocalNotificationService _localNotifications;

        /// <summary>
        /// This limit sets both how long the progress bar takes to fill and when the upgrade is
        /// cancelled.
        /// </summary>
        private const int TotalSecondsToWaitForUpgrade = 60;

        private readonly IConnectivity _connectivity;
        private readonly IXamarinUpgradeService _xamarinUpgradeService;
        /// <summary>
        /// The upgrade task sets this flag and the timer loop polls it on another thread, so it
        /// ends the loop early.
        /// </summary>
        private bool _upgradeDone;

        public UpgradeViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService,
                                Services.ILocalNotificationService localNotifications,
                                IMvxMessenger messenger, IConnectivity connectivity, IXamarinUpgradeService xamarinUpgradeService)
            : base(navigationService, alertService, analyticsService, messenger)
        {
            _connectivity = connectivity;
            _xamarinUpgradeService = xamarinUpgradeService;
            _localNotifications = localNotifications;
        }

        public string UpdatingLabelContent => CT_UpgradeView_Updating_Label;
        public string InternetLabelContent => CT_UpgradeView_Internet_Label;

        private float _progress;
        private int _progressPercentage;

        public float Progress
        {
            get => _progress;
            private set
            {
                SetProperty(ref _progress, value);
                // Example: a value of 0.12345 times 10000 gives 1234.5, which rounds up to 1235.
                // The result is clamped to 0..10000, so values outside 0 to 1 land at the ends.
                AndroidProgress = (int) Math.Max(0, Math.Min(Math.Ceiling(value * AndroidProgressMax), AndroidProgressMax));
            }
        }

        public int AndroidProgress
        {
            get => _progressPercentage;
            private set => SetProperty(ref _progressPercentage, value);
        }

        /// <summary>
        /// The integer scale gives the Android bar a step of one ten-thousandth of the full range.
        /// </summary>
        public static int AndroidProgressMax => 10000;

        public override void Prepare()
        {
            base.Prepare();

            // Badges and notifications are cleared before the upgrade starts.
            _localNotifications.ClearBadgeNumbers();
            _localNotifications.ClearAllNotifications();
            Progress = 0.0f;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The task is not awaited, so ViewAppeared returns at once and the upgrade runs on the
            // thread pool.
            Task.Run(ViewAppearedAsync);
        }

        private async Task ViewAppearedAsync()
        {
            // Any failure while upgrading is swallowed, and the finally block navigates to the
            // welcome screen in every case.
            try
            {
                await InitializeUpgradeScreen();
            }
            catch
            {
            }
            finally
            {
                await NavigationService.Navigate<WelcomeViewModel>();
            }
        }

        private async Task InitializeUpgradeScreen()
        {
            // Each pass waits for the user to close the alert and then checks connectivity again,
            // so the loop ends only once a connection exists.
            while (!_connectivity.IsConnected)
            {
                await AlertService.Show(CT_Alert_Common_InternetConnectionError_Title, CT_Alert_Common_InternetConnectionError_Caption, CT_Alert_Common_Close_Button, "");
            }

            var source = new CancellationTokenSource();
            // Example: 15 seconds after the start, 15000 / 60000 gives a Progress of 0.25 and an
            // AndroidProgress of 2500. Updates repeat roughly every 20 ms.
            var timer = Task.Run(async () =>
            {
                var startTime = SystemDate.Now;
                var endTime = startTime.AddSeconds(TotalSecondsToWaitForUpgrade);
                var totalTimeInMilliseconds = (endTime - startTime).TotalMilliseconds;

                // The clock is read again on each pass, and the loop stops at the time limit or as
                // soon as _upgradeDone is set.
                for (var now = startTime;
                     now < endTime && !_upgradeDone;
                     now = SystemDate.Now)
                {
                    Progress = (float) ((now - startTime).TotalMilliseconds / totalTimeInMilliseconds);
                    await Task.Delay(TimeSpan.FromMilliseconds(20));
                }

                // The bar is set to full even when the upgrade finished early.
                Progress = 1.0f;
                if (!_upgradeDone)
                {
                    // The token is cancelled only on timeout, and this stops the upgrade only if
                    // UpgradeNativeDatabase observes the token.
                    source.Cancel(); //timer ran out...cancel the upgrade task
                }
            });

            var upgrade = Task.Run(() => UpgradeDatabase(source.Token));

            // Both tasks are awaited, and the timer exits within about 20 ms of _upgradeDone being
            // set.
            await Task.WhenAll(timer, upgrade);
        }

        private async Task UpgradeDatabase(CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation and any other exception from the upgrade are swallowed here.
                await _xamarinUpgradeService.UpgradeNativeDatabase(cancellationToken);
            }
            catch
            {
            }
            finally
            {
                // Because this is in finally, the flag is set after success, failure or
                // cancellation alike, which lets the timer loop end.
                _upgradeDone = true;
                // IsUpgradeRequired is checked after every outcome, including a cancelled or
                // failed run.
                if (_xamarinUpgradeService.IsUpgradeRequired)
                {
                    _xamarinUpgradeService.ForceUpgradeCompletion();
                }
            }
        }
    }
}
