using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    /// <summary>
    /// Base of the holder search and holder identification screens, which pass the holders found
    /// on to each other as HolderNavigationParameters.
    /// </summary>
    public class BaseBluetoothViewModel : BaseViewModelWithHelp, IMvxViewModel<HolderNavigationParameters>
    {
        public BaseBluetoothViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
        }

        public void Prepare(HolderNavigationParameters parameter)
        {
            if (this is IHolderNavigationParameters holderScreen)
                holderScreen.NavigationParameters = parameter;
        }
    }
}
