/*
 * Shows the connected holder device taken from IAppValues.CurrentDevice: its last sync time, its
 * name inside the id label, and commands that open the sync help and holder setup screens.
 * Captions are built on each read, and ViewAppearing raises change notices for all properties, so
 * they reflect the device that is current when the screen shows.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MyHolderViewModel : BaseViewModel
    {
        IAppValues _appValues;

        /// <summary>
        /// Converts the last sync to local time and formats it as a two-digit day, abbreviated
        /// month, four-digit year and 24-hour time after the caption text. CurrentDevice must be
        /// set when this is read.
        /// </summary>
        private string GetLastSync()
        {
            return $"{CoreText.CT_MyHolder_LastSync_Caption} {_appValues.CurrentDevice.LastSync.LocalDateTime:dd MMM yyyy HH:mm}";
        }

        private Task ShowHowToSyncTask()
        {
            return NavigationService.Navigate<HowToSyncViewModel>();
        }

        private Task ShowConnectNewHolderTask()
        {
            return NavigationService.Navigate<MenuSetupHolderViewModel>();
        }

        public MyHolderViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IAppValues appValues, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _appValues = appValues;
        }

        public string LastSyncCaption
        {
            get { return GetLastSync(); }
        }

        public IMvxAsyncCommand ShowHowToSyncCommand
        {
            // Unlike the cached commands on the other menu screens, this builds a new command on
            // every read.
            get { return new MvxAsyncCommand(ShowHowToSyncTask); }
        }

        public IMvxAsyncCommand ShowConnectNewHolderCommand
        {
            get { return new MvxAsyncCommand(ShowConnectNewHolderTask); }
        }

        public string IdNumberLabel
        {
            get
            {
                // The run of fourteen 'x' characters in the localised label is replaced with the
                // device name. If the text has no such exact run, it comes back unchanged.
                return CoreText.CT_MyHolder_IdNumber_Label.Replace("xxxxxxxxxxxxxx", _appValues.CurrentDevice.DeviceName);
            }
        }

        public string IconCaption
        {
            get
            {
                return CoreText.CT_MyHolder_Icon_Label;
            }
        }

        public string HowToSyncButton
        {
            get
            {
                return CoreText.CT_MyHolder_HowToSync_Button;
            }
        }

        public string ConnectNewHolderButton
        {
            get
            {
                return CoreText.CT_MyHolder_ConnectNewHolder_Button;
            }
        }

        public string SyncBeforeConnectingCaption
        {
            get
            {
                return CoreText.CT_MyHolder_SyncBeforeConnecting_Label;
            }
        }

        public string DisconnectWarningCaption
        {
            get
            {
                return CoreText.CT_MyHolder_DisconnectWarning_Label;
            }
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_MyHolder_Title;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Refreshes the sync time and device name, which may have changed while another screen
            // was open.
            this.RaiseAllPropertiesChanged();
        }
    }
}
