/*
 * Recycler view holder for a calendar month header row. It looks up its monthHeader text view once
 * at construction and exposes it as MonthLabel for binding.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace DalveVel.Android.Views.Common
{
    public class MonthHeaderViewHolder : MvxRecyclerViewHolder
    {
        public TextView MonthLabel { get; set; }

        public MonthHeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            MonthLabel = itemView.FindViewById<TextView>(Resource.Id.monthHeader);
        }
    }
}
