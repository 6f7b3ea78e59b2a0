/*
 * Runs a calendar screen where the user records, for one selected day, period flow (heavy, medium,
 * light or spotting), intercourse and a pregnancy test result. View commands reach SetSymptomTask,
 * SetPregnancyTask and SetIntercourseTask. These change the selected item's DayRecord, store it
 * through UpdateInsertSymptom and publish UpdateAllCalendarResultsMessage so other calendars
 * redraw. Choosing a day, through the SelectedDateData setter or a selected-date message, runs
 * OnSetData and Validate to fill the header labels, colours and warnings. RefreshData rebuilds the
 * Data dictionary from the algorithm service over about a year, ending with the week of today or
 * of a later selected date. The two selection dictionaries are shared toggle state, which the
 * *Selected getters keep in line with the day's DayRecord.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels.Hints;

namespace DalveVel.Core.ViewModels
{
	public class AddDataViewModel : BaseCalendarResultsViewModel, INavigationParameters, IMvxViewModel<NavigationParameters>
	{
		private readonly DalveVel.Core.Services.Algorithm.IAlgoService _algorithmService;
		private readonly DalveVel.Core.ServiceKit.IAppValues _appValues;
		private readonly DalveVel.Core.Services.API.IDataSyncService _dataSyncService;
		private readonly DalveVel.Core.Services.Bluetooth.IBluetoothConnectionManager _bluetoothConnectionManager;
		private readonly IMvxMessenger _messenger;

		/// <summary>
		/// Text colour for whichever flow option matches the day's bleed event; every other option
		/// uses CBDarkBlue.
		/// </summary>
		private readonly Color _flowColor = MvxStyling.FromString("DC4588");

		/// <summary>
		/// Toggle state per flow option. The constructor seeds all four keys, SetSymptomTask flips
		/// one and clears the rest, and the *Selected getters overwrite entries from the DayRecord.
		/// RefreshData skips None because None is not a key here.
		/// </summary>
		private Dictionary<SymptomRecordTypesEnum, bool> _symptomSelectionStatus = new Dictionary<SymptomRecordTypesEnum, bool>();
		/// <summary>
		/// Starts empty; entries appear only when the pregnancy getters or RefreshData assign them
		/// by indexer.
		/// </summary>
		private Dictionary<SymptomRecordPregnancyTypesEnum, bool> _pregnancySelectionStatus = new Dictionary<SymptomRecordPregnancyTypesEnum, bool>();

		private string _cycleDayText;

		private string _fertilityStatus;

		private string _warning;

		/// <summary>
		/// Starts hidden, so no warning shows until Validate finds a case.
		/// </summary>
		private bool _warningHidden = true;

		/// <summary>
		/// Validate resets this to a default label id and switches it to a case-specific id
		/// whenever it shows a warning.
		/// </summary>
		private string _warningIdentifier = "";

		private bool _intercourseSelected;
		private string _cycleDayNumber;
		private string _dateLabel;
		/// <summary>
		/// Set from IsSelectedDateInMiddleOfCurrentCycle by Validate and HandleSelectedDate.
		/// </summary>
		private bool _showDeleteWarningHidden = true;
		private Services.ICalendarHandler _calendarHandler;
		private readonly Services.Notifications.INotificationService _notificationService;
		private MvxSubscriptionToken _newTestRecordAction;
		private Services.IAlertService _alertService;
		private MvxSubscriptionToken _updateAllRecordToken;

		/// <summary>
		/// Re-entrancy guard: a RefreshData call made while one is already running returns at once.
		/// </summary>
		private bool _inRefreshData;

		private bool _fertilityHidden;

		private Color _tagHeaderColor = Colors.CBBrightBlue;
		private Color _tagHeaderTextColor;

		/// <summary>
		/// Seeds the four flow keys with false so the toggle loop and the getters can index them.
		/// The returned token is kept in a field because an MvvmCross messenger subscription lasts
		/// only as long as its token is referenced.
		/// </summary>
		public AddDataViewModel(MvvmCross.Navigation.IMvxNavigationService navigationService, Services.IAlertService alertService, Services.IAnalyticsService analyticsService, Services.Algorithm.IAlgoService algorithmService, DalveVel.Core.ServiceKit.IAppValues appValues, IMvxMessenger messenger, Services.ICalendarHandler calendarHandler, Services.Notifications.INotificationService notificationService,Services.API.IDataSyncService dataSyncService, Services.Bluetooth.IBluetoothConnectionManager bluetoothConnectionManager)
			: base(navigationService, alertService, analyticsService, algorithmService, messenger, calendarHandler)
		{
			_symptomSelectionStatus.Add(SymptomRecordTypesEnum.Heavy, false);
			_symptomSelectionStatus.Add(SymptomRecordTypesEnum.Medium, false);
			_symptomSelectionStatus.Add(SymptomRecordTypesEnum.Light, false);
			_symptomSelectionStatus.Add(SymptomRecordTypesEnum.Spotting, false);

			_algorithmService = algorithmService;
			_appValues = appValues;
			_messenger = messenger;
			_dataSyncService = dataSyncService;
			_bluetoothConnectionManager = bluetoothConnectionManager;

			_calendarHandler = calendarHandler;

			_notificationService = notificationService;
			_alertService = alertService;

			NavigationParameters = new NavigationParameters();
			_updateAllRecordToken = _messenger.Subscribe<TestRecordsUpdateCompleteMessage>(HandleUpdateCompleteAction);
		}

		/// <summary>
		/// Once test records finish updating, recomputes the header labels and re-raises every
		/// binding. Nothing happens while no day is selected.
		/// </summary>
		private void HandleUpdateCompleteAction(TestRecordsUpdateCompleteMessage obj)
		{
			if (SelectedDateData != null)
			{
				OnSetData();
				SelectedDateData.RaiseAllPropertiesChanged();
				this.RaiseAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Copies the intercourse flag from the newly selected cell. The delete warning flag is
		/// true only when the message marks the cell as selected and that date lies mid-cycle.
		/// </summary>
		protected override void HandleSelectedDate(SelectedCalendarDateMessage msg)
		{
			base.HandleSelectedDate(msg);
			var selectedItem = msg.SelectedItem as CalendarResultsDataItemViewModel;
			if (selectedItem != null)
			{
				IntercourseSelected = selectedItem.Intercourse;
			}

			msg.SelectedItem.RaiseAllPropertiesChanged();
			this.RaiseAllPropertiesChanged();
			ShowDeleteWarningHidden = msg.IsSelected && IsSelectedDateInMiddleOfCurrentCycle();
		}

		/// <summary>
		/// Fills the header for the selected add-data item. Its colour comes from
		/// ColorForTagHeader, and the TagHeaderColor setter then picks a matching text colour.
		/// </summary>
		private void OnSetData()
		{
			var calendarResultsDataItemViewModel = SelectedDateData as AddDataCalendarResultsDataItemViewModel;
			if (calendarResultsDataItemViewModel != null)
			{
				// Today's cell shows the localized "today" text; any other day uses the culture's
				// short month and two-digit day, such as "Mar 07".
				this.DateLabel = calendarResultsDataItemViewModel.IsToday ? CoreText.CT_Calendar_Today : calendarResultsDataItemViewModel.Date.ToString("MMM dd");
				if (this.CycleDayNumberAsInteger > 0)
				{
					// The placeholder is removed and the number is appended at the end. For a
					// template "Day [xx]" and cycle day 5, the result is "Day 5".
					var s = CoreText.CT_Calendar_CycleDay.Replace("[xx]", "");
					this.CycleDayNumber = string.Format("{0}{1}", s, this.CycleDayNumberAsInteger);
				}
				else
				{
					this.CycleDayNumber = String.Empty;
				}

				// The enum's name is used as the status string.
				FertilityStatus = calendarResultsDataItemViewModel.TestResult.ToString();
				TagHeaderColor = ColorForTagHeader();
			}

		}

		public DalveVel.Core.ViewModels.Parameters.NavigationParameters NavigationParameters { get; set; }

		/// <summary>
		/// Ignores dataModel; the calendar handler builds the add-data cell for the date.
		/// </summary>
		public override BaseCalendarDataItemViewModel CreateDataItem(object dataModel, DateTime date)
		{
			return _calendarHandler.GetAddCalendarResultDataItem(date);
		}

		/// <summary>
		/// With no current cycle, every date counts as before the cycle start.
		/// </summary>
		public bool IsDateBeforeCycleStart(DateTime date)
		{
			var currentCycleSummary = AlgorithmService.CurrentCycleSummary;
			if (currentCycleSummary == null) return true;
			return date < currentCycleSummary.StartDate;
		}

		/// <summary>
		/// Ensures the cell's date has at least an empty DayRecord so its bindings have a model;
		/// monthIndex is not used.
		/// </summary>
		public override void SetData(int monthIndex, int dayIndex)
		{
			var date = GetDateForIndex(monthIndex, dayIndex);
			if (!Data.ContainsKey(date))
			{
				Data.Add(date, new DayRecord(date));
				RaisePropertyChanged(() => Data);
			}
		}

		/// <summary>
		/// dayIndex counts days from FromDate, and rebuilding the DateTime drops any time of day.
		/// From a Monday FromDate, index 9 gives the Wednesday of the following week.
		/// </summary>
		private DateTime GetDateForDayIndex(int dayIndex)
		{
			var date = FromDate.AddDays(dayIndex);
			return new DateTime(date.Year, date.Month, date.Day);
		}

		/// <summary>
		/// The calendar is one continuous run of days, so only the day index matters.
		/// </summary>
		public override DateTime GetDateForIndex(int monthIndex, int dayIndex)
		{
			return GetDateForDayIndex(dayIndex);
		}

		/// <summary>
		/// No cell is ever a padding blank.
		/// </summary>
		public override bool IsBlankDate(int monthIndex, int dayIndex)
		{
			return false;
		}

		public override BaseCalendarDataItemViewModel SelectedDateData
		{
			get { return base.SelectedDateData; }
			set
			{
				// The base value is set first so that OnSetData and Validate read the new
				// selection.
				base.SelectedDateData = value;
				OnSetData();
				Validate();
			}
		}

		/// <summary>
		/// One year before ToDate, moved back to the first day of that week.
		/// </summary>
		protected virtual DateTime RefreshFromDate()
		{
			return ToDate.AddYears(-1).FirstOfWeek();
		}

		/// <summary>
		/// End of the week holding the later of today and the app's selected date, so a future
		/// selection stays inside the range.
		/// </summary>
		protected virtual DateTime RefreshToDate()
		{
			return App.SelectedDate.Date > SystemDate.Today.Date ? App.SelectedDate.LastOfWeek() : SystemDate.Today.LastOfWeek();
		}

		/// <summary>
		/// Rebuilds Data from the algorithm service's day records, then pushes them to the calendar
		/// handler.
		/// </summary>
		private void RefreshData()
		{
			if (_inRefreshData)
			{
				return;
			}

			try
			{
				_inRefreshData = true;

				Data.Clear();

				// ToDate must be set before FromDate, because RefreshFromDate is derived from
				// ToDate.
				ToDate = RefreshToDate();
				FromDate = RefreshFromDate();

				AlgorithmService.UpdateDayRecords(FromDate);

				var dayRecords = AlgorithmService.GetDayRecords();
				foreach (DayRecord dayRecord in dayRecords)
				{
					// Keys are normalised to midnight; when two records share a day, the later one
					// wins.
					var dataKey = dayRecord.Date.Date;

					if (!Data.ContainsKey(dayRecord.Date.Date))
					{
						Data.Add(dataKey, dayRecord);
					}
					else
					{
						Data[dataKey] = dayRecord;
					}
				}


				var today = SystemDate.Today.Date;

				// If the records have no entry for today, the selected item's model is added, but
				// only when it is today's record.
				if (!Data.ContainsKey(today))
				{
					if (DayRecord != null && DayRecord.RelativeToToday == RelativeToTodayEnum.On)
					{
						Data.Add(today, DayRecord);
					}
				}
				else
				{

					// Re-marks the selected day's recorded flow and pregnancy result as toggled on
					// in the selection dictionaries.
					if (SelectedDateData != null)
					{

						var calendarResultsDataItemViewModel = this.Data[SelectedDateData.Date] as DayRecord;
						if (calendarResultsDataItemViewModel != null)
						{
							if (calendarResultsDataItemViewModel.BleedEvent != SymptomRecordTypesEnum.None)
							{ 
								this._symptomSelectionStatus[calendarResultsDataItemViewModel.BleedEvent] = true;
							}
						}
					
						var viewModel = this.Data[SelectedDateData.Date] as DayRecord;
						if (viewModel != null)
						{
							var dayRecord = viewModel;
							if (dayRecord.PregnantEvent != SymptomRecordPregnancyTypesEnum.Negative)
							{
								this._pregnancySelectionStatus[dayRecord.PregnantEvent] = true;
							}
						}
					}
				}

				// The finally block clears the guard even if a service call throws, so later
				// refreshes are not blocked.
				UpdateFutureDayRecords(dayRecords);
			}
			finally
			{
				_inRefreshData = false;
			}

		}

		/// <summary>
		/// Recomputes day records from the start of the week one year before today and hands them
		/// to the calendar handler, leaving Data untouched. It is used after a cycle may have been
		/// created or deleted.
		/// </summary>
		private void RefreshCalendarData()
		{
			AlgorithmService.UpdateDayRecords(SystemDate.Today.AddYears(-1).FirstOfWeek());

			var dayRecords = AlgorithmService.GetDayRecords();
			UpdateFutureDayRecords(dayRecords);
		}

		/// <summary>
		/// Clears the warning, then checks three cases in priority order: a future date, a past
		/// date outside any cycle and not after the current one, and a date in a previous cycle.
		/// Only the first match is shown.
		/// </summary>
		private void Validate()
		{
			this.WarningHidden = true;
			Warning = "";
			WarningIdentifier = "adddata_warning_label";
			var selectedDateData = SelectedDateData as AddDataCalendarResultsDataItemViewModel;


			if (selectedDateData != null)
			{
				if (selectedDateData.IsAfterToday)
				{
					this.WarningHidden = false;
					Warning = CoreText.CT_AddData_FutureDate;
					WarningIdentifier = "adddata_warning_futuredate_label";
				}
				else if ((selectedDateData.DateIsNotInCycle() && selectedDateData.IsBeforeToday && selectedDateData.DateIsAfterCurrentCycle() == false))
				{

					this.WarningHidden = false;
					Warning = CoreText.CT_AddData_DaysPast_Caption;
					WarningIdentifier = "adddata_warning_pastdate_label";
				}
				else if (selectedDateData.IsDateInPreviousCycle())
				{
					this.WarningHidden = false;
					Warning = CoreText.CT_DeleteCycle_Warning_Caption;
					WarningIdentifier = "adddata_warning_previouscycle_label";
				}


				// Whether or not a warning was set, re-syncs the intercourse flag and fertility
				// visibility and re-raises every binding.
				this.IntercourseSelected = selectedDateData.Intercourse;
				this.FertilityHidden = GetFertilityHidden();

				SelectedDateData.RaiseAllPropertiesChanged();
				this.RaiseAllPropertiesChanged();

				ShowDeleteWarningHidden = IsSelectedDateInMiddleOfCurrentCycle();
			}
		}

		/// <summary>
		/// Writes the day's flow, intercourse and pregnancy values to storage, then mirrors them
		/// onto the selected DayRecord, which callers must ensure is not null.
		/// </summary>
		public void UpdateInsertSymptom(DateTime date, SymptomRecordTypesEnum symptom, bool intercourse, SymptomRecordPregnancyTypesEnum pregnancy, bool didDelete = false)
		{
			// With didDelete true, only a Spotting change is stored; the in-memory update and the
			// publish below still happen.
			if (!didDelete || symptom == SymptomRecordTypesEnum.Spotting)
			{
				var userId = _appValues.CurrentUser.UserId;
				var dayNo = date.ConvertDateToDayNumber();
				// Finds the stored record by day number among all the user's symptoms; it is
				// updated in place if found, otherwise a new one is inserted.
				var symptomRecord = _algorithmService.DataProvider.GetAllSymptomsForUser(userId).FirstOrDefault(s => s.DayNo == dayNo);

				if (symptomRecord != null)
				{
					symptomRecord.SymptomTypeId = (int)symptom;
					symptomRecord.Intercourse = intercourse;
					symptomRecord.Pregnant = (int)pregnancy;
					_algorithmService.DataProvider.UpdateSymptomRecord(symptomRecord);
				}
				else
				{
					symptomRecord = new Models.SymptomRecord(dayNo, symptom, intercourse, pregnancy, userId);
					_algorithmService.DataProvider.InsertSymptomRecord(symptomRecord);
				}
			}


			DayRecord.Intercourse = intercourse;
			DayRecord.PregnantEvent = pregnancy;

			DayRecord.BleedEvent = symptom;
			// The Spotting flag is derived from the flow value, so choosing any other flow clears
			// it.
			DayRecord.Spotting = symptom == SymptomRecordTypesEnum.Spotting;
			_messenger.Publish(new UpdateAllCalendarResultsMessage(this));
		}

		/// <summary>
		/// Handles a tap on a flow option. It may open delete-cycle or create-cycle dialogs before
		/// toggling the option, storing the change and refreshing the calendar.
		/// </summary>
		private async Task SetSymptomTask(SymptomRecordTypesEnum symptom)
		{
			var dataModel = SelectedDateData as AddDataCalendarResultsDataItemViewModel;
			if (dataModel != null)
			{
				// Flow cannot change on a day in the middle of the current cycle; the tap is
				// ignored.
				if (this.IsSelectedDateInMiddleOfCurrentCycle())
				{
					return;
				}


				// get previous 
				var currentCycleSummaryForDate = _algorithmService.GetCycleSummaryForDate(dataModel.Date);
				// get the end
				var cycleEndDate = SystemDate.Today.AddDays(7);

				// Read before any change; its start date drives RefreshAddDataFrom at the end of
				// this method.
				var currentCycleSummary = _algorithmService.CurrentCycleSummary;
				if (currentCycleSummary != null)
				{
					var currentSummaryTo = currentCycleSummary.StartDate.AddDays(currentCycleSummary.PredictedCycleLength + 1);
					if (currentSummaryTo > cycleEndDate)
						cycleEndDate = currentSummaryTo;
				}


				if (currentCycleSummaryForDate != null)
				{
					var currentSummaryTo = currentCycleSummaryForDate.StartDate.AddDays(currentCycleSummaryForDate.PredictedCycleLength + 1);
					if (currentSummaryTo > cycleEndDate)
						cycleEndDate = currentSummaryTo;
				}


				// delete cycle, setting a symptom where a cycle is currently starting
				var canDeleteCycle = await this.CanDeleteCycle(symptom);
				// Shared by the delete and create dialogs.
				var symptomParameters = new SymptomParameters()
				{
					Date = dataModel.Date,
					Symptom = symptom,
					UserId = _appValues.CurrentUser.UserId
				};

				// In the delete path, Ok publishes the range and tab messages and runs the
				// navigation strategy; any other result leaves the day unchanged. Because of
				// ConfigureAwait(false), the code after each await may resume on another thread.
				if (canDeleteCycle)
				{
					var deleteNavigationResponse = await NavigationService.Navigate<DeleteCycleViewModel, SymptomParameters, NavigationResultEnum>(symptomParameters).ConfigureAwait(false);
						
					if (deleteNavigationResponse == NavigationResultEnum.Ok)
					{
						INavigationStrategy<AddDataViewModel> navigateStrategy = Mvx.IoCProvider.Resolve<Helpers.NavigateFromAddDataStrategy>();
						_messenger.Publish(new UpdateFromDateMessage(this));
						_messenger.Publish(new SelectMyResultsTabMessage(this){TabIndex = 0});
						await navigateStrategy.Execute(this).ConfigureAwait(false);
					}

					if (deleteNavigationResponse != NavigationResultEnum.Ok)
						return;

					// After a confirmed deletion, both request counters reset to zero and are
					// saved.
					_appValues.TestDayLastRequest = 0;
					_appValues.FirstTestDayTomorrowLastRequest = 0;

					_appValues.SaveChanges();
				}

				// The create dialog is offered only when no deletion happened; Cancel aborts, and
				// any other result carries on.
				var shouldCreateCycle = this.ShouldCreateCycle(symptom);
				if (shouldCreateCycle && !canDeleteCycle)
				{
					var createNavigationResponse = await NavigationService.Navigate<CreateCycleViewModel, SymptomParameters, NavigationResultEnum>(symptomParameters).ConfigureAwait(false);
						
					if (createNavigationResponse == NavigationResultEnum.Cancel)
						return;
				}

				// Tapping the selected option clears all options (flow None); tapping another
				// selects it and clears the rest. For example, Light on plus a Heavy tap leaves
				// only Heavy on. A copy of the keys is iterated so values can be reassigned inside
				// the loop.
				foreach (SymptomRecordTypesEnum key in _symptomSelectionStatus.Keys.ToList())
				{
					if (symptom == key)
					{
						_symptomSelectionStatus[key] = !_symptomSelectionStatus[key];
					}
					else
					{
						_symptomSelectionStatus[key] = false;
					}
				}

				if (DayRecord != null)
				{
					DayRecord.BleedEvent = _symptomSelectionStatus[symptom] ? symptom : SymptomRecordTypesEnum.None;
				}
				else if (SelectedDateData != null)
				{

					// With no model on the cell, a new DayRecord is stored in Data and attached to
					// the cell, so DayRecord reads it from here on.
					var dayRecord = new DayRecord(SelectedDateData.Date)
					{
						BleedEvent = _symptomSelectionStatus[symptom] ? symptom : SymptomRecordTypesEnum.None
					};

					if (!this.Data.ContainsKey(SelectedDateData.Date))
					{
						Data.Add(SelectedDateData.Date, dayRecord);
					}
					else
					{
						Data[SelectedDateData.Date] = dayRecord;
					}

					(SelectedDateData as AddDataCalendarResultsDataItemViewModel).DataModel = dayRecord;
				}

				if (DayRecord != null)
				{
					// canDeleteCycle is passed as didDelete, so after a deletion only Spotting is
					// written.
					this.UpdateInsertSymptom(DayRecord.Date, DayRecord.BleedEvent, DayRecord.Intercourse, DayRecord.PregnantEvent, canDeleteCycle);
				}

				if (SelectedDateData != null)
				{
					SelectedDateData.RaiseAllPropertiesChanged();
				}

				this.RaiseAllPropertiesChanged();


				if (!canDeleteCycle && !shouldCreateCycle) // no refresh on delete
				{
					this.RefreshData();
				}
				else // refresh with cycle might be changed
				{
					this.RefreshCalendarData();
				}

				// Redraws add-data cells from the start of the cycle that was current before the
				// change.
				if (currentCycleSummary != null)
				{
					_calendarHandler.RefreshAddDataFrom(currentCycleSummary.StartDate);
				}
			}


		}

		/// <summary>
		/// Hands the records to the calendar handler.
		/// </summary>
		private void UpdateFutureDayRecords(List<DayRecord> dayRecords)
		{
			_calendarHandler.UpdateMultipleAddData(dayRecords);
		}


		/// <summary>
		/// Handles a pregnancy-result tap. It asks for confirmation only when Positive is being
		/// switched on, where button 0 means OK. It then toggles like the flow options, with
		/// Negative as the cleared value.
		/// </summary>
		private async Task SetPregnancyTask(SymptomRecordPregnancyTypesEnum pregnant)
		{
			bool confirmed = true;
			if (pregnant == SymptomRecordPregnancyTypesEnum.Positive && _pregnancySelectionStatus[pregnant] == false)
			{
				int index = await _alertService.Show(CoreText.CT_Alert_PositivePregnancy_Title, CoreText.CT_Alert_PositivePregnancy_Caption, new[]{ CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Cancel_Button});
				confirmed = index == 0;
			}


			if (confirmed)
			{
				foreach (var key in _pregnancySelectionStatus.Keys.ToList())
				{
					if (pregnant == key)
					{
						_pregnancySelectionStatus[key] = !_pregnancySelectionStatus[key];
					}
					else
					{
						_pregnancySelectionStatus[key] = false;
					}
				}

				if (DayRecord != null)
				{
					DayRecord.PregnantEvent = _pregnancySelectionStatus[pregnant] ? pregnant : SymptomRecordPregnancyTypesEnum.Negative;
				}
				else if (this.SelectedDateData != null)
				{

					var dayRecord = new DayRecord(SelectedDateData.Date)
					{
						PregnantEvent = _pregnancySelectionStatus[pregnant] ? pregnant : SymptomRecordPregnancyTypesEnum.Negative
					};

					if (!this.Data.ContainsKey(this.SelectedDateData.Date))
					{
						Data.Add(SelectedDateData.Date, dayRecord);
					}
					else
					{
						Data[SelectedDateData.Date] = dayRecord;
					}

					(SelectedDateData as AddDataCalendarResultsDataItemViewModel).DataModel = dayRecord;
				}

				if (DayRecord != null)
				{
					this.UpdateInsertSymptom(DayRecord.Date, DayRecord.BleedEvent, DayRecord.Intercourse, DayRecord.PregnantEvent);
				}

				// RefreshData rebuilds Data before OnSetData and Validate read from it.
				this.RefreshData();
				this.OnSetData();
				this.Validate();

				if (DayRecord != null)
				{
					var cs = _algorithmService.CurrentCycleSummary;
					if (cs != null)
					{
						_calendarHandler.RefreshAddDataFrom(cs.StartDate);
					}
				}

				// Re-registers the notification service's current record once the day is saved.
				await _notificationService.Register(_notificationService.NotificationRecord);
			}
		}

		/// <summary>
		/// Toggles intercourse for the day; a day with no model gets a new DayRecord with the flag
		/// set. This runs synchronously, and the completed task only fits the async command.
		/// </summary>
		private Task SetIntercourseTask()
		{
			if (DayRecord != null)
			{
				DayRecord.Intercourse = !DayRecord.Intercourse;
				IntercourseSelected = DayRecord.Intercourse;
			}
			else
			{
				var dayRecord = new DayRecord(SelectedDateData.Date)
				{
					Intercourse = true
				};

				if (!Data.ContainsKey(SelectedDateData.Date))
				{
					Data.Add(SelectedDateData.Date, dayRecord);
				}
				else
				{
					Data[SelectedDateData.Date] = dayRecord;
				}

				((AddDataCalendarResultsDataItemViewModel)SelectedDateData).DataModel = dayRecord;

				IntercourseSelected = dayRecord.Intercourse;
			}

			UpdateInsertSymptom(DayRecord.Date, DayRecord.BleedEvent, DayRecord.Intercourse, DayRecord.PregnantEvent);
			SelectedDateData.RaiseAllPropertiesChanged();
			this.RaiseAllPropertiesChanged();

			return Task.FromResult(0);
		}

		/// <summary>
		/// False when no day is selected; otherwise the algorithm service decides whether this flow
		/// on this date starts a separate cycle.
		/// </summary>
		private bool ShouldCreateCycle(SymptomRecordTypesEnum symptom)
		{
			return SelectedDateData != null && _algorithmService.IsSeparateCycle(SelectedDateData.Date, symptom);
		}

		/// <summary>
		/// True when a period day within the next six days belongs to a cycle that did not start on
		/// that day. Example: with a cycle starting on day S, selecting S+1 finds S+2 is a period
		/// day whose cycle starts at S, so this returns true. The result is false when there is no
		/// cycle, when the selected day is the cycle's start, or when no period day follows within
		/// six days.
		/// </summary>
		public bool IsSelectedDateInMiddleOfCurrentCycle()
		{
			var cellDataItem = SelectedDateData as CalendarResultsDataItemViewModel;

			if (cellDataItem != null)
			{
				var currentCycleSummaryRecord = AlgorithmService.CurrentCycleSummary;
				if (currentCycleSummaryRecord == null)
				{
					return false;
				}

				if (cellDataItem.Date.IsSameDay(currentCycleSummaryRecord.StartDate))
				{
					return false;
				}

				for (var dayCheck = 1; dayCheck <= 6; dayCheck++)
				{
					var checkDate = cellDataItem.Date.AddDays(dayCheck);

					if (Data.ContainsKey(checkDate))
					{
						var dayRecord = this.Data[checkDate] as DayRecord;
						if (dayRecord != null && dayRecord.IsPeriod)
						{
							return dayRecord.CycleStartDate.Date != checkDate.Date;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// True only when the selected day is the current cycle's start and the tap either repeats
		/// the recorded flow or chooses Spotting over another recorded flow. Example: recorded
		/// Heavy and a Heavy tap gives true, while recorded Heavy and a Light tap gives false.
		/// </summary>
		private Task<bool> CanDeleteCycle(SymptomRecordTypesEnum symptom)
		{
			var value = false;
			var cellDataItem = SelectedDateData as CalendarResultsDataItemViewModel;

			if (cellDataItem != null)
			{
				var symptomSelected = SymptomRecordTypesEnum.None;
				if (cellDataItem.DataModel != null)
				{
					symptomSelected = cellDataItem.DataModel.BleedEvent;
				}

				var currentCycle = AlgorithmService.CurrentCycleSummary;

				if (symptomSelected != symptom)
				{
					value = symptom == SymptomRecordTypesEnum.Spotting && currentCycle != null && (currentCycle.StartDate.IsSameDay(cellDataItem.Date));
				}
				else
				{
					value = currentCycle != null && (currentCycle.StartDate.IsSameDay(cellDataItem.Date));
				}
			}

			return Task.FromResult(value);
		}

		/// <summary>
		/// Shown when a day other than today is selected.
		/// </summary>
		private bool GetShowTodayButton()
		{
			return SelectedDateData != null && !SelectedDateData.Date.IsSameDay(SystemDate.Today);
		}

		public bool ShowTodayButton
		{
			get { return this.GetShowTodayButton(); }
		}

		/// <summary>
		/// Day numbers are subtracted and one is added, so the start day is day 1: start day 100
		/// and date day 104 give 5. Returns 0 when no cycle covers the date, and OnSetData then
		/// blanks the label.
		/// </summary>
		private int GetCycleDayNumber()
		{
			var calendarResultsDataItemViewModel = SelectedDateData as AddDataCalendarResultsDataItemViewModel;
			if (calendarResultsDataItemViewModel != null)
			{
				var currentCycleSummaryRecord = _algorithmService.GetCycleSummaryForDate(calendarResultsDataItemViewModel.Date);
				if (currentCycleSummaryRecord != null)
				{
					var dayNumber = calendarResultsDataItemViewModel.Date.ConvertDateToDayNumber();
					var cycleStartDayNumber = currentCycleSummaryRecord.StartDayNo;
					return dayNumber - cycleStartDayNumber + 1;
				}
			}

			return 0;
		}

		public int CycleDayNumberAsInteger
		{
			get { return this.GetCycleDayNumber(); }
		}

		public string CycleDayText
		{
			get
			{
				return _cycleDayText;
			}

			set
			{
				SetProperty(ref _cycleDayText, value);
			}
		}

		public string FertilityStatus { get { return _fertilityStatus; } set { SetProperty(ref _fertilityStatus, value); } }

		public string Warning { get { return _warning; } set { SetProperty(ref _warning, value); } }

		/// <summary>
		/// Follows the current selection: it is the selected cell's DayRecord model when there is
		/// one, otherwise null.
		/// </summary>
		public DayRecord DayRecord { get { var dataItem = SelectedDateData as BaseCalendarDataItemViewModel<DayRecord>; if (dataItem != null) return dataItem.DataModel; else return null; } }

		public bool WarningHidden { get { return _warningHidden; } set { SetProperty(ref _warningHidden, value); } }

		public string WarningIdentifier { get { return _warningIdentifier; } set { SetProperty(ref _warningIdentifier, value); } }

		public bool ShowDeleteWarningHidden { get { return _showDeleteWarningHidden; } set { SetProperty(ref _showDeleteWarningHidden, value); } }


		/// <summary>
		/// Reading any flow getter also writes the result into _symptomSelectionStatus, so once
		/// bindings have read them, the toggle state matches the day's record.
		/// </summary>
		public bool LightPeriodSelected
		{
			get
			{
				var value = DayRecord?.BleedEvent == SymptomRecordTypesEnum.Light;
				_symptomSelectionStatus[SymptomRecordTypesEnum.Light] = value;
				return value;
			}
		}
		/// <summary>
		/// Each text-colour getter returns the flow colour only when its option matches the
		/// recorded flow.
		/// </summary>
		public Color LightPeriodTextColor
		{
			get
			{
				return (DayRecord?.BleedEvent == SymptomRecordTypesEnum.Light) ? _flowColor : Colors.CBDarkBlue;
			}
		}

		public bool MediumPeriodSelected
		{
			get
			{
				var value = DayRecord?.BleedEvent == SymptomRecordTypesEnum.Medium;
				_symptomSelectionStatus[SymptomRecordTypesEnum.Medium] = value;
				return value;
			}
		}
		public Color MediumPeriodTextColor
		{
			get
			{
				return (DayRecord?.BleedEvent == SymptomRecordTypesEnum.Medium) ? _flowColor : Colors.CBDarkBlue;
			}
		}

		public bool HeavyPeriodSelected
		{
			get
			{
				var value = DayRecord?.BleedEvent == SymptomRecordTypesEnum.Heavy;
				_symptomSelectionStatus[SymptomRecordTypesEnum.Heavy] = value;
				return value;
			}
		}
		public Color HeavyPeriodTextColor
		{
			get
			{
				return (DayRecord?.BleedEvent == SymptomRecordTypesEnum.Heavy) ? _flowColor : Colors.CBDarkBlue;
			}
		}

		public bool SpottingSelected
		{
			get
			{
				var value = DayRecord?.BleedEvent == SymptomRecordTypesEnum.Spotting;
				_symptomSelectionStatus[SymptomRecordTypesEnum.Spotting] = value;
				return value;
			}
		}


		/// <summary>
		/// These getters create and update the pregnancy dictionary's entries. With no DayRecord,
		/// both read false.
		/// </summary>
		public bool PositivePregnancySelected
		{
			get
			{
				var value = DayRecord?.PregnantEvent == SymptomRecordPregnancyTypesEnum.Positive;
				_pregnancySelectionStatus[SymptomRecordPregnancyTypesEnum.Positive] = value;
				return value;
			}
		}
		public bool NegativePregnancySelected
		{
			get
			{
				var value = DayRecord?.PregnantEvent == SymptomRecordPregnancyTypesEnum.Negative;
				_pregnancySelectionStatus[SymptomRecordPregnancyTypesEnum.Negative] = value;
				return value;
			}
		}
		public bool IntercourseSelected { get { return _intercourseSelected; } set { SetProperty(ref _intercourseSelected, value); } }
		public string CycleDayNumber { get { return _cycleDayNumber; } set { SetProperty(ref _cycleDayNumber, value); } }
		public string DateLabel { get { return _dateLabel; } set { SetProperty(ref _dateLabel, value); } }


		/// <summary>
		/// Hidden when the selected day has no test result or a missed test; false when no add-data
		/// cell is selected.
		/// </summary>
		private bool GetFertilityHidden()
		{
			var calendarResultsDataItemViewModel = SelectedDateData as AddDataCalendarResultsDataItemViewModel;
			return (calendarResultsDataItemViewModel != null && (calendarResultsDataItemViewModel.TestResult == TestResultEnum.None || calendarResultsDataItemViewModel.TestResult == TestResultEnum.Missed));
		}
		/// <summary>
		/// The getter recomputes on every read, so a set only matters for raising the change
		/// notification.
		/// </summary>
		public bool FertilityHidden
		{
			get
			{
				_fertilityHidden = GetFertilityHidden();
				return _fertilityHidden;
			}
			set
			{
				SetProperty(ref _fertilityHidden, value);
			}
		}


		/// <summary>
		/// Each read builds a new command wrapping the matching task.
		/// </summary>
		public IMvxAsyncCommand<SymptomRecordTypesEnum> SetSymptomCommand
		{
			get { return new MvxAsyncCommand<SymptomRecordTypesEnum>(SetSymptomTask); }
		}

		public IMvxAsyncCommand SetIntercourseCommand
		{
			get { return new MvxAsyncCommand(SetIntercourseTask); }
		}

		public IMvxAsyncCommand<SymptomRecordPregnancyTypesEnum> SetPregnancyCommand
		{
			get { return new MvxAsyncCommand<SymptomRecordPregnancyTypesEnum>(SetPregnancyTask); }
		}

		public IMvxAsyncCommand ShowDeleteWarningAlertCommand
		{
			get { return new MvxAsyncCommand(ShowDeleteWarningTask); }
		}

		/// <summary>
		/// Android shows the alert service's popup; other platforms open the hint screen with the
		/// delete caption.
		/// </summary>
		private async Task ShowDeleteWarningTask()
		{
			if (App.DeviceType == DeviceEnum.Android)
			{
				AlertService.ShowDeleteWarningPopup();
			}
			else
			{
				await NavigationService.Navigate<CustomHintViewModel, string>(CoreText.CT_Alert_AddData_Delete_Caption).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Fixed localized labels, read straight from CoreText for binding.
		/// </summary>
		public string PeriodFlowText
		{
			get { return CoreText.CT_AddData_PeriodFlow; }
		}

		public string SpottingText
		{
			get { return CoreText.CT_AddData_Spotting; }
		}

		public string SexText
		{
			get { return CoreText.CT_AddData_Sex; }
		}

		public string HeavyPeriod
		{
			get { return CoreText.CT_AddData_Heavy; }
		}

		public string LightPeriod
		{
			get { return CoreText.CT_AddData_Light; }
		}

		public string MediumPeriod
		{
			get { return CoreText.CT_AddData_Medium; }
		}

		public string Pregnancy
		{
			get { return CoreText.CT_AddData_Pregnancy; }
		}

		public string Positive
		{
			get { return CoreText.CT_AddData_Positive; }
		}

		public string Negative
		{
			get { return CoreText.CT_AddData_Negative; }
		}

		public string PregnancyIndicatorInformation
		{
			get { return CoreText.CT_AddData_PregnancyIndicatorInformation_Caption; }
		}

		public string DeleteCycleWarning
		{
			get { return CoreText.CT_AddData_PeriodDays_Cant; }
		}

		public string CloseText
		{
			get { return CoreText.CT_AddData_Close; }
		}


		public Color TagHeaderColor
		{
			get { return _tagHeaderColor; }
			// Stores the colour first, then picks white or dark blue text to go with it.
			set
			{
				SetProperty(ref _tagHeaderColor, value);

				if (IsDarkBackgroundColor(_tagHeaderColor))
				{
					TagHeaderTextColor = Color.White;
				}
				else
				{
					TagHeaderTextColor = Colors.CBDarkBlue;
				}
			}
		}

		/// <summary>
		/// Only saturation is tested: a grey with saturation 0 counts as dark and gets white text,
		/// while a colour with saturation 1 gets dark blue text.
		/// </summary>
		private bool IsDarkBackgroundColor(Color tagHeaderColor)
		{
			double h, l, s;
			ColorExtensions.RgbToHls(tagHeaderColor, out h, out l, out s);

			if (s < 0.4)
				return true;
			else
				return false;
		}

		public Color TagHeaderTextColor
		{
			get { return _tagHeaderTextColor; }
			set { SetProperty(ref _tagHeaderTextColor, value); }
		}

		/// <summary>
		/// Saves the navigation parameters with the base state so they survive the view model being
		/// rebuilt.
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

		/// <summary>
		/// Sets the same date window as RefreshToDate and RefreshFromDate, with ToDate cut to
		/// midnight.
		/// </summary>
		public override void Prepare()
		{
			base.Prepare();
			this.HideTitleLabel = true;
			ToDate = (App.SelectedDate.Date > SystemDate.Today.Date) ? App.SelectedDate.LastOfWeek().Date: SystemDate.Today.LastOfWeek().Date;
			FromDate = ToDate.AddYears(-1).FirstOfWeek();
		}

		public virtual void Prepare(NavigationParameters parameter)
		{
			this.NavigationParameters = parameter;
		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();
			AddDataViewAppearing();
			
		}

		public override void ViewDisappearing()
		{
			base.ViewDisappearing();
			AddDataViewDisappearing();

		}


		/// <summary>
		/// Enables the Bluetooth background task, then runs RefreshData before Validate so warnings
		/// are judged against fresh day records.
		/// </summary>
		public virtual void AddDataViewAppearing()
		{
			_bluetoothConnectionManager.EnableBackgroundTask();
			RefreshData();
			Validate();
		}

		public virtual void AddDataViewDisappearing()
		{
			DataSync();
		}

		/// <summary>
		/// Not awaited by its caller; the view keeps disappearing, and DataSyncRunMessage is
		/// published with the result once the cloud sync finishes.
		/// </summary>
		private async void DataSync()
		{
			var syncResult = await _dataSyncService.SyncDataWithCloudAsync(true);
			_messenger.Publish(new DataSyncRunMessage(syncResult));
		}

	}
}
