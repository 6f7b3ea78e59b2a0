/*
 * Holds bindable state for one day cell: whether it is a test day, its colour, number, result and
 * error type. A subclass for the cycle wheel adds a cycle-day flag, the segments drawn for the day
 * and the cycle length. Every setter goes through SetProperty, which raises a change notification
 * only when the new value differs from the stored one.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Drawing;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Styling;

namespace DalveVel.Core.ViewModels.Home
{
    public class DayViewModel : MvxViewModel
    {
        private bool _isTestDay;
        private Color _cycleDayColor;
        private int _dayNumber;
        private TestResultEnum _resultEnum;
        private CycleDayErrorTypeEnum _errorType;

        public bool IsTestDay
        {
            get => _isTestDay;
            set => SetProperty(ref _isTestDay, value);
        }

        public Color CycleDayColor
        {
            get => _cycleDayColor;
            set => SetProperty(ref _cycleDayColor, value);
        }

        public int DayNumber
        {
            get => _dayNumber;
            set => SetProperty(ref _dayNumber, value);
        }

        public TestResultEnum ResultEnum
        {
            get => _resultEnum;
            set => SetProperty(ref _resultEnum, value);
        }

        public CycleDayErrorTypeEnum ErrorType
        {
            get => _errorType;
            set => SetProperty(ref _errorType, value);
        }
    }

    /// <summary>
    /// Extends the day state with the extra values the wheel binds per day. A change in the base
    /// properties still notifies, because the subclass reuses them unchanged.
    /// </summary>
    public class CycleWheelDayViewModel : DayViewModel
    {
        private bool _isCycleDay;
        private List<CycleSegmentViewModel> _segments;
        private int _cycleLength;

        public bool IsCycleDay
        {
            get => _isCycleDay;
            set => SetProperty(ref _isCycleDay, value);
        }

        /// <summary>
        /// Segments is a plain List compared by reference, so adding or removing items in place
        /// raises nothing. Assign a new list to notify bindings.
        /// </summary>
        public List<CycleSegmentViewModel> Segments
        {
            get => _segments;
            set => SetProperty(ref _segments, value);
        }

        public int CycleLength
        {
	        get => _cycleLength;
	        set => SetProperty(ref _cycleLength, value);
        }
    }
}
