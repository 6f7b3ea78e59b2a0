/*
 * Fragment for the empty cycle length state, showing fragment_cycle_empty. Title and
 * BinderInstance are nullable and start as null until something assigns them.
 */
using Android.OS;
using Android.Runtime;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using Android.Views;
using DalveVel.Core.Mvvm;

namespace DalveVel.Android.Views.Profile
{
    [Register("CycleLengthEmptyFragment")]
    [ViewBinder(typeof(CycleLengthEmptyViewBinder), true)]
    public class CycleLengthEmptyFragment : BaseCycleFragment<BaseCycleLengthViewModel>, ICycleLengthEmptyView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public string? Title { get; set; }
        public object? BinderInstance { get; set; }
        protected override int LayoutResource => Resource.Layout.fragment_cycle_empty;
    }
}
