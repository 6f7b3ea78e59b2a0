using System;
using System.Collections.Generic;
using System.Linq;
using DalveVel.Core.Messages;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Services
{
    /// <summary>
    /// Hands out the calendar cells and keeps them in step with the day records. The results and
    /// add-data cells are kept per date, so a later update reaches the cell a view already shows;
    /// last-period cells are plain date pickers and are made anew. Selecting a cell is published as
    /// a SelectedCalendarDateMessage, which the calendar screens listen to.
    /// </summary>
    public class CalendarHandler : ICalendarHandler
    {
        private readonly IAlgoService _algoService;
        private readonly IMvxMessenger _messenger;
        private readonly object _lock = new object();
        private readonly Dictionary<DateTime, BaseCalendarDataItemViewModel> _resultItems = new Dictionary<DateTime, BaseCalendarDataItemViewModel>();
        private readonly Dictionary<DateTime, CalendarResultsDataItemViewModel> _addDataItems = new Dictionary<DateTime, CalendarResultsDataItemViewModel>();

        public CalendarHandler(IAlgoService algoService, IMvxMessenger messenger)
        {
            _algoService = algoService;
            _messenger = messenger;
        }

        public int UpdateIndex { get; private set; }

        public DayRecord GetDayRecord(DateTime msgDate) => _algoService.GetDayRecordForDate(msgDate);

        public void SelectCalendarItem(BaseCalendarDataItemViewModel item, bool isSelected)
        {
            _messenger.Publish(new SelectedCalendarDateMessage(item) { IsSelected = isSelected });
        }

        public BaseCalendarDataItemViewModel GetCalendarResultDataItem(DateTime date)
        {
            lock (_lock)
            {
                if (!_resultItems.TryGetValue(date.Date, out var item))
                {
                    item = new CalendarResultsDataItemViewModel(GetDayRecord(date), date.Date, this, _algoService);
                    _resultItems.Add(date.Date, item);
                }
                return item;
            }
        }

        public BaseCalendarDataItemViewModel GetAddCalendarResultDataItem(DateTime date)
        {
            lock (_lock)
            {
                if (!_addDataItems.TryGetValue(date.Date, out var item))
                {
                    item = new AddDataCalendarResultsDataItemViewModel(GetDayRecord(date), date.Date, this, _algoService);
                    _addDataItems.Add(date.Date, item);
                }
                return item;
            }
        }

        public BaseCalendarDataItemViewModel GetLastPeriodDataItemViewModel(DateTime date)
        {
            return new LastPeriodDataItemViewModel(date.Date, date.Date, this);
        }

        public List<DateTime> GetKnownDates()
        {
            lock (_lock)
                return _resultItems.Keys.ToList();
        }

        /// <summary>
        /// Each results cell of the given dates reloads its day record.
        /// </summary>
        public void UpdateMultipleDates(List<DateTime> knownDates)
        {
            List<BaseCalendarDataItemViewModel> items;
            lock (_lock)
            {
                UpdateIndex++;
                items = knownDates.Where(d => _resultItems.ContainsKey(d.Date)).Select(d => _resultItems[d.Date]).ToList();
            }
            foreach (var item in items)
                item.RequiresUpdate(item.Date);
        }

        /// <summary>
        /// The add-data cells of these records show them as given, e.g. the predicted days that
        /// follow an edit.
        /// </summary>
        public void UpdateMultipleAddData(List<DayRecord> dayRecords)
        {
            var updated = new List<CalendarResultsDataItemViewModel>();
            lock (_lock)
            {
                UpdateIndex++;
                foreach (var dayRecord in dayRecords)
                {
                    if (_addDataItems.TryGetValue(dayRecord.Date.Date, out var item))
                    {
                        item.DataModel = dayRecord;
                        updated.Add(item);
                    }
                }
            }
            foreach (var item in updated)
                item.RaiseAllPropertiesChanged();
        }

        public void RefreshAddDataFrom(DateTime dataModelDate)
        {
            List<CalendarResultsDataItemViewModel> items;
            lock (_lock)
            {
                UpdateIndex++;
                items = _addDataItems.Where(pair => pair.Key >= dataModelDate.Date).Select(pair => pair.Value).ToList();
            }
            foreach (var item in items)
                item.RequiresUpdate(item.Date);
        }

        public void ResetAll()
        {
            lock (_lock)
            {
                UpdateIndex++;
                _resultItems.Clear();
                _addDataItems.Clear();
            }
        }
    }
}
