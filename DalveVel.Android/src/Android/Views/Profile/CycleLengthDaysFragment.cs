/*
 * Fragment for entering cycle length in days that guesses the soft keyboard's state from layout
 * changes of the Days box. The first focus change after resume sets a flag and detaches itself.
 * From then on each layout change of Days flips SoftKeyboardOpen. Each flip to closed runs
 * DaysCheckCommand. For example, focus, then a layout change as the keyboard opens (open), then
 * another as it closes (closed), triggers the check once.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using Android.Views;
using Android.OS;
using Android.Runtime;
using DalveVel.Core.Mvvm;

namespace DalveVel.Android.Views.Profile
{
    [ViewBinder(typeof(CycleLengthViewBinder), false)]
    [Register("CycleLengthDaysFragment")]
    public class CycleLengthDaysFragment : BaseCycleFragment<BaseCycleLengthViewModel>, ICycleLengthDaysView
    {
        bool _dayBoxClicked = false;
        bool _softKeyboardOpen = false;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Days comes from the activity's view tree, so it must already be there when this
            // runs.
            Days.LayoutChange += DaysLayoutChange;
            Days.FocusChange += DaysOnFocus;
            
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnResume()
        {
            // Re-arms the focus detection on each resume, so the toggling starts again only after
            // the box regains focus.
            _dayBoxClicked = false;
            Days.FocusChange += DaysOnFocus;
            base.OnResume();
        }

        bool SoftKeyboardOpen
        {
            get { return _softKeyboardOpen; }
            set { SetSoftKeyboard(value); }
        }
        void SetSoftKeyboard(bool value)
        {
            _softKeyboardOpen = value;
            if (!value)
            {
                // Skipped without error when the command is null.
                ViewModel.DaysCheckCommand?.Execute();
            }

        }
        private void DaysOnFocus(object sender, System.EventArgs e)
        {
            _dayBoxClicked = true;
            Days.FocusChange -= DaysOnFocus;
        }

        private void DaysLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            if (_dayBoxClicked)
            {
                // Assumes every layout change after focus is a keyboard show or hide. Any other
                // resize shifts the toggle out of step.
                SoftKeyboardOpen = !SoftKeyboardOpen;
            }
        }

        public EditText Days => Activity.FindViewById<EditText>(Resource.Id.Days);

        public TextView UnusualLength => Activity.FindViewById<TextView>(Resource.Id.UnusualLength);

        public string Title { get; set; }

        public object BinderInstance { get; set; }

        protected override int LayoutResource => Resource.Layout.fragment_cycle_length_days;

        
    }
}
