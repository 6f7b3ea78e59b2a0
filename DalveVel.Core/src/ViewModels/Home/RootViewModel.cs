/*
 * Abstract base for root screens. Subclasses supply ShowInitialViewModelsTask, which the view
 * triggers through ShowInitialViewModelCommand, and NavigationParameters fulfils
 * INavigationParameters as a settable property.
 */
using System.Threading.Tasks;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Home
{
    public abstract class RootViewModel : BaseViewModel, INavigationParameters
    {
        public RootViewModel(IMvxNavigationService navigationService, IAlertService alertService
            , IAnalyticsService analyticsService, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        /// <summary>
        /// A new command wrapping the subclass's task is created on every read.
        /// </summary>
        public IMvxAsyncCommand ShowInitialViewModelCommand => new MvxAsyncCommand(ShowInitialViewModelsTask);

        protected abstract Task ShowInitialViewModelsTask();

        public NavigationParameters NavigationParameters { get; set; }
    }
}
