/*
 * Drives the screen where the user confirms or enters a cycle length. It runs either for a date
 * passed in, or, when opened without a date, for the current cycle. Prepare picks the mode, asks
 * the algorithm service for the cycle variance and predicted length, and preselects the default or
 * custom option. The two option commands and the CycleDays setter all feed
 * ValidateCycleLengthTask, and its CycleLengthState decides whether the save button and the days
 * entry show. CreateCycle then saves through the profile service, refreshes day records and closes
 * with an Ok or Invalid result.
 */
using System;
using System.Threading.Tasks;

using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Messages;
using Xamarin.Essentials;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Styling;
using DalveVel.Core.Localisation;


namespace DalveVel.Core.ViewModels.Home
{
	public class CreateCycleViewModel : SymptomParametersViewModel
	{
		private readonly IAlgoService _algoService;
		private readonly IProfileService _profileService;
        private readonly IAppValues _appValues;
		/// <summary>
		/// True when Prepare received no date, so CreateCycle saves the length against the current
		/// cycle instead of saving a new period.
		/// </summary>
		bool fromMenu;

		public CreateCycleViewModel(IAlgoService algoService,
								    IMvxNavigationService navigationService,
									IAlertService alertService,
									IAnalyticsService analyticsService,
									IProfileService profileService,
									IAppValues appValues,
									IMvxMessenger messenger)
							   : base(navigationService,alertService,analyticsService, messenger)
		{
			_algoService = algoService;
			_profileService = profileService;
			_appValues = appValues;
		}

		/// <summary>
		/// Predicted length from the latest variance check. It is zero until Prepare sets it, and a
		/// value of zero or less keeps the default option invalid.
		/// </summary>
		private int _defaultCycleLength;
		private CycleSummaryRecord _derivedCycleSummary;
		private int _cycleDays;
		public int CycleDays
		{
			get => _cycleDays;
			// Every assignment re-validates, so loading or typing a value updates CycleLengthState
			// and the button at once.
			set
			{
				SetProperty(ref _cycleDays, value);
				ValidateCycleLengthTask();
				RaisePropertyChanged(() => CanShowButton);
			}
		}

		private VisualStateEnum _cycleLengthState;
		public bool CanShowButton => GetCanShowButton();
		public VisualStateEnum CycleLengthState
		{
			get => _cycleLengthState;
			// The three notifications are raised on every assignment because CanShowButton and
			// CanShowCycleDaysEntry are computed properties with no setters. The option commands
			// rely on this setter, through validation, to tell the view that the days entry should
			// appear or hide.
			set
			{
				_cycleLengthState = value;
				RaisePropertyChanged(() => CycleLengthState);
				RaisePropertyChanged(() => CanShowButton);
				RaisePropertyChanged(() => CanShowCycleDaysEntry);
			}
		}

		private bool _defaultCycleLengthSelected;
		public bool DefaultCycleLengthSelected
		{
			get => _defaultCycleLengthSelected;
			set => SetProperty(ref _defaultCycleLengthSelected, value);
		}

		private bool _customCycleLengthSelected;
		public bool CustomCycleLengthSelected
		{
			get => _customCycleLengthSelected;
			set => SetProperty(ref _customCycleLengthSelected, value);
		}

		public bool CanShowCycleDaysEntry => GetShowCycleDaysEntry();

		private bool _cycleVarianceMoreThan5;
		public bool CycleVarianceMoreThan5
		{
			get => _cycleVarianceMoreThan5;
			set
			{
				SetProperty(ref _cycleVarianceMoreThan5, value);
				RaisePropertyChanged(() => Recommendation);
			}
		}

		private DateTime _firstTestDate;
		public DateTime FirstTestDate
		{
			get => _firstTestDate;
			set
			{
				SetProperty(ref _firstTestDate, value);
				RaisePropertyChanged(() => Recommendation);
			}
		}

		private int _cycleLength;
		public int CycleLength
		{
			get => _cycleLength;
			set
			{
				SetProperty(ref _cycleLength, value);
				RaisePropertyChanged(() => Recommendation);
			}
		}

		private bool _canShowHeading;
		public bool CanShowHeading
		{
			get => _canShowHeading;
			set => SetProperty(ref _canShowHeading, value);
		}

		/// <summary>
		/// The setters of CycleVarianceMoreThan5, FirstTestDate and CycleLength each re-raise this,
		/// since those are the three values it reads.
		/// </summary>
		public string Recommendation => GetRecommendation();

		/// <summary>
		/// Chooses the wording by variance, then fills the placeholders. With CycleLength 28 and a
		/// first test on the 3rd of a month, "XX" becomes "28", "[Day]" becomes "03" and "[Month]"
		/// becomes the abbreviated month name in the current culture.
		/// </summary>
		private string GetRecommendation()
		{
			string recommendation = CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationMore5_CycleLength : CoreText.CT_CycleVariationLess5_CycleLength;
			return recommendation.Replace("XX", CycleLength.ToString())
								.Replace("[Month]", FirstTestDate.ToString("MMM"))
								.Replace("[Day]", FirstTestDate.ToString("dd"));
		}

		public IMvxCommand CreateCycleCommand => new MvxAsyncCommand(CreateCycle);
		private async Task CreateCycle()
		{
			InputSourceEnum inputSource = InputSourceEnum.UserEntered;
			// With the default option chosen, the entered days are overwritten by the predicted
			// length and the source is recorded as UserDefault rather than UserEntered.
			if (DefaultCycleLengthSelected)
			{
				inputSource = InputSourceEnum.UserDefault;
				CycleDays = _defaultCycleLength;
			}

			bool successful = false;
			if (fromMenu)
			{
				successful = _profileService.SaveCycleLength(_algoService.GetCurrentCycle(), CycleDays, (int)inputSource);
			}
			else
			{
				successful = _profileService.SaveNewPeriod(Date, cycleDays: CycleDays, source: inputSource);
			}

            // Counted after the save. Counts 0, 1 and 2 are stored as they are; three or more
            // store -1, so 5 active cycles stores -1.
            var cycleCount = _algoService.GetAllActiveCycles().Count;
            _appValues.AppSettings.AskWhenCycleNumber = cycleCount <= 2 
                ? cycleCount
                : -1;
            
            var returnResult = successful ? NavigationResultEnum.Ok : NavigationResultEnum.Invalid;
            
			// Day records are refreshed whether or not the save succeeded, before the view closes
			// with Ok or Invalid.
			_algoService.UpdateDayRecords();
			await NavigationService.Close(this, returnResult);
		}
		
		public IMvxCommand DefaultCycleLengthOnClickCommand => new MvxCommand(DefaultCycleOnClick);
		/// <summary>
		/// Toggles the default option and clears the custom one, so at most one of the two stays
		/// selected; validation then checks the predicted length.
		/// </summary>
		private void DefaultCycleOnClick()
		{
			CustomCycleLengthSelected = false;
			DefaultCycleLengthSelected = !DefaultCycleLengthSelected;
			ValidateCycleLengthTask(DefaultCycleLengthSelected);
		}

		public IMvxCommand CustomCycleLengthOnClickCommand => new MvxCommand(CustomCycleLengthOnClick);
		private void CustomCycleLengthOnClick()
		{
			// Toggles the custom option and clears the default, so validation falls back to
			// checking CycleDays against the 6-day minimum.
			CustomCycleLengthSelected = !CustomCycleLengthSelected;
			DefaultCycleLengthSelected = false;
			ValidateCycleLengthTask(CustomCycleLengthSelected);
		}

		protected virtual bool GetCanShowButton() => CycleLengthState == VisualStateEnum.Correct;

		protected virtual bool GetShowCycleDaysEntry() => CustomCycleLengthSelected;

		/// <summary>
		/// Valid when the default is selected and known, or at least 6 days are entered; the
		/// argument is not used.
		/// </summary>
		private void ValidateCycleLengthTask(bool isCustomSelected = false)
		{
			// With default unselected, CycleDays 5 gives Error and 6 gives Correct. With default
			// selected and _defaultCycleLength 0, the result is Error whatever was typed.
			CycleLengthState = (DefaultCycleLengthSelected ? _defaultCycleLength > 0 : CycleDays >= 6)
							 ? VisualStateEnum.Correct
							 : VisualStateEnum.Error;
		}

		/// <summary>
		/// Each caption picks one of two localised strings by CycleVarianceMoreThan5. That setter
		/// does not raise these properties, so a later change of the flag is not pushed to
		/// bindings.
		/// </summary>
		public string OkCaption => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_Ok : CoreText.CT_CycleVariationMore5_Ok;
		public string UseDefaultCaption => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_Good : CoreText.CT_CycleVariationMore5_Good;
		public string UseCustomCaption => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_Another : CoreText.CT_CycleVariationMore5_Another;
		public string MinimumCaption => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_Minimum : CoreText.CT_CycleVariationMore5_Minimum;
		public string FirstDayCaption => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_FirstDay : CoreText.CT_CycleVariationMore5_FirstDay;
		public string CycleLengthUnit => CycleVarianceMoreThan5 ? CoreText.CT_CycleVariationLess5_DayLabel : CoreText.CT_CycleVariationMore5_DayLabel;

		public override void Prepare(SymptomParameters parameter)
		{
			// A set date selects the new-period path keyed on that date; the default DateTime
			// selects the path that edits the current cycle.
			if (parameter.Date != default(DateTime))
			{
				base.Prepare(parameter);

				fromMenu = false;
				// Both options start cleared and CycleDays at 0, which validates to Error, so the
				// button stays hidden until an option is chosen.
				DefaultCycleLengthSelected = CustomCycleLengthSelected = false;
				CycleDays = 0;

				(bool exceeds5days, CycleSummaryRecord cycleSummaryRecord) = _algoService.DetermineCycleVariance(Date);
				CycleVarianceMoreThan5 = exceeds5days;
				FirstTestDate = cycleSummaryRecord.FirstTestDate;
				_defaultCycleLength = cycleSummaryRecord.PredictedCycleLength;

				CycleLength = _defaultCycleLength;
				// The heading shows only when the chosen date is today.
				CanShowHeading = Date.IsSameDay(SystemDate.Today);
				_derivedCycleSummary = cycleSummaryRecord;
			}
			else
			{
				fromMenu = true;
				_algoService.Run();
                var userSelectedCycleSummary = _algoService.GetCurrentCycleSummary();
				CycleSetupRecord currentCycle = _algoService.GetCurrentCycle();
				// With no current cycle, the custom path starts from 0 days, which fails
				// validation.
				int inputCycleLength = 0;
                if (currentCycle != null)
                {
                    inputCycleLength = currentCycle.CycleLength;
                }
				if (userSelectedCycleSummary != null)
				{
					// A summary whose source is Pattern preselects the default option. Any other
					// source preselects custom, with the stored cycle length already in CycleDays.
					if (userSelectedCycleSummary.Source == (int)InputSourceEnum.Pattern)
					{
						DefaultCycleOnClick();
					}
					else
					{
						CycleDays = inputCycleLength;
						CustomCycleLengthOnClick();
					}

					(bool exceeds5days, CycleSummaryRecord cycleSummaryRecord) = _algoService.DetermineCycleVariance();
					CycleVarianceMoreThan5 = exceeds5days;
					FirstTestDate = userSelectedCycleSummary.FirstTestDate;
					_defaultCycleLength = cycleSummaryRecord.PredictedCycleLength;
					// Validates again because DefaultCycleOnClick ran before _defaultCycleLength
					// was taken from this variance check, so its own validation used the earlier
					// value.
					ValidateCycleLengthTask();
				}
				else
				{
					CycleDays = inputCycleLength;
					CustomCycleLengthOnClick();
				}

				// On the branch without a summary, _defaultCycleLength is not set in this method,
				// so CycleLength takes whatever it already held, zero on a new instance.
				CycleLength = _defaultCycleLength;
				CanShowHeading = Date.IsSameDay(SystemDate.Today);
				_derivedCycleSummary = userSelectedCycleSummary;
			}
		}
	}
}
