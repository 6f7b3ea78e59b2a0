/*
 * Fragment for the don't-know cycle length choice, showing fragment_cycle_dont_know with a label
 * and wait and default buttons. The views are searched in the whole host activity through
 * Activity. They are null if the id is absent, and reading them before the fragment is attached
 * throws.
 */
using Android.OS;
using Android.Runtime;
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using Android.Views;
using DalveVel.Core.Mvvm;

namespace DalveVel.Android.Views.Profile
{
    [Register("CycleLengthDontKnowFragment")]
    [ViewBinder(typeof(CycleLengthDontKnowViewBinder), true)]
    public class CycleLengthDontKnowFragment : BaseCycleFragment<BaseCycleLengthViewModel>, ICycleLengthDontKnowView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
     
        protected override int LayoutResource => Resource.Layout.fragment_cycle_dont_know;
        
        public TextView DontKnowLabel => Activity.FindViewById<TextView>(Resource.Id.DontKnowText);
        public Button WaitButton => Activity.FindViewById<Button>(Resource.Id.WaitButton);
        public Button DefaultButton => Activity.FindViewById<Button>(Resource.Id.DefaultButton);
        public string Title { get; set; }
        public object BinderInstance { get; set; }
    }
}
