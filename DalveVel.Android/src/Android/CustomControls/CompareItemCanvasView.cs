/*
 * A SkiaSharp canvas view that hands all drawing to a SkiaCompareItemView. Paint-surface events
 * are forwarded to that object's Paint method, and its OnRefresh event calls back into Invalidate
 * to request a redraw. The constructor gives it the segments, a cycle length equal to the segment
 * count and the display density. The Offset and HeaderText setters forward their values to it, and
 * Dispose removes both event links.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Android.Helpers;
using DalveVel.Shared.CustomControls;
using SkiaSharp.Views.Android;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;

namespace DalveVel.Android.CustomControls
{
    [Register("CompareItemCanvasView")]
    public class CompareItemCanvasView : SKCanvasView
    {
        List<CycleSegmentViewModel> _segments;
        SkiaCompareItemView _compareItemView;

        public View SeparatorLine;

        void OnPainting(object sender, SKPaintSurfaceEventArgs e) => _compareItemView.Paint(e);

        void Refresh(object sender, System.EventArgs e) => Invalidate();

        /// <summary>
        /// The cycle length is the number of segments, set both on the drawing object and on this
        /// view.
        /// </summary>
        public CompareItemCanvasView(Context context, List<CycleSegmentViewModel> segments, string compareType, int cycleCounter) : base(context)
        {
            _segments = segments;

            _compareItemView = new SkiaCompareItemView();
            PaintSurface += OnPainting;
            _compareItemView.OnRefresh += Refresh;
            _compareItemView.Segments = segments;
            _compareItemView.CycleLength = segments.Count;
            // Display density converts dp to pixels, e.g. 2.0 means one dp is two pixels.
            _compareItemView.Scale = Resources.DisplayMetrics.Density;

            CycleLength = segments.Count;
        }

        /// <summary>
        /// This constructor does not create _compareItemView or hook up any events.
        /// </summary>
        public CompareItemCanvasView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Removing both handlers stops the drawing object from calling Invalidate on this view
        /// once it has been disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                PaintSurface -= OnPainting;
                _compareItemView.OnRefresh -= Refresh;
                _compareItemView = null;
            }

            base.Dispose(disposing);
        }

        int _drawWidth;

        void SetCycleLength(int value)
        {
            _cycleLength = value;

            // For example, 28 segments give 28 * 17 + 40 = 516.
            _drawWidth = _cycleLength * 17 + 40; 

            Invalidate();
        }

        int _cycleLength;

        public int CycleLength
        {
            get => _cycleLength;
            set => SetCycleLength(value);
        }

        int _offset;

        void SetOffset(int value)
        {
            _compareItemView.Offset = value;
        }

        public int Offset
        {
            get => _offset;
            set => SetOffset(value);
        }

        string _headerText;

        /// <summary>
        /// Keeps a local copy for the getter and passes the text on for drawing.
        /// </summary>
        void SetHeaderText(string value)
        {
            _headerText = value;

            _compareItemView.HeaderText = value;
        }

        public string HeaderText
        {
            get => _headerText;
            set => SetHeaderText(value);
        }
    }
}
