/*
 * Last-period screen opened from the menu that returns a bool to its caller. Prepare with
 * parameters records whether the start date equals the algorithm's default date and marks that it
 * ran. Initialize then sets the menu flag only when that Prepare did not run. ReturnResultCommand
 * closes with a result, and destroying a finishing view cancels a still-pending completion source.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuLastPeriodViewModel : LastPeriodViewModel, IMvxViewModel<LastPeriodParameters, bool>
	{
        /// <summary>
        /// Set by Prepare(parameters). MvvmCross calls Prepare before Initialize, so Initialize can
        /// read it.
        /// </summary>
        private bool prepareRun;
        public  TaskCompletionSource<object> CloseCompletionSource { get; set; }

		public MenuLastPeriodViewModel(
            IMvxNavigationService navigationService, 
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IProfileService profileService, IAppValues appValues,
            IAlgorithmDataProvider algorithmDataProvider,
            IAlgoService algoService, IMvxMessenger messenger,
            IDataSyncService dataSyncService,
            ICalendarHandler calendarHandler
)
            : base(navigationService, alertService, analyticsService, profileService, appValues, algorithmDataProvider, algoService, messenger, dataSyncService, calendarHandler)
		{
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels only when the view is finishing and the task has not yet completed or
            // faulted. TrySetCanceled returns false instead of throwing if the task completed in
            // the meantime.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }

		private async Task ReturnResultTask(bool result)
		{
            // Closing with a result completes the caller's navigation await with this bool.
            await NavigationService.Close(this, result);
		}

        public IMvxAsyncCommand<bool> ReturnResultCommand => new MvxAsyncCommand<bool>(ReturnResultTask);

        public override Task Initialize()
        {
            // If the parameterised Prepare ran, FromMenu is left as the parameters set it.
            // Otherwise it is forced to true, provided parameters exist.
            if (!prepareRun && NavigationParameters != null)
            {
                NavigationParameters.FromMenu = true;
            }
            return base.Initialize();
        }

        public void Prepare(LastPeriodParameters parameters)
        {
            base.Prepare(parameters);

            if (parameters != null)
            {
                // A start date on the same day as DEFAULT_START_DATE gives true, meaning the last
                // period is unknown. Any other day gives false.
                LastPeriodNotKnown = parameters.StartDate.IsSameDay(AlgorithmConstants.DEFAULT_START_DATE);
            }
            else
            {
                // Without parameters there is no date to compare, so the period is treated as not
                // known.
                LastPeriodNotKnown = true;
            }

            prepareRun = true;
        }
    }
}
