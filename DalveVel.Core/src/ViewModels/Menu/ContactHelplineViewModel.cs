/*
 * Supplies the helpline screen's text, colours and dial command. Labels come from localised text.
 * The access line embeds the current user's PIN, and the version line combines the current year
 * with the app version and build number from the phone details.
 */
using System.Drawing;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
    public class ContactHelplineViewModel : BaseViewModel
    {
        readonly ILauncher _launcher;
        private readonly IAppValues _appValues;

        public ContactHelplineViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService, ILauncher launcher, IAppValues appValues, IMvxMessenger messenger) : base(navigationService,
            alertService, analyticsService, messenger)
        {
            this._launcher = launcher;
            _appValues = appValues;
        }

        /// <summary>
        /// A new command is built on every read of this property, unlike the cached commands in the
        /// other menu view models.
        /// </summary>
        public IMvxAsyncCommand OpenDialPadCommand => new MvxAsyncCommand(OpenDialPadTask);

        private Task OpenDialPadTask()
        {
            // MakeCall runs on a thread-pool thread through Task.Run, so the command can await it
            // without blocking the caller.
            return Task.Run(() => { _launcher.MakeCall(CoreText.CT_ContactHelpline_ContactNumber); });
        }

        public string Subheading => CoreText.CT_ContactHelpline_Title;

        public string OpenHours => CoreText.CT_ContactHelpline_OpenHours;

        /// <summary>
        /// Falls back to an empty string so bindings receive text rather than null when no number
        /// is localised.
        /// </summary>
        public string ContactNumber => CoreText.CT_ContactHelpline_ContactNumber ?? "";

        public string ContactNumberInfo => CoreText.CT_ContactHelpline_ContactNumberCharges;

        public string InformationNeededTitle => CoreText.CT_ContactHelpline_InformationNeeded_Title;

        public string LOTNumbersCaption => CoreText.CT_ContactHelpline_LOTNumbers;

        /// <summary>
        /// Swaps the "xxxx" placeholder for the PIN. CurrentUser must be set when this is read.
        /// </summary>
        public string AccessResults => CoreText.CT_ContactHelpline_AccessResults_Label.Replace("xxxx", _appValues.CurrentUser.AccessPin.ToString());

        public Color CaptionColor => Colors.CBDarkBlue;

        public Color PhoneNumberColor => Colors.CBBrightBlue;

        public string BuildVersion
        {
            get
            {
                var values = _appValues.GetPhoneDetails();
                var buildNumber = values.AppBuildNumber;
                var versionNumber = values.AppVersionNumber;
                // The spaced " XXXX " is replaced first and becomes the year. The remaining "XXXX"
                // then becomes, for example, "1.2 build 34". If the order were reversed, the year
                // slot would also receive the version text.
                var version = CoreText.CT_Welcome_Version_Label
                    .Replace(" XXXX ", " " + SystemDate.Today.Year + " ")
                    .Replace("XXXX", $"{versionNumber} build {buildNumber}");
                return version;
            }
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_ContactHelpline_Title;
        }
    }
}
