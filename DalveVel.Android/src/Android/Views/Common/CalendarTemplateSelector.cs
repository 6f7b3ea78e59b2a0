/*
 * Picks the row layout for calendar list items from nullable (column, row) tuples. The chosen
 * layout id serves as both the view type and the layout to inflate.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.Controls;
using System;
using System.Collections.Generic;

namespace DalveVel.Android.Views.Common
{
    public class CalendarTemplateSelector : IMvxTemplateSelector
    {
        /// <summary>
        /// Maps the marker item types to layouts; GetItemViewType does not consult this table.
        /// </summary>
        private readonly Dictionary<Type, int> _typeMapping = new Dictionary<Type, int>
        {
            { typeof(MonthHeaderItem), Resource.Layout.item_month_header },
            { typeof(WeekLineItem), Resource.Layout.item_week_calendar }
        };

        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject)
        {
            switch(forItemObject)
            {
                // Cases are tried in order, so a null column always gives an empty cell. For
                // example (null, 2) is empty, (3, 2) is a week line and (3, null) is a month
                // header.
                case ValueTuple<int?, int?>(var colno, var rowno) when colno == null:
                    return Resource.Layout.item_empty_cell;
                case ValueTuple<int?, int?>(var colno, var rowno) when colno != null && rowno != null:
                    return Resource.Layout.item_week_calendar;
                case ValueTuple<int?, int?>(var colno, var rowno) when rowno == null:
                    return Resource.Layout.item_month_header;
                // Anything that is not a matching tuple, including null, falls back to an empty
                // cell.
                default:
                    return Resource.Layout.item_empty_cell;
            }
            
        }

        public int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }
    }
}
