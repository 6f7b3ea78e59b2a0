/*
 * Feeds a one-week row of day cells to a RecyclerView for the calendar page. When the adapter is
 * constructed, it maps positions to dates from the first to the last day of the week containing
 * the view model's FromDate. Each position gets one day-cell view model, created on first bind
 * through the calendar view model and then cached. Every cell is a square one seventh of the
 * screen width, and its click runs the calendar's select command.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using AndroidX.RecyclerView.Widget;
using Xamarin.Essentials;
using DalveVel.Android.Views.Common;
using DalveVel.Core.Messages;
using DalveVel.Core.Helpers;

namespace DalveVel.Android.Views.Home
{
    public class WeekCalendarRecyclerViewAdapter : MvxRecyclerAdapter
    {
        private CalendarViewModel ViewModel { get; }
        /// <summary>
        /// Position-to-date map filled once in the constructor; its size is the item count.
        /// </summary>
        Dictionary<int, DateTime> layoutData = new Dictionary<int, DateTime>();

        public WeekCalendarRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
            // The binding context's data context must be a CalendarViewModel, since
            // SetupLayoutData reads FromDate from it straight away.
            ViewModel = bindingContext.DataContext as CalendarViewModel;
            SetupLayoutData();
        }

        private void SetupLayoutData()
        {
            var firstDate = ViewModel.FromDate.FirstOfWeek();
            var lastDate = firstDate.LastOfWeek();
            // The +1 counts both end days; if LastOfWeek returns the date six days after
            // FirstOfWeek, the span is 7 and positions 0 to 6 are filled.
            var daySpan = (lastDate - firstDate).TotalDays + 1;

            for (var i = 0; i < daySpan; i++)
            {
                layoutData.Add(i, firstDate.AddDays(i));
            }
        }

        /// <summary>
        /// A position keeps the first view model created for it for the adapter's lifetime, because
        /// nothing in the adapter removes entries.
        /// </summary>
        private readonly Dictionary<int, BaseCalendarDataItemViewModel> _cachedViewModels =
            new Dictionary<int, BaseCalendarDataItemViewModel>();

        public override object GetItem(int position)
        {
            if (layoutData.ContainsKey(position))
            {
                return layoutData[position];
            }
            return null;
        }

        public BaseCalendarDataItemViewModel GetDataItemAt(int position)
        {
            if (_cachedViewModels.ContainsKey(position))
            {
                return _cachedViewModels[position];
            }

            // The date for a cell comes from the view model's GetDateForIndex rather than from
            // layoutData.
            var date = ViewModel.GetDateForIndex(1, position);
            var vm = ViewModel.CreateDataItem(ViewModel.Data, date);

            _cachedViewModels.Add(position, vm);

            return vm;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.WeekCellView, parent, false);
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var vh = new DayCellViewHolder(itemView, bindingContext);
            vh.Click = ViewModel.SelectCalendarItemCommand;

            var displaymetrics = new DisplayMetrics();
            parent.Display.GetMetrics(displaymetrics);
            var width = displaymetrics.WidthPixels;
            // Example: a 1080-pixel-wide display gives 1080 / 7 = 154.29, rounded to 154, so each
            // cell is 154 by 154 pixels.
            itemView.LayoutParameters = new AndroidX.RecyclerView.Widget.RecyclerView.LayoutParams((int)Math.Round(width / 7d), (int)Math.Round(width / 7d));
            return vh;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var weekcell = holder as DayCellViewHolder;
            if (weekcell != null)
            {
                weekcell.DataContext = GetDataItemAt(position);
            }
        }

        public override int ItemCount => layoutData.Count;

        public override int GetItemViewType(int position)
        {
            // The selector is created lazily on first use, so a selector assigned earlier through
            // the property is kept.
            if (ItemTemplateSelector == null)
            {
                ItemTemplateSelector = new WeekCalendarTemplateSelector();
            }
            return ItemTemplateSelector.GetItemViewType(position);
        }

        IMvxTemplateSelector _itemTemplateSelector;
        public override IMvxTemplateSelector ItemTemplateSelector
        {
            get
            {
                return _itemTemplateSelector;
            }
            set
            {
                _itemTemplateSelector = value;
            }
        }

        public int GetColumnSpan(int position)
        {
            // Every day cell spans exactly one column.
            return 1;
        }

        public int GetPositionFromIndexPath(int section, int row)
        {
            return 1;
        }
    }
}
