/*
 * Hosts three result pages (today, calendar and compare), resolved from the IoC container in
 * Prepare and kept in Items in that fixed order, which GetNextViewModel and GetPreviousViewModel
 * use for paging. The view sets CurrentViewModel, and ShowTodayButton, ShowHintButton and
 * ShowHintCommand inspect its runtime type to decide what the top bar shows or forwards to.
 * Appearing and disappearing are passed on to every page through HostAppearing, and appearing also
 * enables the Bluetooth background task. SetSelectedDate and the paging methods reset
 * App.SelectedDate to today in the cases they check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Home
{
    public class MyResultsViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;

        public MyResultsViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService, IMvxMessenger messenger, IBluetoothConnectionManager bluetoothConnectionManager) : base(
            navigationService, alertService, analyticsService, messenger)
        {
            _messenger = messenger;
            _bluetoothConnectionManager = bluetoothConnectionManager;

            Items = new List<IMvxViewModel>();

            // Navigates to the separate ResultsPagingViewModel screen instead of moving between
            // the pages held in Items.
            ShowResultsPagingCommand = new MvxAsyncCommand(() => NavigationService.Navigate<ResultsPagingViewModel>());
        }

        public IList<IMvxViewModel> Items { get; }

        public IMvxViewModel CurrentViewModel { get; set; }

        public IMvxAsyncCommand ShowResultsPagingCommand { get; }

        public bool ShowTodayButton
		{
			get
			{
				return GetShowTodayButton();
			}
		}

		bool GetShowTodayButton()
		{
			if(CurrentViewModel is CalendarResultsViewModel calViewModel)
			{
				// True only for the calendar page when it has a selected date that is not today,
				// so with no selection the button stays hidden.
				return calViewModel.SelectedDateData != null && !calViewModel.SelectedDateData.Date.IsSameDay(SystemDate.Today);
			}

			return false;
		}

		public bool ShowHintButton
		{
			get
			{
				return GetShowHintButton();
			}
		}

		bool GetShowHintButton()
		{
			if(CurrentViewModel is CalendarResultsViewModel || CurrentViewModel is CompareResultsViewModel)
			{
				return true;
			}

			return false;
		}

		Task ShowHintTask()
		{
			if(CurrentViewModel is CalendarResultsViewModel calViewModel)
			{
				return calViewModel.TopBarCommand.ExecuteAsync();
			}
			else if(CurrentViewModel is CompareResultsViewModel compareViewModel)
			{
				return compareViewModel.TopBarCommand.ExecuteAsync();
			}

			return null;
		}

		/// <summary>
		/// The getter builds a new command on each read, and it forwards to the TopBarCommand of
		/// whichever calendar or compare page is current.
		/// </summary>
		public IMvxAsyncCommand ShowHintCommand => new MvxAsyncCommand(ShowHintTask);

        public void SelectToday()
        {
            _messenger.Publish(new SelectTodayMessage(this));
        }

        public void SetSelectedDate(IMvxViewModel navigatingToViewModel, IMvxViewModel previousViewModel)
        {
            // The date is reset to today unless the previous screen was AddDataViewModel, in which
            // case the selected date is kept; navigatingToViewModel is not consulted.
            if (!(previousViewModel is AddDataViewModel))
                App.SelectedDate = SystemDate.Today;
        }

        public override void Prepare()
        {
            base.Prepare();

            // Insertion order is the paging order: index 0 today, 1 calendar, 2 compare. Each call
            // appends, so a second Prepare would add another three items.
            Items.Add(Mvx.IoCProvider.Resolve<TodayResultsViewModel>());
            Items.Add(Mvx.IoCProvider.Resolve<CalendarResultsViewModel>());
            Items.Add(Mvx.IoCProvider.Resolve<CompareResultsViewModel>());

            foreach (var item in Items)
            {
                // The pages are prepared here directly, without going through the navigation
                // service.
                item.Prepare();
            }
        }

        public IMvxViewModel GetDefaultViewModel()
        {
            return Items.FirstOrDefault();
        }

        public IMvxViewModel GetNextViewModel(IMvxViewModel currentViewModel)
        {
            var nextViewModel = default(IMvxViewModel);

            // Pages are matched by reference. Trace: today gives calendar, calendar gives compare,
            // and compare matches neither branch and gives null. ElementAt(1) needs at least two
            // items, which Prepare supplies.
            if (currentViewModel == Items.First())
            {
                nextViewModel = Items.ElementAt(1);
            }
            else if (currentViewModel == Items.ElementAt(1))
            {
                nextViewModel = Items.Last();
            }

            // Leaving the today or compare page resets the selected date to today, whether or not
            // a next page exists.
            if (currentViewModel is CompareResultsViewModel || currentViewModel is TodayResultsViewModel)
                App.SelectedDate = SystemDate.Today;

            return nextViewModel;
        }

        public IMvxViewModel GetPreviousViewModel(IMvxViewModel currentViewModel)
        {
            var previousViewModel = default(IMvxViewModel);

            // This mirrors GetNextViewModel: compare gives calendar, calendar gives today, and
            // today gives null.
            if (currentViewModel == Items.Last())
            {
                previousViewModel = Items.ElementAt(1);
            }
            else if (currentViewModel == Items.ElementAt(1))
            {
                previousViewModel = Items.First();
            }

            if (currentViewModel is CompareResultsViewModel || currentViewModel is TodayResultsViewModel)
                App.SelectedDate = SystemDate.Today;

            return previousViewModel;
        }

        public override void ViewAppeared()
        {
            // Each page learns that the host is visible and whether it is the current page. Cast
            // requires every item to be a BaseViewModel.
            foreach(var viewModel in Items.Cast<BaseViewModel>())
            {
                viewModel.HostAppearing(true, viewModel == CurrentViewModel);
            }

            base.ViewAppeared();

            // Runs after the pages and the base class have handled the appearance.
            _bluetoothConnectionManager.EnableBackgroundTask();
        }

        public override void ViewDisappearing()
        {
            // On disappearing no page counts as current, so every page gets false for both flags.
            foreach(var viewModel in Items)
            {
                ((BaseViewModel)viewModel).HostAppearing(false, false);
            }

            base.ViewDisappearing();
        }
    }
}
