/*
 * A calendar adapter whose holder type follows the view type, which is a layout resource id. The
 * month header layout gets a MonthHeaderViewHolder, and every other type gets a day cell wired to
 * the view model's selection command.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Android.Views.Common;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace DalveVel.Android.Views.Profile
{
    public class LastPeriodRecyclerViewAdaptor : CalendarRecyclerViewAdapter
    {
        public LastPeriodRecyclerViewAdaptor(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == Resource.Layout.monthheader)
            {
                // Each holder gets its own binding context, built from the parent's context and
                // this adapter's layout inflater holder.
                var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                return new MonthHeaderViewHolder(InflateViewForHolder(parent, viewType, context), context);

            }

            else
            {
                var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

                return new DayCellViewHolder(InflateViewForHolder(parent, viewType, context), context)
                {
                    Click = ViewModel.SelectCalendarItemCommand
                };
            }
        }
    }
}
