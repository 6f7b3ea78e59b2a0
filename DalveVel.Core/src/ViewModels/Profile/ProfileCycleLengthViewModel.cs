/*
 * Saves a cycle length that was either picked from a list or typed in, together with a numeric
 * source code, and restores that choice from the current cycle. Prepare maps the cycle's length
 * and source onto a list entry and the wait or default options; NextTask reverses that mapping and
 * saves through the profile service. After a successful save from the menu, it recomputes day
 * records, publishes a calendar refresh, starts a cloud sync and closes back to
 * MyCycleInformationViewModel. Otherwise it goes on to AllDoneViewModel.
 */
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Mvvm.Interfaces;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Messages;
using DalveVel.Core.Services.API;

namespace DalveVel.Core.ViewModels.Profile
{
    public class ProfileCycleLengthViewModel : BaseCycleLengthViewModel, INavigationParameters, IMvxViewModel<NavigationParameters>
    {
        private readonly IProfileService _profileService;
        private readonly IAlgoService _algoService;
        private readonly IMvxMessenger _messenger;
        private readonly IDataSyncService _dataSyncService;

        /// <summary>
        /// Started without being awaited; the result of the sync call, made with true, is published
        /// as a DataSyncRunMessage.
        /// </summary>
        private async void DataSync()
        {
            var result = await _dataSyncService.SyncDataWithCloudAsync(true);
            // After the sync, send a message with the result
            _messenger.Publish(new DataSyncRunMessage(result));
        }



        public ProfileCycleLengthViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IProfileService profileService,
            IAlgoService algoService,
            IDataSyncService dataSyncService,
            IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _profileService = profileService;
            _algoService = algoService;
            _messenger = messenger;
            _dataSyncService = dataSyncService;
            NavigationParameters = new NavigationParameters();
        }

        /// <summary>
        /// The entries keyed 21 and 41 take the typed Days value; every other key is used as the
        /// length directly. For example, key 30 saves 30, and key 41 with Days 45 saves 45.
        /// </summary>
        protected override Task NextTask()
        {
            int length = 0;
            if (SelectedLength.Key == 41 || SelectedLength.Key == 21)
            {
                length = Days;
            }
            else
            {
                length = SelectedLength.Key;
            }

            // Source is 1 by default and 2 when the length came out as zero. UseDefault overrides
            // both with a length of 28 and source 3, whatever was selected.
            var source = 1; // manual
            if (length== 0)
            {
                source = 2;
            }
            if (UseDefault)
            {
                length = 28;
                source = 3; //default
            }
            // When saving fails, no recalculation or navigation happens and a completed task is
            // returned.
            if (_profileService.SaveCycleLength(length, source))
            {
                if (NavigationParameters.FromMenu)
                {
                    _algoService.UpdateDayRecords();
                    _messenger.Publish(new UpdateAllCalendarResultsMessage(this));

                    DataSync();

                    // Closing back to MyCycleInformationViewModel needs the custom navigation
                    // service; with any other service the code falls through and the screen stays
                    // open.
                    var customNavigationService = NavigationService as ICustomNavigationService;
                    if (customNavigationService != null)
                    {
                        return customNavigationService.CloseTo<MyCycleInformationViewModel>(this);
                    }
                }
                else
                {
                    return NavigationService.Navigate<AllDoneViewModel>();
                }
            }

            return Task.FromResult(0);
        }

        public NavigationParameters NavigationParameters { get; set; }

        /// <summary>
        /// The navigation parameters are stored with the screen state, so the FromMenu and FromHome
        /// checks still work after the view model is restored.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            this.SaveNavigationParametersToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            NavigationParameters = this.ReloadNavigationParametersFromBundle(state);
        }

        public void Prepare(NavigationParameters parameter)
        {
            // Stores the parameters as passed; Prepare() then reads FromHome from them.
            NavigationParameters = parameter;
        }

        public override void Prepare()
        {
            base.Prepare();
            var cycle = _algoService.GetCurrentCycle();
            // Nothing is restored when there is no current cycle or when the screen was opened
            // with FromHome set.
            if (cycle != null && !NavigationParameters.FromHome)
            {
                var length = cycle.CycleLength;

                Days = length;
                CycleLength = length.ToString();

                // Sources 2 and 3 select the last list entry and switch on the wait or default
                // option before any length checks run, then stop.
                if (cycle.Source == 2)
                {
                    SelectedLength = CycleLengths.LastOrDefault();
                    SelectUseWait();
                    return;
                }

                if (cycle.Source == 3)
                {
                    SelectedLength = CycleLengths.LastOrDefault();
                    SelectUseDefault();
                    return;
                }
                
                // A zero length leaves the selection as the base class set it.
                if (length == 0)
                {
                    return;
                }

                // Lengths up to 21 map to the 21 entry, 22 to 40 to the entry with the same key,
                // and anything above 40 to the 41 entry. For example, 18 selects 21 with Days 18,
                // which NextTask reads back as 18.
                if (length <= 21)
                {
                    SelectedLength = CycleLengths.FirstOrDefault(item => item.Key == 21);
                    return;
                }

                SelectedLength = length <= 40 ? CycleLengths.FirstOrDefault(item => item.Key == length) : CycleLengths.FirstOrDefault(item => item.Key == 41);
            }
        }
    }
}
