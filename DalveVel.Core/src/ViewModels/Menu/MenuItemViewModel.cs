/*
 * Abstract base for menu entries that pairs a display caption with an async command running the
 * subclass's ExecuteTask. Subclasses must implement all four GetStrategy overloads, which take
 * progressively more services.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Menu
{
    public abstract class MenuItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Nothing in this base assigns it or calls GetStrategy, so subclasses must set it.
        /// </summary>
        protected IMenuStrategy MenuStrategy { get; set; }

        public string Caption { get; set; }
        public IMvxAsyncCommand ExecuteCommand
        {
            get
            {
                // Each read builds a new command object. CanExecute is not passed in, so the
                // command never checks it.
                return new MvxAsyncCommand(ExecuteTask);
            }
        }

        protected abstract IMenuStrategy GetStrategy(IMvxNavigationService navigationService);

        protected abstract IMenuStrategy GetStrategy(IMvxNavigationService navigationService, IDataSyncService dataSyncService);

        protected abstract IMenuStrategy GetStrategy(IMvxNavigationService navigationService, IDataSyncService dataSyncService, IMvxMessenger messenger);

        protected abstract IMenuStrategy GetStrategy(IMvxNavigationService navigationService, IDataSyncService dataSyncService, IMvxMessenger messenger, IAlertService alertService);

        protected abstract Task ExecuteTask();

        public abstract bool CanExecute { get; }

        public string AccessibilityIdentifierOverride { get; set; }
    }
}
