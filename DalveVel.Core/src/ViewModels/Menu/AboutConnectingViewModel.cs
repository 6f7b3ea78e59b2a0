/*
 * Shows the Bluetooth questions-and-answers page in the shared web view. The base class gets the
 * page address through GetUrl, and Prepare then sets the connecting-help title.
 */
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels.Menu
{
    public class AboutConnectingViewModel : BaseWebViewModel
    {
        public AboutConnectingViewModel(IMvxNavigationService navigationService, IAlertService alertService, 
            IAnalyticsService analyticsService, IConnectivity connectivity, IMvxMessenger messenger)
			: base(navigationService, alertService, analyticsService, connectivity, messenger)
        {
        }

        /// <summary>
        /// Called by BaseWebViewModel to pick the page to load. The address comes from the current
        /// environment, so each environment can point at its own Bluetooth help page.
        /// </summary>
        protected override string GetUrl()
        {
            return App.CurrentEnvironment.QuestionsAndAnswersBluetooth;
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_QandA_AboutConnecting_Title;
        }
    }
}
