/*
 * Menu entry whose behaviour is delegated to a strategy chosen by the generic argument. Each
 * constructor builds the strategy by reflection, passing exactly the services it received.
 * TStrategy must therefore have a public constructor with that same parameter list. CanExecute and
 * execution both defer to the created strategy.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.Helpers;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
    public sealed class MenuItemViewModel<TStrategy> : MenuItemViewModel where TStrategy : IMenuStrategy
    {
        public override bool CanExecute => MenuStrategy.CanExecute;

        /// <summary>
        /// Each constructor stores the result of the GetStrategy overload that takes the same
        /// arguments. The class is sealed, so these overrides are the final ones.
        /// </summary>
        public MenuItemViewModel(IMvxNavigationService navigationService)
        {
            MenuStrategy = GetStrategy(navigationService);
        }

        public MenuItemViewModel(IMvxNavigationService navigationService, IDataSyncService dataSyncService)
        {
            MenuStrategy = GetStrategy(navigationService, dataSyncService);
        }

        public MenuItemViewModel(IMvxNavigationService navigationService, IDataSyncService dataSyncService,
            IMvxMessenger messenger)
        {
            MenuStrategy = GetStrategy(navigationService, dataSyncService, messenger);
        }

        public MenuItemViewModel(IMvxNavigationService navigationService, IDataSyncService dataSyncService,
            IMvxMessenger messenger, IAlertService alertService)
        {
            MenuStrategy = GetStrategy(navigationService, dataSyncService, messenger, alertService);
        }

        /// <summary>
        /// Activator.CreateInstance picks a constructor by the runtime argument types. If TStrategy
        /// has no matching constructor, it throws MissingMethodException at construction time.
        /// </summary>
        protected override IMenuStrategy GetStrategy(IMvxNavigationService navigationService) 
            => (IMenuStrategy)Activator.CreateInstance(typeof(TStrategy), navigationService);

        protected override IMenuStrategy GetStrategy(IMvxNavigationService navigationService,
            IDataSyncService dataSyncService)
            => (IMenuStrategy)Activator.CreateInstance(typeof(TStrategy), navigationService,
                dataSyncService);

        protected override IMenuStrategy GetStrategy(IMvxNavigationService navigationService,
            IDataSyncService dataSyncService, IMvxMessenger messenger)
            => (IMenuStrategy)Activator.CreateInstance(typeof(TStrategy), navigationService,
                dataSyncService, messenger);

        protected override IMenuStrategy GetStrategy(IMvxNavigationService navigationService,
            IDataSyncService dataSyncService, IMvxMessenger messenger, IAlertService alertService)
            => (IMenuStrategy)Activator.CreateInstance(typeof(TStrategy), navigationService,
            dataSyncService, messenger, alertService);

        protected override Task ExecuteTask()
        {
            // CanExecute is checked again when the command runs. When it is false, an already
            // completed task is returned, so nothing happens.
            return MenuStrategy.CanExecute ? MenuStrategy.Execute() : Task.FromResult(0);
        }
    }
}
