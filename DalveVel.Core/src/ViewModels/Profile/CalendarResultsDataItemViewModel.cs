/*
 * Builds the calendar-cell state for one day from the DayRecord that the calendar handler returns
 * for the cell's Date, and turns that record into an image name and accessibility identifiers.
 * RequiresUpdate reloads the record and raises change notifications for the image and identifiers.
 * GetImage joins suffix fragments chosen from bleed, test, pregnancy and cycle fields, and adds
 * "_selected" last. Both identifier methods call GetImage, so each read rebuilds the name from the
 * current record. Date, IsSelected, IsEmpty and IsToday come from the base class.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.Models;
using MvvmCross.Localization;
using MvvmCross.ViewModels;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Base;
using System.Linq.Expressions;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;

namespace DalveVel.Core.ViewModels.Profile
{
	public class CalendarResultsDataItemViewModel : BaseCalendarDataItemViewModel<DayRecord>
    {
        #region Static Counters

        static int _calendarResultsTotal = 0;
        static int _calendarResultsCount = 0;

        #endregion

        #region Privte

        int _thisCalendarResult;
		ICalendarHandler _calendarHandler;
		IAlgoService _algoService;
		/// <summary>
		/// Last composed image name without the selection suffix, so selection can be added or left
		/// off on each call.
		/// </summary>
		string _imageUrlExcludingSelection;
        /// <summary>
        /// Set when the record is reloaded and cleared once GetImage has composed a name.
        /// </summary>
        bool _imageUpdated;
        /// <summary>
        /// Handler UpdateIndex as of construction or the last GetImage call.
        /// </summary>
        int _updateIndex;

        #endregion

        #region Constructor / Destructor
        public CalendarResultsDataItemViewModel(DayRecord model, DateTime date,
            ICalendarHandler calendarHandler,
            IAlgoService algoService) : base(model, date, calendarHandler)
        {
            _calendarHandler = calendarHandler;
            _updateIndex = _calendarHandler.UpdateIndex;
            _algoService = algoService;
		}

		~CalendarResultsDataItemViewModel()
		{
		}
        #endregion

        #region Public - Garbage Collecting

        /// <summary>
        /// Reloads the record for this cell's own Date, then notifies bindings so views read the
        /// image and identifiers again.
        /// </summary>
        public override void RequiresUpdate(DateTime date)
        {
            DataModel = _calendarHandler.GetDayRecord(Date);
            _imageUpdated = true;
            RaisePropertyChanged<String>(() => ImageUrl);
            RaisePropertyChanged<String>(() => AccessibilityIdentifier);
            RaisePropertyChanged<String>(() => AccessibilityIdentifierWithImageUrl);
        }


        #endregion

        #region private methods

        /// <summary>
        /// Example: a selected past period day with no test result, not today, with no result
        /// description and no cycle setup, gets flow "_period" and an empty period part, giving
        /// "cal_period_selected".
        /// </summary>
        protected override String GetImage()
        {
            string selected = IsSelected ? "_selected" : "";
            // A cell created with a null record fetches it on first use.
            if (DataModel == null)
            {
                DataModel = _calendarHandler.GetDayRecord(Date);
                _imageUpdated = true;
            }

            if (ShouldUpdateImage())
            {
                var bluePlusStick = "cal";
                // The result fragment is "_" plus the description of the latest result, or empty
                // when the description is empty.
                string resultType = DataModel?.LatestTestResult.ToDescription() != "" ? "_" + DataModel?.LatestTestResult.ToDescription() : "";
                var period = "";
                var flow = "";
                // Bleed type in lower case with a leading underscore, or empty for None.
                var type = Flow == SymptomRecordTypesEnum.None ? "" : "_" + Flow.ToString().ToLower();
                var pregnant = "";
                if (Pregnancy == SymptomRecordPregnancyTypesEnum.Positive)
                {
                    pregnant = "_positive";
                }
                else if (Pregnancy == SymptomRecordPregnancyTypesEnum.Negative)
                {
                    pregnant = "_negative";
                }
                var intercourse = Intercourse ? "_intercourse" : "";
                var isToday = IsToday ? "_today" : "";

                // Empty days skip all other fragments; an unselected empty day ignores the today
                // marker.
                if (!IsSelected && IsEmpty)
                {
                    _imageUrlExcludingSelection = "cal_empty";
                }
                else if (IsSelected && IsEmpty)
                {
                    _imageUrlExcludingSelection = bluePlusStick + "_empty" + isToday;
                }
                else
                {
                    // The test-status fragment is chosen only when the record flags the day as a
                    // test day or not; a null flag leaves it empty.
                    if (IsTestDay != null)
                    {
                        if (IsNextTestDay(DataModel?.HasCycleSummary, DataModel?.CycleSummaryFirstTestDate))
                        {
                            // Test due
                            period = "_testdue";
                        }
                        else if (DataModel != null && DataModel.Date.Date.GreaterThan(SystemDate.Today.Date))
                        {
                            // Future days that are not the next test day show no test status.
                            period = "_empty";
                        }
                        else
                        {
                            if (MissedTest)
                            {
                                period = "_missed";
                            }
                            else
                            {
                                period = IsTestDay.Value ? "_test" : "_notest";

                                // Test not created
                                if (DataModel == null || !DataModel.HasCycleSummary)
                                {
                                    if (Flow == SymptomRecordTypesEnum.Spotting ||
                                        Intercourse ||
                                        Pregnancy == SymptomRecordPregnancyTypesEnum.Negative ||
                                        Pregnancy == SymptomRecordPregnancyTypesEnum.Positive)
                                    {
                                        period = "_notest";
                                    }
                                    else
                                    {
                                        period = "_empty";
                                    }
                                }
                            }
                        }
                    }

                    // Period days rework the fragments so the period marker and test result do not
                    // both show.
                    if (IsPeriod)
                    {
                        flow = "_period";

                        // If this is not the first day of the cycle and we have a result
                        if (DataModel != null && DataModel.HasCycleSummary &&
                            DataModel != null && DataModel.IsCurrentCycle &&
                            DataModel != null && !DataModel.CycleSummaryStartDate.IsSameDay(Date) &&
                            TestResult != TestResultEnum.None &&
                            TestResult != TestResultEnum.Error)
                        {
                            flow = "";
                        }

                        // If we have a result and this is the first day of the cycle
                        if (TestResult != TestResultEnum.None &&
                           (DataModel != null && DataModel.HasCycleSummary &&
                            DataModel != null && DataModel.Date.IsSameDay(DataModel.CycleSummaryStartDate)))
                        {
                            period = "";
                            resultType = "";
                        }
                        else if (TestResult == TestResultEnum.None)
                        {
                            period = "";
                        }

                        // IsPeriod already excludes spotting, so this condition holds here and the
                        // bleed type is dropped.
                        if(Flow != SymptomRecordTypesEnum.Spotting)
                        {
                            type = "";
                        }

                        // For sparse data period day, dont overwrite "notest"
                        if (!string.IsNullOrEmpty(flow) && period.Equals("_notest")) { period = ""; }
                    }

                    if (DataModel != null)
                    {
                        // Period-due needs a cycle setup with a real start date and positive
                        // length, and the algorithm service not blocking the day for pregnancy.
                        if (DataModel.HasCycleSetup &&
                            DataModel.CycleSetupStartDate != SystemDate.Default &&
                            DataModel.CycleSetupCycleLength > 0 &&
                            _algoService.TestDayNotBlockedDueToPregnancy(DataModel.DayNo))
                        {
                            // The marked day is start plus cycle length: for start day 0 and
                            // length 28, day 28 when it is today or later, or when today is day 27
                            // and the cell is tomorrow.
                            if ((Date.IsSameDay(DataModel.CycleSetupStartDate.AddDays(DataModel.CycleSetupCycleLength))
                                && (RelativeToToday == RelativeToTodayEnum.Future || RelativeToToday == RelativeToTodayEnum.On)) ||
                                (SystemDate.Today.IsSameDay(DataModel.CycleSetupStartDate.AddDays(DataModel.CycleSetupCycleLength - 1))
                                && RelativeToToday == RelativeToTodayEnum.Tomorrow))
                            {
                                flow = "_perioddue";
                                period = "";
                            }
                        }
                    }

                    // A test result takes priority over the period and test-status fragments.
                    if (!String.IsNullOrEmpty(resultType)) { period = ""; flow = ""; }

                    // Fragment order is fixed: flow, period, result, today, intercourse, bleed
                    // type, pregnancy.
                    _imageUrlExcludingSelection = bluePlusStick + flow + period + resultType + isToday + intercourse + type + pregnant;
                }
            }

            // Records the handler index and clears the reload flag after each build.
            _updateIndex = _calendarHandler.UpdateIndex;
            _imageUpdated = false;

            return _imageUrlExcludingSelection + selected;
        }

        /// <summary>
        /// Returns true, so GetImage recomposes the name on every call.
        /// </summary>
        bool ShouldUpdateImage()
        {
            return true;
        }




        /// <summary>
        /// True only with a cycle summary and a day flagged as a test day: either the cell is
        /// tomorrow or it is a later day equal to the first test date. A non-null summary flag
        /// implies the record exists, as the caller reads it through it.
        /// </summary>
        bool IsNextTestDay(bool? hasCycleSummary, DateTime? firstTestDate)
        {
            if (hasCycleSummary != null && hasCycleSummary.Value)
            {
                if (IsTestDay != null)
                {
                    if (IsTestDay.Value)
                    {
                        if (RelativeToToday == RelativeToTodayEnum.Tomorrow)
                        {
                            return true;
                        }
                        else if (DataModel.Date.Date > SystemDate.Today.Date && firstTestDate != null)
                        {
                            return DataModel.Date.IsSameDay(firstTestDate.Value);
                        }
                    }
                }
            }


            return false;
        }

        protected override String GetAccessibilityIdentifier()
        {
            // The date uses "yyy", which writes four-digit years in full.
            return $"MONTH_CALENDAR_CELL:DATE={Date.ToString("yyy-MM-dd")};IMAGE={GetImage()}";
        }

        protected override String GetAccessibilityIdentifierWithImageUrl()
        {
            return $"MONTH_CALENDAR_CELL:DATE={Date.ToString("yyy-MM-dd")};IMAGE={GetImage()}";
        }

        #endregion

        #region public properties

        public List<KeyValuePair<DateTime, TestResultEnum>> TestResults
        {
            get
            {
                return DataModel?.TestResults;
            }
        }

        public SymptomRecordTypesEnum? Flow
        {
            get
            {
                // Falls back to the enum's default value, so the nullable result is never null.
                return DataModel?.BleedEvent ?? default(SymptomRecordTypesEnum);
            }
        }

        public Boolean Intercourse
        {
            get
            {
                return DataModel?.Intercourse ?? false;
            }
        }

        public SymptomRecordPregnancyTypesEnum Pregnancy
        {
            get
            {
                return DataModel?.PregnantEvent ?? SymptomRecordPregnancyTypesEnum.None;
            }
        }

        /// <summary>
        /// Any bleed other than None or Spotting counts as a period day; no record means false.
        /// </summary>
        public Boolean IsPeriod
        {
            get
            {
                if (DataModel != null)
                {
                    return Flow != SymptomRecordTypesEnum.None &&
                           Flow != SymptomRecordTypesEnum.Spotting;
                }

                return false;
            }
        }

        public Boolean IsSpotting
        {
            get
            {
                if (DataModel != null)
                {
                    return Flow == SymptomRecordTypesEnum.Spotting;
                }
                return false;
            }
        }

        public TestResultEnum TestResult
        {
            get
            {
                return DataModel?.LatestTestResult ?? TestResultEnum.None;
            }
        }



        public bool MissedTest
        {
            get
            {
                return DataModel?.MissedTest ?? false;
            }
        }

        public RelativeToTodayEnum RelativeToToday
        {
            get
            {
                return DataModel?.RelativeToToday ?? RelativeToTodayEnum.None;
            }
        }

        /// <summary>
        /// Checks in order: no record defers to the base; current-cycle days and today are never
        /// previous; days on or after the record's cycle start that lie inside a cycle are
        /// previous; anything else defers to the base.
        /// </summary>
        public override bool IsDateInPreviousCycle()
        {
            if (DataModel == null)
            {
                return base.IsDateInPreviousCycle();
            }

            if (DataModel.IsCurrentCycle)
            {
                return false;
            }

            if (DataModel.Date.RelativeToToday() == RelativeToTodayEnum.On)
            {
                return false;
            }

            if (DataModel.CycleStartDate <= DataModel.Date && !DateIsNotInCycle())
            {
                return true;
            }


            return base.IsDateInPreviousCycle();

        }

        /// <summary>
        /// Only records whose CycleStartDate equals the SystemDate.Default sentinel can be outside
        /// a cycle. Such a day is outside if there is no summary, or if it falls before the summary
        /// start or after start plus predicted length. With start day 0 and length 28, days before
        /// 0 or after 28 are outside.
        /// </summary>
        public override bool DateIsNotInCycle()
        {
            if (DataModel != null && DataModel.CycleStartDate.IsSameDay(SystemDate.Default))
            {
                if (DataModel.HasCycleSummary)
                {
                    if (DataModel.Date.Date < DataModel.CycleSummaryStartDate ||
                        DataModel.Date > DataModel.CycleSummaryStartDate.AddDays(DataModel.CycleSummaryPredictedCycleLength))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Outside a cycle and later than the summary's end date.
        /// </summary>
        public bool DateIsAfterCurrentCycle()
        {
            return DateIsNotInCycle() &&
                   DataModel != null && DataModel.HasCycleSummary &&
                   DataModel.CycleSummaryEndDate < Date;
        }

        /// <summary>
        /// Null when no record is loaded, which makes GetImage skip the test-status fragment.
        /// </summary>
        public Boolean? IsTestDay
        {
            get
            {
                if (DataModel != null)
                {
                    return DataModel.IsTestDay;
                }

                return null;
            }
        }


        #endregion
    }
}
