/*
 * Builds the captions and navigation for the cycle-information menu screen from the current cycle
 * that IAlgoService returns. A messenger subscription made in the constructor records a
 * last-period date chosen on another screen, and the next read of LastPeriodCaption shows that
 * date instead of the stored cycle start. Reading LastPeriodCaption also sets App.SelectedDate, so
 * the getter has a side effect. ViewAppearing raises change notices for all properties, so bound
 * captions are recomputed each time the screen shows.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MyCycleInformationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the message handler. It is cleared only once a known date has been shown, so
        /// while the last period is marked unknown it stays set.
        /// </summary>
        private bool _changedFromMenu;
        private bool _lastPeriodNotKnown;
        private DateTime _newDate;
        /// <summary>
        /// Holds the subscription token. The MvvmCross messenger subscribes weakly by default, so
        /// the subscription lasts only while this token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _updateDateAction;
        private readonly IAlgoService _algoService;
        private readonly IMvxMessenger _messenger;
        private IMvxAsyncCommand _showLastPeriodCommand;
        private IMvxAsyncCommand _showCycleLengthCommand;

        /// <summary>
        /// Gives three outcomes. A pending menu date wins over the algorithm's cycle: for example,
        /// a message with a known date in March shows "March, 03" in an English culture and clears
        /// the flag, so the next read falls back to the current cycle. An unknown last period, a
        /// missing cycle or a default start date gives the enter-last-period caption.
        /// </summary>
        private string GetLastPeriod()
        {
            if (_changedFromMenu)
            {
                if (_lastPeriodNotKnown)
                {
                    // The unknown case points the selected date at today and keeps
                    // _changedFromMenu set.
                    App.SelectedDate = SystemDate.Today;
                    return CoreText.CT_MyCycleInformation_EnterLastPeriod_Caption;
                }
                else
                {
                    App.SelectedDate = _newDate;
                    _changedFromMenu = false;
                    return _newDate.ToString("MMMM, dd");
                }
            }
            else
            {
                var activeCycle = _algoService.GetCurrentCycle();
                if (activeCycle != null)
                {
                    // A cycle whose start equals DEFAULT_START_DATE counts as having no known
                    // start, so App.SelectedDate is left unchanged and the enter caption is
                    // returned.
                    if (activeCycle.StartDate.Date != AlgorithmConstants.DEFAULT_START_DATE.Date)
                    {
                        App.SelectedDate = _algoService.GetCurrentCycle().StartDate.DateTime;
                        return _algoService.GetCurrentCycle().StartDate.ToString("MMMM, dd");
                    }
                }
            }

            return CoreText.CT_MyCycleInformation_EnterLastPeriod_Caption;
        }

        /// <summary>
        /// Replaces the "xx" placeholder with the length, so a length of 28 gives the caption with
        /// "28" in it. Zero, a negative length or no current cycle gives the enter-cycle-length
        /// caption instead.
        /// </summary>
        private string GetCycleLength()
        {
            var activeCycle = _algoService.GetCurrentCycle();
            if (activeCycle != null)
            {
                var cycleLength = activeCycle.CycleLength;
                if (cycleLength > 0)
                {
                    return CoreText.CT_MyCycleInformation_CycleLength_Caption.Replace("xx", cycleLength.ToString());
                }
            }

            return CoreText.CT_MyCycleInformation_EnterCycleLength_Caption;
        }

        /// <summary>
        /// With exactly one active cycle, opens the menu last-period editor seeded with the current
        /// cycle's start. The parameters stay null when there is no current cycle.
        /// </summary>
        private Task ShowLastPeriodTask()
        {
            if (_algoService.GetAllActiveCycles().Count == 1)
            {
                var lastCycle = _algoService.GetCurrentCycle();
                LastPeriodParameters lastPeriodParameters = null;
                if (lastCycle != null)
                {
                    lastPeriodParameters = new LastPeriodParameters
                    {
                        FromHome = false,
                        FromMenu = true,
                        StartDate = lastCycle.StartDate.DateTime
                    };
                }
                return NavigationService.Navigate<MenuLastPeriodViewModel, LastPeriodParameters>(lastPeriodParameters);
            }
            // With any other number of active cycles, phones close back to the main menu and ask
            // for tab 1, and other devices open the add-data screen.
            if (App.DeviceType == DeviceEnum.Phone)
            {
                if (NavigationService is ICustomNavigationService customNavigationService)
                {
                    Task<bool> returnedTask = customNavigationService.CloseTo<MainMenuViewModel>(this);
                    _messenger.Publish(new SelectTabMessage(this) { TabIndex = 1 });
                    return Task.FromResult(returnedTask);
                }
                // If the navigation service is not an ICustomNavigationService, nothing happens on
                // a phone.
                return Task.FromResult(0);
            }
            return NavigationService.Navigate<MenuAddDataViewModel>();

        }

        /// <summary>
        /// One active cycle opens the cycle-length editor; otherwise a new cycle is created,
        /// starting from empty symptom parameters.
        /// </summary>
        private Task ShowCycleLengthTask()
        {
            if (_algoService.GetAllActiveCycles().Count == 1)
            {
                return NavigationService.Navigate<MenuProfileCycleLengthViewModel>();
            }
            else
            {
                return NavigationService.Navigate<CreateCycleViewModel, SymptomParameters>(new SymptomParameters());
            }

        }

        public MyCycleInformationViewModel(IMvxNavigationService navigationService, IAlertService alertService, IWebLauncher webLauncher, IAnalyticsService analyticsService, IAlgoService algoService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _algoService = algoService;
            _messenger = messenger;
            _updateDateAction = _messenger.Subscribe<UpdateDateMyCycleInfo>(HandleUpdateLastPeriodDateAction);
        }

        /// <summary>
        /// Only stores the values and raises no property change, so the caption updates at its next
        /// read, such as the refresh in ViewAppearing.
        /// </summary>
        public void HandleUpdateLastPeriodDateAction(UpdateDateMyCycleInfo obj)
        {
            _changedFromMenu = true;
            _lastPeriodNotKnown = obj.LastPeriodNotKnown;
            _newDate = obj.UpdatedDate;
        }

        public string LastPeriodCaption
        {
            get
            {
                return GetLastPeriod();
            }
        }

        /// <summary>
        /// A fixed string equal to the name of the CoreText member that LastPeriodTitle reads, not
        /// the localised text itself.
        /// </summary>
        public string LastPeriodCaptionIdentifier => "CT_MyCycleInformation_LastPeriod_Title";

        public string CycleLengthCaption
        {
            get
            {
                return GetCycleLength();
            }
        }

        /// <summary>
        /// Created on first read and cached, so bindings always get the same command instance.
        /// </summary>
        public IMvxAsyncCommand ShowhowLastPeriodCommand
        {
            get { return _showLastPeriodCommand = _showLastPeriodCommand ?? new MvxAsyncCommand(ShowLastPeriodTask); }
        }

        public IMvxAsyncCommand ShowCycleLengthCommand
        {
            get { return _showCycleLengthCommand = _showCycleLengthCommand ?? new MvxAsyncCommand(ShowCycleLengthTask); }
        }

        public string LastPeriodTitle
        {
            get
            {
                return CoreText.CT_MyCycleInformation_LastPeriod_Title;
            }
        }

        public string CycleLengthTitle
        {
            get
            {
                return CoreText.CT_MyCycleInformation_CycleLength_Title;
            }
        }

        public string CycleLengthNotice
        {
            get
            {
                return CoreText.CT_MyCycleInformation_CycleLengthNotice;
            }
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_MyCycleInformation_Title;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Re-reading LastPeriodCaption here uses up any pending menu date and updates
            // App.SelectedDate.
            this.RaiseAllPropertiesChanged();
        }
    }
}
