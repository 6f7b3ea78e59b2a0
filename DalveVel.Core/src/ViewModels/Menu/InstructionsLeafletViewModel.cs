/*
 * Shows the instructions leaflet in the shared web view, titled like the instructions screen, and
 * always loads the environment's leaflet address.
 */
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels.Menu
{
    public class InstructionsLeafletViewModel : BaseWebViewModel
    {
        public InstructionsLeafletViewModel(IMvxNavigationService navigationService, IAlertService alertService, 
            IAnalyticsService analyticsService, IConnectivity connectivity, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, connectivity, messenger)
        {
        }

        protected override string GetUrl()
        {
            return App.CurrentEnvironment.LeafletUrl;
        }

        /// <summary>
        /// Ignores the url argument and always stores the leaflet address from the current
        /// environment. It then raises a change for Url so bound views load that address.
        /// </summary>
        protected override void SetUrl(string url)
        {
            url = App.CurrentEnvironment.LeafletUrl;
            _url = url;
            RaisePropertyChanged(() => Url);
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_Instructions_Title;
        }
    }
}
