/*
 * Defines a GridLayoutManager subclass whose layout pass simply defers to the base class. Its
 * constructors mirror the base ones, and none of them adds any behaviour.
 */
using System;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace DalveVel.Android.Views.Profile
{
	public class CalendarGridLayoutManager : GridLayoutManager
	{
		public CalendarGridLayoutManager(Context context, int spanCount)
			: base(context, spanCount)
		{
		}

		public CalendarGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		public CalendarGridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout)
			: base(context, spanCount, orientation, reverseLayout)
		{
		}

		/// <summary>
		/// This is the handle constructor that the Android runtime binding uses to wrap an existing
		/// Java instance.
		/// </summary>
		protected CalendarGridLayoutManager(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
		{
			base.OnLayoutChildren(recycler, state);
		}
	}
}
