/*
 * Lays out months as a flat list of cells for a seven-column grid, using MvvmCross binding.
 * SetupLayoutData maps each adapter position to a (section, row) pair that marks a spacer, a month
 * header, a blank cell or a day. GetColumnSpan turns those pairs into column spans, and
 * OnBindViewHolder resolves day cells to item view models created on demand and cached per pair.
 * UpdateLayoutData clears both maps and rebuilds them after the view model's data changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Android.Views.Common;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace DalveVel.Android.Views.Profile
{
	public class CalendarRecyclerViewAdapter : MvxRecyclerAdapter
	{
		/// <summary>
		/// Pair meanings: (null, n) is a spacer n columns wide, (i, null) is month i's header,
		/// (null, null) is a blank cell, and (i, d) is grid cell d of month i.
		/// </summary>
		Dictionary<int, (int? SectionIndex, int?)?> layoutData = new Dictionary<int, (int? SectionIndex, int?)?>();
		protected readonly Dictionary<(int? SectionIndex, int?), BaseCalendarDataItemViewModel> CachedViewModels =
			new Dictionary<(int? SectionIndex, int?), BaseCalendarDataItemViewModel>();

		public CalendarRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext)
			: base(bindingContext)
		{
			ViewModel = (bindingContext as IMvxDataConsumer).DataContext as CalendarViewModel;
			SetupLayoutData();
		}

		public void UpdateLayoutData()
		{
			layoutData.Clear();
			// Clearing the cache makes day cells get fresh item view models built from the current
			// data instead of reusing stale ones.
			CachedViewModels.Clear();
			ItemsSource = ItemsSource;//forces redisplay of data
			SetupLayoutData();
		}

		private void SetupLayoutData()
		{
			var monthsCount = ViewModel.NumberOfMonths();
			var rowPosition = 0;
			for (var i = 0; i < monthsCount; i++)
			{
				var offsetCount = ViewModel.GetFirstRowOffset(i);
				// A spacer is added only for a positive offset, so a month starting in the first
				// column puts its header directly in the row.
				if (offsetCount > 0)
				{
					layoutData.Add(rowPosition, (null, offsetCount));
					rowPosition++;
				}
				layoutData.Add(rowPosition, (i, null));
				rowPosition++;

				// Each month fills whole weeks of cells. For example, offset 3 with 5 weeks gives
				// cells 0–34, where cells 0–2 are blank and cell 3 holds the month's first day.
				for (var day = 0; day < ViewModel.NumberOfWeeks(i) * 7; day++)
				{
					// Cells at or past NumberOfDisplayedDays(i, true) are also blank, padding out
					// the final week.
					if (day < offsetCount || day >= ViewModel.NumberOfDisplayedDays(i, true))
					{
						layoutData.Add(rowPosition, (null, null));
						rowPosition++;
					}
					else
					{
						layoutData.Add(rowPosition, (i, day));
						rowPosition++;
					}
				}
			}
		}

		public override object GetItem(int position)
		{
			// Positions outside the map return null; known positions return a boxed nullable pair.
			if (layoutData.ContainsKey(position))
			{
				return layoutData[position];
			}
			return null;
		}

		public object GetDataItemAt((int? SectionIndex, int? RowIndex) indexPath)
		{
			if (CachedViewModels.ContainsKey(indexPath))
			{
				return CachedViewModels[indexPath];
			}

			// On a cache miss, both parts of the pair must be non-null; the view model turns the
			// pair into a date and builds the item from its Data.
			var dateForIndex = ViewModel.GetDateForIndex(indexPath.SectionIndex.Value, indexPath.RowIndex.Value);
			var monthIndex = ViewModel.GetMonthIndexForDate(dateForIndex);
			var offsetRow = ViewModel.GetFirstRowOffset(ViewModel.GetMonthIndexForDate(dateForIndex)) + (dateForIndex.Day - 1);

			var dataWrapperVm = ViewModel.CreateDataItem(ViewModel.Data, dateForIndex);
			CachedViewModels.Add(indexPath, dataWrapperVm);

			return dataWrapperVm;
		}

		public int GetIndexPositionFromDate(DateTime date)
		{
			var position = GetPositionFromDate(date);
			return GetPositionFromIndexPath(position.SectionIndex.Value, position.RowIndex.Value);
		}

		/// <summary>
		/// The row is the grid cell index, matching SetupLayoutData. For example, the 5th of a
		/// month with offset 3 gives row 4 + 3 = 7.
		/// </summary>
		public (int? SectionIndex, int? RowIndex) GetPositionFromDate(DateTime date)
		{
			var monthIndex = ViewModel.GetMonthIndexForDate(date);
			var offsetRow = ViewModel.GetFirstRowOffset(monthIndex);
			var finalRow = date.Day - 1 + offsetRow;
			return (monthIndex, finalRow);
		}


		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// viewType is a layout resource id. Only the month header layout gets a
			// MonthHeaderViewHolder; every other type gets a day cell, and each holder gets its
			// own binding context.
			if (viewType == Resource.Layout.adapter_calendar_monthheader)
			{
				var monthHeaderBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);
				return new MonthHeaderViewHolder(InflateViewForHolder(parent, viewType, monthHeaderBindingContext),
					(IMvxAndroidBindingContext)monthHeaderBindingContext);
			}
			else
			{
				var dayCellBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);
				var ret = new DayCellViewHolder(InflateViewForHolder(parent, viewType, dayCellBindingContext),
					(IMvxAndroidBindingContext)dayCellBindingContext);
				ret.Click = ViewModel.SelectCalendarItemCommand;
				return ret;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var indexPath = GetItem(position);
			if (holder is DayCellViewHolder dayCell)
			{
				// Only (int, int) matches, so blank slots get no DataContext.
				if (indexPath is (int vmIndex, int dataIndex))
				{
					// A matching pair binds its cached or newly created item view model.
					dayCell.DataContext = GetDataItemAt((vmIndex, dataIndex));
				}
				else
				{
					dayCell.DataContext = null;
				}
			}
			else if (holder is MonthHeaderViewHolder monthHeader)
			{
				var indexPath2 = (ValueTuple<int?, int?>)indexPath;
				var dateData = new CalendarLayoutData(ViewModel.GetDateFromMonthIndex(indexPath2.Item1.Value));
				monthHeader.MonthLabel.Text = dateData.MonthName;
				// Binding any header also sets the view model's HeaderLabel to that month's year,
				// so the label follows whichever header was bound most recently.
				ViewModel.HeaderLabel = dateData.FirstOfMonth.Date.ToString(@"yyyy");
			}
		}

		public override int ItemCount
		{
			get
			{
				return layoutData.Count;
			}
		}

		public override int GetItemViewType(int position)
		{
			return base.GetItemViewType(position);
		}


		public CalendarViewModel ViewModel { get; private set; }

		public DateTime FromDate
		{
			get { return ViewModel.FromDate; }
		}

		public void UpdateFromDate(DateTime updatedDate)
		{
			// The date is normalized to the first of its month before it is stored.
			ViewModel.FromDate = updatedDate.FirstOfMonth();
		}

		public int GetColumnSpan(int position)
		{
			if (GetItem(position) is ValueTuple<int?, int?> tuple)
			{
				if (tuple.Item1 == null && tuple.Item2 == null)
				{
					return 1;
				}

				// A spacer (null, n) spans n columns; for example, offset 3 spans 3.
				if (tuple.Item1 == null)
				{
					return tuple.Item2.Value;
				}

				if (tuple.Item2 == null)
				{
					if (GetItem(position - 1) is ValueTuple<int?, int?> tuple2 && tuple2.Item1 == null && tuple2.Item2 != null)
					{
						// A header that follows a spacer fills the rest of that row, so after a
						// 3-wide spacer it spans 7 − 3 = 4 columns. Without a spacer it spans the
						// full 7.
						return 7 - tuple2.Item2.Value;
					}
					else
					{
						return 7;
					}
				}
			}
			return 1;
		}

		public int GetPositionFromIndexPath(int section, int row)
		{
			// This is a linear scan over every entry. If no entry matches, FirstOrDefault's
			// default key makes the result 0.
			return layoutData.FirstOrDefault(i => i.Value.Value.Item2 == row && i.Value.Value.Item1 == section).Key;
		}
	}
}
