/*
 * Shows the today, calendar and compare pages by navigating to each of them, and is reached
 * through MyResultsViewModel's ShowResultsPagingCommand. CurrentViewModel is set from outside. The
 * Today button and hint logic read its runtime type just as MyResultsViewModel does. Unlike that
 * class, it keeps no list of pages, does not pass appearance on to them and does not touch
 * Bluetooth.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DalveVel.Core.Messages;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;

namespace DalveVel.Core.ViewModels.Home
{
    public class ResultsPagingViewModel : MvxNavigationViewModel
    {
        private readonly IMvxMessenger _messenger;

        public ResultsPagingViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            // The messenger is taken from the IoC container here, because the constructor only
            // receives logging and navigation.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        public IMvxViewModel CurrentViewModel { get; set; }

        public bool ShowTodayButton
        {
            get
            {
                return GetShowTodayButton();
            }
        }

        bool GetShowTodayButton()
        {
            if (CurrentViewModel is CalendarResultsViewModel calViewModel)
            {
                // Visible only when the calendar page has a selected date that is not today.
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
            if (CurrentViewModel is CalendarResultsViewModel || CurrentViewModel is CompareResultsViewModel)
            {
                return true;
            }

            return false;
        }

        Task ShowInitialViewModels()
        {            
            // All three navigations start at once, and the returned task completes when every one
            // has finished; if any of them fails, the combined task faults.
            return Task.WhenAll(new List<Task>()
            {
                NavigationService.Navigate<TodayResultsViewModel>(),
                NavigationService.Navigate<CalendarResultsViewModel>(),
                NavigationService.Navigate<CompareResultsViewModel>()
            });
        }

        Task ShowHintTask()
        {
            if (CurrentViewModel is CalendarResultsViewModel calViewModel)
            {
                return calViewModel.TopBarCommand.ExecuteAsync();
            }
            else if (CurrentViewModel is CompareResultsViewModel compareViewModel)
            {
                return compareViewModel.TopBarCommand.ExecuteAsync();
            }

            return null;
        }

        /// <summary>
        /// Each read of these command properties builds a new MvxAsyncCommand.
        /// </summary>
        public IMvxAsyncCommand ShowInitialViewModelsCommand => new MvxAsyncCommand(ShowInitialViewModels);

        public IMvxAsyncCommand ShowHintCommand => new MvxAsyncCommand(ShowHintTask);

        public void SelectToday()
        {
            // Announces to messenger subscribers that today should be selected, with this view
            // model as the sender.
            _messenger.Publish(new SelectTodayMessage(this));
        }

        public void SetSelectedDate(IMvxViewModel navigatingToViewModel, IMvxViewModel previousViewModel)
        {
            // The selected date is kept only when returning from AddDataViewModel; otherwise it
            // becomes today.
            if (!(previousViewModel is AddDataViewModel))
                App.SelectedDate = SystemDate.Today;
        }

        public override void ViewAppeared()
        {           
            base.ViewAppeared();           
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }
    }
}
