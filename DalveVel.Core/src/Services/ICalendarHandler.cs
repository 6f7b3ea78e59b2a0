/*
 * Manages calendar item view models by date. It looks up day records and items for a date, tracks
 * selection and known dates, and refreshes or resets the data.
 */
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Base;
using System;
using System.Collections.Generic;

namespace DalveVel.Core.Services
{
    public interface ICalendarHandler
    {
        void UpdateMultipleAddData(List<DayRecord> dayRecords);
        void SelectCalendarItem(BaseCalendarDataItemViewModel item, bool isSelected);
        DayRecord GetDayRecord(DateTime msgDate);
        int UpdateIndex { get; }
        /// <summary>
        /// There are two lookups by date: one for result items and one for add-data items.
        /// </summary>
        BaseCalendarDataItemViewModel GetCalendarResultDataItem(DateTime date);
        BaseCalendarDataItemViewModel GetAddCalendarResultDataItem(DateTime date);
        List<DateTime> GetKnownDates();
        BaseCalendarDataItemViewModel GetLastPeriodDataItemViewModel(DateTime date);
        void ResetAll();
        void UpdateMultipleDates(List<DateTime> knownDates);
        /// <summary>
        /// Refreshes the add-data items starting from the given date.
        /// </summary>
        void RefreshAddDataFrom(DateTime dataModelDate);
    }
}
