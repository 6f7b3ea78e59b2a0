/*
 * Horizontal, non-reversed linear layout for a calendar week row that refuses scrolling in both
 * directions, so the row stays fixed.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace DalveVel.Android.Views.Profile
{
    public class CalendarWeekLayoutManager : LinearLayoutManager
    {
        public CalendarWeekLayoutManager(Context context) : base(context, Horizontal, false)
        {
        }
        
        public override bool CanScrollVertically()
        
        {
            return false;
        }
        
        public override bool CanScrollHorizontally()
        {
            return false;
        }
    }
}
