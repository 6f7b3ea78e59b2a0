/*
 * Calendar result item for the add-data screen with no behaviour of its own: the constructor
 * passes every argument to the base class, and GetImage returns the base image unchanged.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.ViewModels.Home
{
    public class AddDataCalendarResultsDataItemViewModel : CalendarResultsDataItemViewModel
    {
        public AddDataCalendarResultsDataItemViewModel(DayRecord model, DateTime date, ICalendarHandler calendarHandler, IAlgoService algoService) : base(model, date, calendarHandler, algoService)
        {
        }

        protected override string GetImage()
        {
            return base.GetImage();
        }
    }
}
