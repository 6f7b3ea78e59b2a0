using System;
using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.Services.Algorithm
{
    /// <summary>
    /// Applies a symptom entered for a day: one symptom record per user and day is inserted or
    /// updated, the day records are recalculated from that day, and the day's new record is
    /// returned. The cycle checks follow the add-data screen's rules.
    /// </summary>
    public class SymptomManager : ISymptomManager
    {
        private readonly IAlgoService _algoService;
        private readonly IAppValues _appValues;

        public SymptomManager(IAlgoService algoService, IAppValues appValues)
        {
            _algoService = algoService;
            _appValues = appValues;
        }

        /// <summary>
        /// Only the first day of the current cycle can delete it: by taking its bleed off again, or
        /// by turning it into spotting.
        /// </summary>
        public bool CycleWouldBeDeleted(int dayNo, SymptomRecordTypesEnum symptomEntered)
        {
            var date = dayNo.ConvertDayNumberToDate();
            var currentCycle = _algoService.CurrentCycleSummary;
            if (currentCycle == null || !currentCycle.StartDate.IsSameDay(date))
                return false;

            var symptomSelected = _algoService.GetDayRecordForDate(date)?.BleedEvent ?? SymptomRecordTypesEnum.None;
            return symptomSelected == symptomEntered || symptomEntered == SymptomRecordTypesEnum.Spotting;
        }

        public bool CycleWouldBeCreated(int dayNo, SymptomRecordTypesEnum symptomEntered)
        {
            return _algoService.IsSeparateCycle(dayNo.ConvertDayNumberToDate(), symptomEntered);
        }

        public DayRecord UpdateBleedEventForDay(int dayNo, SymptomRecordTypesEnum symptomEntered)
        {
            return UpdateDay(dayNo, s => s.SymptomTypeId = (int)symptomEntered,
                () => new SymptomRecord(dayNo, symptomEntered, false, SymptomRecordPregnancyTypesEnum.None, UserId));
        }

        /// <summary>
        /// Intercourse is a toggle: it is taken off a day that has it.
        /// </summary>
        public DayRecord UpdateIntercourseForDay(int dayNo)
        {
            return UpdateDay(dayNo, s => s.Intercourse = !s.Intercourse,
                () => new SymptomRecord(dayNo, SymptomRecordTypesEnum.None, true, SymptomRecordPregnancyTypesEnum.None, UserId));
        }

        public DayRecord UpdatePregnancyEventForDay(int dayNo, SymptomRecordPregnancyTypesEnum pregnant)
        {
            return UpdateDay(dayNo, s => s.Pregnant = (int)pregnant,
                () => new SymptomRecord(dayNo, SymptomRecordTypesEnum.None, false, pregnant, UserId));
        }

        private string UserId => _appValues.CurrentUser?.UserId;

        private DayRecord UpdateDay(int dayNo, Action<SymptomRecord> change, Func<SymptomRecord> create)
        {
            var dataProvider = _algoService.DataProvider;
            var symptomRecord = dataProvider.GetAllSymptomsForUser(UserId).FirstOrDefault(s => s.DayNo == dayNo);
            if (symptomRecord != null)
            {
                change(symptomRecord);
                dataProvider.UpdateSymptomRecord(symptomRecord);
            }
            else
            {
                dataProvider.InsertSymptomRecord(create());
            }

            var date = dayNo.ConvertDayNumberToDate();
            _algoService.UpdateDayRecords(date);
            return _algoService.GetDayRecordForDate(date);
        }
    }
}
