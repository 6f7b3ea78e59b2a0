/*
 * Template selector that gives every item the week-calendar row layout, using that layout id as
 * both the view type and the layout to inflate.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.Controls;

namespace DalveVel.Android.Views.Common
{
    public class WeekCalendarTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }
        public int GetItemViewType(object forItemObject)
        {
           return Resource.Layout.item_week_calendar;
        }

        public int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }
    }
}
