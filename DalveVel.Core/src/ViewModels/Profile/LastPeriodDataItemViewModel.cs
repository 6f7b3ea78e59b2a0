/*
 * Calendar cell model for picking the last period date. Dates after today cannot be selected. The
 * image and text colour come from the cell's today, selected and empty flags. Both accessibility
 * identifiers combine the date with the chosen image name.
 */
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using System;
using System.Drawing;

namespace DalveVel.Core.ViewModels.Profile
{
    public class LastPeriodDataItemViewModel : BaseCalendarDataItemViewModel<DateTime>
    {
        public LastPeriodDataItemViewModel(DateTime model, DateTime date, ICalendarHandler calendarHandler) : base(model, date, calendarHandler)
        {
        }

        public override bool IsSelectable()
        {
            if (IsAfterToday)
                return false;

            return true;
        }

        /// <summary>
        /// Checks run in order: an empty unselected cell gets no image, today unselected gets the
        /// today marker, and any selected cell gets the period marker.
        /// </summary>
        protected override string GetImage()
        {
            if (!IsSelected && IsEmpty)
                return "";

            if (IsToday && !IsSelected)
                return "cal_today";

            if (IsSelected)
                return "cal_period";

            return "";
        }

        protected override Color GetTextColor()
        {
            // Today uses white text, or dark blue once selected. Future dates are gray and all
            // other dates black.
            if (IsToday)
            {
                if (!IsSelected)
                    return Color.White;

                return Colors.CBDarkBlue;
            }
            else
            if (IsAfterToday)
                return Color.Gray;

            return Color.Black;
        }

        protected override string GetAccessibilityIdentifier()
        {
            // The "yyy" year format prints at least three digits, so four-digit years appear in
            // full.
            return $"MONTH_CALENDAR_CELL:DATE={Date.ToString("yyy-MM-dd")};IMAGE={GetImage()}";
        }

        protected override string GetAccessibilityIdentifierWithImageUrl()
        {
            return $"MONTH_CALENDAR_CELL:DATE={Date.ToString("yyy-MM-dd")};IMAGE={GetImage()}";
        }
    }
}
