/*
 * Calendar screen where the user picks the start day of their last period or marks it as unknown.
 * Prepare sets a window of thirteen calendar months ending with the current month and preselects
 * the current cycle's start or today. Picking a date and the "unknown" toggle are kept mutually
 * exclusive, and both feed NextHidden. NextCommand saves a period record, asks the algorithm
 * service to recompute day records from the earlier of the old and new start days, publishes a
 * calendar refresh, then hands navigation to NavigateFromLastPeriodStrategy. When the screen was
 * opened from the menu, it also publishes the updated cycle info and starts a cloud sync whose
 * result is published as a message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Services.API;

namespace DalveVel.Core.ViewModels.Profile
{
    public class LastPeriodViewModel : CalendarViewModel, INavigationParameters, IMvxViewModel<NavigationParameters>
    {
        /// <summary>
        /// Set by SaveData: noon on the chosen day, or DEFAULT_START_DATE when no day is chosen or
        /// the period is unknown. NextTask reads it after saving.
        /// </summary>
        private DateTime _startDate;
        /// <summary>
        /// The current cycle's start, captured in Prepare; if there is no usable cycle it keeps its
        /// initial value.
        /// </summary>
        private DateTime _lastPeriodDate;
        private readonly IProfileService _profileService;
        private readonly IAppValues _appValues;
        private readonly IAlgoService _algoService;
        private readonly IMvxMessenger _messenger;
        private readonly ICalendarHandler _calendarHandler;
        private readonly IAlgorithmDataProvider _algoDataProvider;
        private readonly IDataSyncService _dataSyncService;

        private bool _lastPeriodNotKnown;

        protected override void HandleSelectedDate(SelectedCalendarDateMessage msg)
        {
            // The selection is replaced, and the unknown flag cleared, only when a different item
            // arrives; NextHidden is raised either way.
            if (SelectedDateData != msg.SelectedItem)
            {
                SelectedDateData = msg.SelectedItem;
                LastPeriodNotKnown = false;
            }
            RaisePropertyChanged(() => NextHidden);
        }

        /// <summary>
        /// Not awaited by NextTask, so that method goes on as soon as the sync starts. The result
        /// of the sync call, made with true, is published as a DataSyncRunMessage.
        /// </summary>
        private async void DataSync()
        {
            var result = await _dataSyncService.SyncDataWithCloudAsync(true);
            // After the sync, send a message with the result
            _messenger.Publish(new DataSyncRunMessage(result));
        }

        private async Task NextTask()
        {
            // The alert only informs the user; once it is dismissed, saving still goes ahead with
            // no chosen date.
            if (LastPeriodNotKnown)
            {
               await AlertService.Show(CoreText.CT_Alert_NoPeriod_Title, CoreText.CT_Alert_NoPeriod_Caption,
                    CoreText.CT_Alert_Common_Ok_Button, "", false, false).ConfigureAwait(false);
            }

            // When saving returns false, no messages are sent and no navigation happens.
            if (SaveData())
            {
                if (FromMenu)
                {
                    _messenger.Publish(new UpdateDateMyCycleInfo(this) { UpdatedDate = _startDate, LastPeriodNotKnown = LastPeriodNotKnown });
                    // Sync the data since it was in the context of the menu screen
                    DataSync();
                }

                // A previous start equal to SystemDate.Default counts as none, so recalculation
                // starts at the new day. Otherwise it starts at the earlier of the two, so that
                // days between them are recomputed; for example an old start on day 10 and a new
                // one on day 3 of the same month recompute from day 3.
                if (_lastPeriodDate.Date == SystemDate.Default.Date)
                {
                    _algoService.UpdateDayRecords(_startDate);
                }
                else
                {
                    _algoService.UpdateDayRecords(_lastPeriodDate < _startDate ? _lastPeriodDate : _startDate);
                }

                _messenger.Publish(new UpdateAllCalendarResultsMessage(this));
                // The next screen is chosen by a strategy object resolved from the IoC container
                // at this point, not by this view model.
                await Mvx.IoCProvider.Resolve<NavigateFromLastPeriodStrategy>().Execute(this).ConfigureAwait(false);
            }
        }

        private bool SaveData()
        {
            // Replaced by noon on the selected day only when a date is selected and the unknown
            // flag is off.
            _startDate = AlgorithmConstants.DEFAULT_START_DATE;
            if (SelectedDateData != null && !LastPeriodNotKnown)
                _startDate = new DateTime(SelectedDateData.Date.Year, SelectedDateData.Date.Month,
                    SelectedDateData.Date.Day, 12, 0, 0);

            var dayNo = _startDate.ConvertDateToDayNumber();
            var userId = _appValues.CurrentUser?.UserId;
            // The period record is null when no real date was picked, so SaveLastPeriod then
            // receives null unless a record already exists on that day number.
            SymptomRecord period = _startDate != AlgorithmConstants.DEFAULT_START_DATE ? new SymptomRecord(dayNo, SymptomRecordTypesEnum.Medium, false, SymptomRecordPregnancyTypesEnum.None, userId) : null;
            var allRecords = _algoDataProvider.GetAllSymptomsForUser(userId).ToList();
            // Finds the first record of the user on another day whose type is neither Imported nor
            // NotSet. Only that one record is demoted to Imported below.
            var showLastPeriod = allRecords.FirstOrDefault(s => s.DayNo != dayNo && s.SymptomTypeId != (int)SymptomRecordTypesEnum.Imported && s.SymptomTypeId != (int)SymptomRecordTypesEnum.NotSet);
            // An existing record on the same day number is reused and retyped as Medium instead of
            // adding a second record for that day; this also applies to the day number of the
            // default date.
            var existingRecord = allRecords.FirstOrDefault(s => s.DayNo == dayNo);
            if (existingRecord != null)
            {
                existingRecord.SymptomTypeId = (int)SymptomRecordTypesEnum.Medium;
                period = existingRecord;
            }

            if (showLastPeriod != null)
            {
                showLastPeriod.SymptomTypeId = (int)SymptomRecordTypesEnum.Imported;
                _algoDataProvider.UpdateSymptomRecord(showLastPeriod);
            }
            
                // The result decides whether NextTask goes on to recompute, publish and navigate.
                return _profileService.SaveLastPeriod(_startDate, period);
        }

        public LastPeriodViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IProfileService profileService,
            IAppValues appValues,
            IAlgorithmDataProvider dataProvider,
            IAlgoService algoService,
            IMvxMessenger messenger,
            IDataSyncService dataSyncService,
            ICalendarHandler calendarHandler) : base(navigationService, alertService, analyticsService, messenger)
        {
            _profileService = profileService;
            _appValues = appValues;
            _algoService = algoService;
            _messenger = messenger;
            _calendarHandler = calendarHandler;
            _algoDataProvider = dataProvider;
            _dataSyncService = dataSyncService;
            NavigationParameters = new NavigationParameters();
            // The algorithm service is run here, before Prepare asks it for the current cycle.
            algoService.Run();
        }

        /// <summary>
        /// This screen has no help content; a completed task is returned.
        /// </summary>
        protected override Task ShowHelpTask()
        {
            return Task.FromResult(0);
        }

        public NavigationParameters NavigationParameters { get; set; }
        /// <summary>
        /// The data model is ignored; each calendar cell comes from the calendar handler for its
        /// date.
        /// </summary>
        public override BaseCalendarDataItemViewModel CreateDataItem(object dataModel, DateTime date)
        {
            return _calendarHandler.GetLastPeriodDataItemViewModel(date);
        }

        public DateTime LastPeriodDate => _lastPeriodDate;

        /// <summary>
        /// Only a selected item clears the unknown flag; assigning null or an unselected item
        /// leaves the flag as it is.
        /// </summary>
        public override BaseCalendarDataItemViewModel SelectedDateData
        {
            get => base.SelectedDateData;
            set
            {
                base.SelectedDateData = value;
                if (value != null && value.IsSelected)
                {
                    LastPeriodNotKnown = false;
                }

                RaisePropertyChanged(() => NextHidden);
            }
        }

        /// <summary>
        /// A date is added once, with itself as both key and value; repeats for the same cell are
        /// skipped.
        /// </summary>
        public override void SetData(int monthIndex, int dayIndex)
        {
            var date = GetDateForIndex(monthIndex, dayIndex);

            if (!Data.ContainsKey(date))
            {
                Data.Add(date, date);
                RaisePropertyChanged(() => Data);
            }
        }

        /// <summary>
        /// Without parameters the screen behaves as if it was not opened from the menu.
        /// </summary>
        public override bool FromMenu => NavigationParameters?.FromMenu ?? false;

        /// <summary>
        /// Next is shown once either the unknown flag is on or a selected date exists. For example,
        /// with the flag off and no selection it is hidden.
        /// </summary>
        public bool NextHidden => !LastPeriodNotKnown && (SelectedDateData == null || !SelectedDateData.IsSelected);

        public bool LastPeriodNotKnown
        {
            get => _lastPeriodNotKnown;
            set
            {
                // Turning the flag on deselects the current calendar item, which keeps the two
                // choices exclusive; the item itself stays in SelectedDateData.
                SetProperty(ref _lastPeriodNotKnown, value);
                if (SelectedDateData != null && _lastPeriodNotKnown)
                {
                    SelectedDateData.IsSelected = false;
                }

                RaisePropertyChanged(() => NextHidden);                
            }
        }

        public IMvxCommand LastPeriodNotKnownCommand => new MvxCommand(() => LastPeriodNotKnown = !LastPeriodNotKnown);
        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(NextTask);
        public string LastPeriodTitle => CoreText.CT_LastPeriod_Title;
        public string NextButton => CoreText.CT_LastPeriod_Next_Button;
        public string DontKnowButton => CoreText.CT_LastPeriod_DontKnow_Label;

        /// <summary>
        /// The navigation parameters travel with the saved state, so FromMenu still holds after the
        /// view model is recreated.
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

        public override void Prepare()
        {
            // The range runs from the first day of the same month a year earlier to the last day
            // of this month.
            ToDate = SystemDate.Today.LastOfMonth();
            FromDate = ToDate.AddMonths(-12).FirstOfMonth();

            var cycle = _algoService.GetCurrentCycle();
            if (cycle != null)
            {
                // A cycle whose start equals SystemDate.Default is treated as having no known
                // start, and the code falls through to preselect today.
                if (cycle.StartDate.DateTime.Date != SystemDate.Default.Date)
                {

                    _lastPeriodDate = _algoService.GetCurrentCycle().StartDate.DateTime.Date;
                    Data.Add(_lastPeriodDate, _lastPeriodDate);

                    return;
                }
            }

            var date = SystemDate.Today;
            // Set the default to be today
            Data.Add(date, date);
        }

        /// <summary>
        /// A null parameter is replaced with a fresh instance, so FromMenu reads false.
        /// </summary>
        public void Prepare(NavigationParameters parameter)
        {
            NavigationParameters = parameter ?? new NavigationParameters();
        }
    }
}
