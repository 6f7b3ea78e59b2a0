/*
 * Builds the alert commands used by the cycle wheel. It holds six injected services and gives each
 * new command only the services its constructor takes. Every Get call creates a fresh command, so
 * no instance is reused, but all of them share the same service references.
 */
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ServiceKit;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Commands
{
    class CycleWheelCommandBuilder : ICycleWheelCommandBuilder
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IAlgoService _algorithmService;
        private readonly IAlertService _alertService;
        private readonly IAppValues _appValues;
        private readonly IMvxMessenger _messenger;
        private readonly IUserService _userService;

        /// <summary>
        /// The references are stored as given, with no null checks.
        /// </summary>
        public CycleWheelCommandBuilder(IMvxNavigationService navigationService,
                                               IAlgoService algorithmService,
                                               IAlertService alertService,
                                               IAppValues appValues,
                                               IMvxMessenger messenger,
                                               IUserService userService)
        {
            _navigationService = navigationService;
            _algorithmService = algorithmService;
            _alertService = alertService;
            _appValues = appValues;
            _messenger = messenger;
            _userService = userService;
        }

        public IBaseCycleWheelCommand GetShowFirstPeakAlertCommand()
        {
            return new ShowFirstPeakAlertCommand(_navigationService, _algorithmService, _alertService, _appValues, _userService);
        }

        /// <summary>
        /// This command gets four services, the fewest of the three: no messenger and no user
        /// service.
        /// </summary>
        public IBaseCycleWheelCommand GetShowTestTodayAlertCommand()
        {
            return new ShowTestTodayAlertCommand(_navigationService, _algorithmService, _alertService, _appValues);
        }

        /// <summary>
        /// Of the three commands, only this one receives the messenger.
        /// </summary>
        public IBaseCycleWheelCommand GetShowFirstTestTomorrowAlertCommand()
        {
            return new ShowFirstTestTomorrowAlertCommand(_navigationService, _algorithmService, _alertService, _appValues, _messenger);
        }
    }
}
