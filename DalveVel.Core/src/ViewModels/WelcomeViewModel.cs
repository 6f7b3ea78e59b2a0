/*
 * Drives the welcome screen for users who are not signed in. It exposes commands that navigate to
 * account creation, the how-to video and login, along with captions and colours. Prepare builds
 * the version label. Each time the view appears, a prompt may ask whether the user has a holder
 * and offer a purchase page, after which an app-value flag is cleared so the question is not asked
 * again.
 */
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.ServiceKit;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using UMS;
using Xamarin.Essentials;
using static DalveVel.Core.Localisation.CoreText;
using static DalveVel.Core.Styling.Colors;
using static System.String;
using IWebLauncher = DalveVel.Core.Helpers.IWebLauncher;

namespace DalveVel.Core.ViewModels
{
    public class WelcomeViewModel : BaseViewModelWithHelp
    {
        private readonly IAppValues _appValues;

        public WelcomeViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher,
                                IAppValues appValues, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
            _appValues = appValues;
        }

        private string _versionLabel;

        public string VersionLabel
        {
            get => _versionLabel;
            set => SetProperty(ref _versionLabel, value);
        }

        /// <summary>
        /// Like the other command properties here, each read builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand ShowCreateAccountCommand
            => new MvxAsyncCommand(ShowCreateAccountTask);

        public IMvxAsyncCommand ShowHowToUseVideoCommand
            => new MvxAsyncCommand(ShowHowToUseVideoTask);

        /// <summary>
        /// This command is private because ViewAppeared runs it rather than a view binding.
        /// </summary>
        private IMvxAsyncCommand ShowNeedHolderPromptCommand
            => new MvxAsyncCommand(ShowNeedHolderPromptTask);

        public IMvxAsyncCommand ShowLoginCommand
            => new MvxAsyncCommand(ShowLoginTask);

        public IMvxCommand ShowContactHelplineCommand
            => new MvxCommand(ShowContactHelpline);

        public string WelcomeMessage => CT_Welcome_Welcome_Label;
        public string VideoButtonCaption => CT_Welcome_How_Button;
        public string LoginButtonCaption => CT_Welcome_SignIn_Button;
        public string CreateAccountButtonCaption => CT_Welcome_Create_Button;
        public string WelcomeHelpButtonCaption => CT_Welcome_Help_Button;
        public Color VideoButtonBackground => CBBrightBlue.MultiplyAlpha(0.1f);
        public Color VideoButtonForegroundColor => ColorConverters.FromHex("#149EE0");
        public Color LoginButtonBackgroundColor => System.Drawing.Color.White;
        public Color LoginButtonForegroundColor => CBDarkBlue;
        public Color CreateAccountButtonBackgroundColor => CBDarkBlue;
        public Color CreateAccountButtonForegroundColor => System.Drawing.Color.White;

        /// <summary>
        /// Builds a label such as "Altatra 2024 Version 3.1 Build 42 (Production) Lang (en-GB)"
        /// from phone details, the environment and the current culture.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            var phone = _appValues.GetPhoneDetails();

            // The environment name comes from the enum value's ToString.
            var env = App.CurrentEnvironment.ToString();

            var language = CultureInfo.CurrentCulture.Name;

            var appVersionNumber = phone.AppVersionNumber;
            var appBuildNumber = phone.AppBuildNumber;
            // The year is taken from the current date when Prepare runs, not from the build.
            var year = SystemDate.Today.Year;

            VersionLabel = $"Altatra {year} Version {appVersionNumber} " +
                           $"Build {appBuildNumber} ({env}) Lang ({language})";
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // The returned task is not awaited, so ViewAppeared returns before the prompt is
            // answered.
            ShowNeedHolderPromptCommand.ExecuteAsync();
        }

        private async Task ShowNeedHolderPromptTask()
        {
            // The flag is cleared after the prompt, so the prompt appears once each time the flag
            // is set to true.
            if (_appValues.ShouldShowNeedHolderPrompt)
            {
                var result =
                    await
                        AlertService.Show(CT_Alert_GotAHolder_Title, CT_Alert_GotAHolder_Caption, new[] { CT_Alert_GotAHolder_Yes_Button, CT_Alert_GotAHolder_No_Button }, "");

                // Only a result of 1 opens the purchase page, and any other result just clears the
                // flag.
                if (result == 1)
                {
                    WebLauncher.ShowPurchaseHolder();
                }

                // The flag is cleared whichever button is chosen.
                _appValues.ShouldShowNeedHolderPrompt = false;
            }
        }

        private Task ShowCreateAccountTask()
        {
            return NavigationService.Navigate<CreateAccountViewModel>();
        }

        private Task ShowHowToUseVideoTask()
        {
            return NavigationService.Navigate<HowToUseViewModel>();
        }

        private Task ShowLoginTask()
        {
            return NavigationService.Navigate<LoginViewModel>();
        }
    }
}
