/*
 * Shows one message that arrives as the string navigation parameter through Prepare, and offers a
 * command that closes the screen.
 */
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using DalveVel.Core.Services;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Helpers;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Hints
{
    public class CustomHintViewModel : BaseViewModel<string>
    {
        public CustomHintViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }
        private string _message;

        public string Message
        {
            get => _message;
            // SetProperty raises a change notification, so a bound view updates when Prepare
            // assigns the message.
            set => SetProperty(ref _message, value);
        }

        public IMvxCommand CloseCommand => new MvxCommand(Close);

        /// <summary>
        /// Runs with the navigation parameter before the view shows. A null parameter leaves
        /// Message null.
        /// </summary>
        public override void Prepare(string parameter)
        {
            Message = parameter;
        }
    }
}
