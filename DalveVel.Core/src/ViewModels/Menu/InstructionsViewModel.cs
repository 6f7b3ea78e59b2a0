/*
 * Instructions screen with two actions. One command navigates to the how-to-use video screen and
 * the other opens the leaflet web screen, with button labels and a file-size note taken from
 * localised text.
 */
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
    public class InstructionsViewModel : BaseViewModel
    {
        public InstructionsViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService,
            analyticsService, messenger)
        {
        }

        /// <summary>
        /// Both commands here are rebuilt on every read, so a binding that reads the property twice
        /// gets two command instances.
        /// </summary>
        public IMvxAsyncCommand ShowHowToUseVideoCommand => new MvxAsyncCommand(ShowHowToUseVideoTask);

        private Task ShowHowToUseVideoTask()
        {
            return NavigationService.Navigate<HowToUseViewModel>();
        }

        public IMvxAsyncCommand ShowInstructionLeafletCommand => new MvxAsyncCommand(ShowInstructionsLeaflet);

        public Task ShowInstructionsLeaflet()
        {
            return NavigationService.Navigate<InstructionsLeafletViewModel>();
        }

        public string VideoButton => CoreText.CT_Instructions_HowToUseVideo_Button;

        public string DownloadLeafletButton => CoreText.CT_Instructions_DownloadLeaflet_Button;

        /// <summary>
        /// Fills the "[####]" placeholder with a fixed "2.2MB" text; the size is not measured from
        /// the leaflet itself.
        /// </summary>
        public string FileSize => CoreText.CT_Instructions_FileSize.Replace("[####]", "2.2MB");

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_Instructions_Title;
        }
    }
}
