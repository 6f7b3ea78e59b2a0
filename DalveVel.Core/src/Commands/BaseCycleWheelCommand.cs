/*
 * Abstract base for the cycle wheel commands: each subclass says through CanExecute whether it
 * applies to a given cycle wheel, and acts through ExecuteAsync. The navigation, algorithm, alert
 * and app-value services are injected once here.
 */
using System.Threading.Tasks;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.Navigation;

namespace DalveVel.Core.Commands
{
    /// <summary>
    /// Base of the cycle wheel reminder pop-ups; it holds the services they share.
    /// </summary>
    public abstract class BaseCycleWheelCommand : IBaseCycleWheelCommand
    {
        protected readonly IMvxNavigationService _navigationService;
        protected readonly IAlgoService _algorithmService;
        protected readonly IAlertService _alertService;
        protected readonly IAppValues _appValues;

        /// <summary>
        /// The services are stored as given, with no null checks, and the readonly fields never
        /// change after construction.
        /// </summary>
        protected BaseCycleWheelCommand(IMvxNavigationService navigationService, IAlgoService algorithmService, IAlertService alertService, IAppValues appValues)
        {
            _navigationService = navigationService;
            _algorithmService = algorithmService;
            _alertService = alertService;
            _appValues = appValues;
        }

        public abstract bool CanExecute(CycleWheelViewModel cycleWheel);

        public abstract Task ExecuteAsync(CycleWheelViewModel cycleWheel);
    }
}
