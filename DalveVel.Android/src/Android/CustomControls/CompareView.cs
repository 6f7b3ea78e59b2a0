using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Localisation;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Android.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalveVel.Android.CustomControls
{
    /// <summary>
    /// Vertical stack of per-cycle canvas rows, rebuilt each time Cycles is set.
    /// </summary>
    [Register("CompareView")]
    public class CompareView : LinearLayout
    {
        List<CycleViewModel> _cycles;

        readonly List<View> _separators = new List<View>();

        public List<CompareItemCanvasView> CompareItemCanvasViews { get; set; } = new List<CompareItemCanvasView>();

        public CompareView(Context context) : base(context)
        {
        }

        public CompareView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }


        /// <summary>
        /// Removes and disposes the old rows so repeated sets do not stack rows or keep their event
        /// handlers alive.
        /// </summary>
        void RemovePreviousCompareItems()
        {
            foreach (var separator in _separators)
            {
                RemoveView(separator);
                separator.Dispose();
            }

            _separators.Clear();

            if (CompareItemCanvasViews is null)
                return;

            foreach (var compareItem in CompareItemCanvasViews)
            {
                RemoveView(compareItem);
                compareItem.Dispose();
            }

            CompareItemCanvasViews.Clear();
        }

        /// <summary>
        /// A null list keeps the current rows and only clears the stored field.
        /// </summary>
        void SetCycles(List<CycleViewModel> cycles)
        {
            _cycles = cycles;

            if (_cycles is null)
                return;

            Orientation = global::Android.Widget.Orientation.Vertical;

            RemovePreviousCompareItems();

            var cycleCounter = 0;

            foreach (var cycle in _cycles)
            {
                var compareType = cycle.PreviousCycle ? "Previous" : "Current";

                var currentItem = new CompareItemCanvasView(Context, cycle.Segments, compareType, cycleCounter)
                {
                    Tag = $"{compareType}_CompareView_Segment_{cycleCounter}",
                    ContentDescription = $"Index: {cycleCounter} {cycle.AccessibilityIdentifier} ",
                    HeaderText = cycle.HeaderText,
                };

                // Width is the larger of content width and screen width, so short cycles fill the
                // screen and long ones scroll rather than squash.
                var totalCycleWidth = (int)GetCycleWidth(cycle.Segments).DpToPx(Context);
                var cycleHeight = (int)150.DpToPx(Context);
                var screenWidth = GetScreenWidth();
                var finalCycleWidth = screenWidth < totalCycleWidth ? totalCycleWidth : screenWidth;

                //Prevent clipping
                currentItem.SetMinimumWidth(finalCycleWidth);
                currentItem.SetMinimumHeight(cycleHeight);

                AddView(currentItem, finalCycleWidth, cycleHeight);

                // A grey separator is added after every previous cycle row, never after the
                // current one.
                if (compareType == "Previous")
                    AddSeperator();

                CompareItemCanvasViews.Add(currentItem);

                cycleCounter++;
            }

            Invalidate();
        }

        /// <summary>
        /// Returns the width in dp: 10 per segment column plus 4 per segment; e.g. StartSegment 2,
        /// EndSegment 5 gives 10 * 4 + 4 = 44.
        /// </summary>
        public int GetCycleWidth(List<CycleSegmentViewModel> segments)
        {
            var length = 0;
            //Need to cater for segments that start as follows
            //[[segment,1],[segment,1],[segment,1],[segment,1]|[segment,1],[segment,1]]
            //[[segment,2],[segment,2],[segment,2],[segment,2]|[segment,0],[segment,0]]
            //[[segment,0],[segment,0],[segment,0],[segment,0]|[segment,0],[segment,0]]

            //The segments written above do not start from the same point (i.e. first column is not same for all), however
            //by using the 'Cut Off' logic this can never happen. The first two columns for 'period' (flow) is either non-existent (gone before
            //previous cycle) or present. The rest only have 2 columns - period, for flow, and fertility. Therefore by setting the width by segment + 4 for
            //all segments, we count that difference and fix it. We also make segments 10dp wide.

            foreach (var segment in segments)
            {
                length += (10 * (segment.EndSegment + 1 - segment.StartSegment)) + 4;
            }

            return length;
        }

        /// <summary>
        /// Full display width in pixels, not the width of the parent view.
        /// </summary>
        int GetScreenWidth()
        {
            return Resources.DisplayMetrics.WidthPixels;
        }

        void AddSeperator()
        {
            // A separator 2 pixels high that spans the full width.
            var separatorLine = new View(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, 2)
            };

            separatorLine.SetBackgroundColor(Color.Gray);
            AddView(separatorLine);
            _separators.Add(separatorLine);
        }

        public List<CycleViewModel> Cycles
        {
            get => _cycles;
            set => SetCycles(value);
        }
    }
}
