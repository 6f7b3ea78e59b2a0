/*
 * Menu screen with three buttons, each of which opens a help screen: about the app, about
 * connecting, and other questions shown as a web page. Commands are created on first read and
 * cached in fields, so bindings reuse one instance each. Button captions come from CoreText, and a
 * single fixed foreground colour applies to all the buttons.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;

namespace DalveVel.Core.ViewModels.Menu
{
    public class QuestionsAndAnswersViewModel : BaseViewModel
    {
        public QuestionsAndAnswersViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        private Task ShowAboutAppTask()
        {
            return NavigationService.Navigate<AboutAppViewModel>();
        }

        private Task ShowAboutConnectingTask()
        {
            return NavigationService.Navigate<AboutConnectingViewModel>();
        }

        /// <summary>
        /// Opens the web-page screen whose address comes from the environment's
        /// questions-and-answers setting.
        /// </summary>
        private Task ShowOtherQandATask()
        {
            return NavigationService.Navigate<OtherQandAViewModel>();
        }

        /// <summary>
        /// Backing fields for the lazily built commands; each stays null until its property is
        /// first read.
        /// </summary>
        private IMvxAsyncCommand _showAboutAppCommand;
        private IMvxAsyncCommand _showAboutConnectingCommand;
        private IMvxAsyncCommand _showwOtherQandACommand;

        public IMvxAsyncCommand ShowAboutAppCommand
        {
            get { return _showAboutAppCommand = _showAboutAppCommand ?? new MvxAsyncCommand(ShowAboutAppTask); }
        }

        public IMvxAsyncCommand ShowAboutConnectingCommand
        {
            get { return _showAboutConnectingCommand = _showAboutConnectingCommand ?? new MvxAsyncCommand(ShowAboutConnectingTask); }
        }

        public IMvxAsyncCommand ShowOtherQandACommand
        {
            get { return _showwOtherQandACommand = _showwOtherQandACommand ?? new MvxAsyncCommand(ShowOtherQandATask); }
        }

        public string AboutAppButton
        {
            get
            {
                return CoreText.CT_QandA_AboutTheApp_Button;
            }
        }

        public string AboutConnectingButton
        {
            get
            {
                return CoreText.CT_QandA_AboutConnecting_Button;
            }
        }

        public string OtherQandAButton
        {
            get
            {
                return CoreText.CT_QandA_OtherQandA_Button;
            }
        }

        /// <summary>
        /// A System.Drawing colour, so platform views have to convert it to their native colour
        /// type.
        /// </summary>
        public Color ButtonForegroundColor
        {
            get { return Colors.CBDarkBlue; }
        }

        public override void Prepare()
        {
            base.Prepare();
            // The title is set after base.Prepare, so the base cannot replace it.
            Title = CoreText.CT_QandA_Title;
        }
    }
}
