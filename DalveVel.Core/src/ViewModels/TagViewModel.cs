/*
 * Holds the bindable state of a list of tags, with its items in an observable collection plus
 * header colour, flags and texts, all changed through SetProperty so bindings are notified when a
 * value changes.
 */
using DalveVel.Core.Styling;
using DalveVel.Core.Localisation;
using System.Drawing;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels
{
    public class TagViewModel : MvxViewModel
    {
        MvxObservableCollection<TagItemViewModel> _tags;
        bool _shouldShowCycleDay;
        bool _shouldShow2ndDayPeak;
        string _cycleDayNo;
        string _testResult;
        /// <summary>
        /// The header starts in the no-test bar colour until it is set.
        /// </summary>
        Color _tagHeaderColor = Colors.BarColourNoTest;
        bool _shouldShowTestResult;

        public TagViewModel()
        {
            // Created empty so Tags is not null right after construction.
            _tags = new MvxObservableCollection<TagItemViewModel>();         
        }

        public Color TagHeaderColor {
			get { return _tagHeaderColor; }
			set { SetProperty(ref _tagHeaderColor, value); }
		}

		public MvxObservableCollection<TagItemViewModel> Tags
		{
			get { return _tags; }
			// Replacing the collection notifies bindings of the new instance, while adding or
			// removing items raises the collection's own change events instead.
			set { SetProperty(ref _tags, value); }
		}

		public bool ShouldShowCycleDay
		{
			get { return _shouldShowCycleDay; }
			set { SetProperty(ref _shouldShowCycleDay, value); }
		}

		public bool ShouldShow2ndDayPeak
		{
			get { return _shouldShow2ndDayPeak; }
			set { SetProperty(ref _shouldShow2ndDayPeak, value); }
		}

		public string CycleDayNo
		{
			get { return _cycleDayNo; }
			set { SetProperty(ref _cycleDayNo, value); }
		}

		public string TestResult
		{
			get { return _testResult; }
			set { SetProperty(ref _testResult, value); }
		}

		public bool ShouldShowTestResult
		{
			get { return _shouldShowTestResult; }
			set { SetProperty(ref _shouldShowTestResult, value); }
		}

		public string SecondDayPeakCaption
		{
			// Read-only and taken from the localised text on each read, with no change
			// notification.
			get { return CoreText.CT_Calendar_2ndDayPeakFertility; }
		}
	}
}
