/*
 * Legal section of the menu. Two commands navigate to the terms-and-conditions and privacy-policy
 * screens, with button labels taken from localised text and a shared dark-blue foreground colour.
 * Prepare sets the screen title after the base setup.
 */
using System.Drawing;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuTermsViewModel : BaseViewModel
    {
        public MenuTermsViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService,
            analyticsService, messenger)
        {
        }

        #region commands

        /// <summary>
        /// Created on the first read and kept in this field, so every later read returns the same
        /// command instance.
        /// </summary>
        private IMvxAsyncCommand _showTermsAndConditionsCommand;
        public IMvxAsyncCommand ShowTermsAndConditionsCommand =>
            _showTermsAndConditionsCommand ??= new MvxAsyncCommand(ShowTermsAndConditionsTask);

        /// <summary>
        /// Cached the same way as the terms command: built once by ??= and reused on later reads.
        /// </summary>
        private IMvxAsyncCommand _showPrivacyPolicyCommand;
        public IMvxAsyncCommand ShowPrivacyPolicyCommand =>
            _showPrivacyPolicyCommand ??= new MvxAsyncCommand(ShowPrivacyPolicyTask);

        private Task ShowTermsAndConditionsTask()
        {
            return NavigationService.Navigate<TermsAndConditionsViewModel>();
        }

        private Task ShowPrivacyPolicyTask()
        {
            return NavigationService.Navigate<PrivacyPolicyViewModel>();
        }

        #endregion

        #region labels

        public string TermsAndConditionsButton => CoreText.CT_Terms_TsAndCs_Button;
        
        public string PrivacyPolicyButton => CoreText.CT_Terms_PrivacyPolicy_Button;

        #endregion

        #region styling

        public Color ButtonForegroundColor => Colors.CBDarkBlue;

        #endregion

        public override void Prepare()
        {
            base.Prepare();
			// The title uses the terms-and-conditions text even though the screen also links to
			// the privacy policy.
			Title = CoreText.CT_TermsAndConditions_Title;
        }
    }
}
