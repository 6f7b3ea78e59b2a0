/*
 * Draws a horizontal cycle-comparison chart: a header, then one rounded bar per
 * CycleSegmentViewModel placed by its day range, with day-number labels under selected bars. Paint
 * drives everything, using HeightForSegment to size each bar, DrawSegment to fill and outline it,
 * and DrawLabelForSegment (which also calls DrawDayDot) for labels. _firstPeakFound is shared
 * state that Paint resets on every pass so that only the first Peak segment gets a label. Setting
 * Segments, CycleLength or HeaderText raises OnRefresh so the host can repaint; Offset and Scale
 * do not.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.Models;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.CustomControls;
using SkiaSharp;
using SkiaSharp.Views.Android;
using Xamarin.Essentials;

namespace DalveVel.Shared.CustomControls
{
    public class SkiaCompareItemView
    {
        /// <summary>
        /// Each bar's left edge is moved right and its width reduced by this amount, leaving a
        /// 4-unit gap between neighbouring bars.
        /// </summary>
        private const double SegmentGap = 4;

        /// <summary>
        /// Horizontal units per cycle day: a segment covering days S..E starts at x = 10*S and is
        /// 10*(E-S+1) wide.
        /// </summary>
        private const double SegmentWidth = 10;

        /// <summary>
        /// HeightForSegment subtracts these bands from the canvas height; together they total 80
        /// units (three paddings of 8, plus 20, 4, 20, 2, 0 and 10).
        /// </summary>
        private const int VerticalPadding = 8;
        private const int HorizontalPadding = 10;
        private const int NameHeight = 20;
        private const int LabelDotHeight = 4;
        private const int LabelHeight = 20;
        private const int DividerHeight = 2;
        private const int TopHeaderHeight = 0;
        private const int BottomHeaderHeight = 10;

        private readonly SKColor _bottomColor = SharedExtensions.ToSKColor(Colors.CBDarkBlue);

        public float Scale { get; set; } = 1;

        /// <summary>
        /// Reset at the start of every Paint and set by the first Peak segment labelled, so later
        /// Peak segments get no label.
        /// </summary>
        private bool _firstPeakFound = false;

        /// <summary>
        /// Returns a bar height as a fraction of the space left after the fixed bands. Empty and
        /// Pregnant days get a fixed 6 units whatever the canvas size.
        /// </summary>
        private double HeightForSegment(SKCanvas canvas, TestResultEnum type, bool period, bool testDay)
        {

            var frame = canvas.LocalClipBounds;

            // Example: a local clip height of 200 leaves 120, so Low is 48, High is 60 and Peak is
            // 72.
            var barHeight = frame.Height - VerticalPadding - NameHeight - VerticalPadding - LabelDotHeight - VerticalPadding - LabelHeight - DividerHeight - TopHeaderHeight - BottomHeaderHeight;

            // This check runs before the type switch, so any period day, including a Peak, is
            // drawn at the Low height. Empty test days get the same height.
            if (period || (testDay && type == TestResultEnum.Empty)) return barHeight * 0.4f;

            switch (type)
            {
                case TestResultEnum.Empty:
                    return 6;
                case TestResultEnum.Low:
                case TestResultEnum.Invalid:
                    return barHeight * 0.4f;
                case TestResultEnum.High:
                    return barHeight * 0.5f;
                case TestResultEnum.Peak:
                    return barHeight * 0.6f;
                case TestResultEnum.Pregnant:
                    return 6;
                default:
                    return barHeight * 0.4f;
            }
        }

        private void DrawHeader(SKCanvas canvas, string headerText)
        {
            var headerPaint = new SKPaint()
            {
                Color = Colors.CBDarkBlue.ToSKColor(),
                TextSize = 17f,
                TextAlign = SKTextAlign.Left
            };

            // The header baseline is fixed at y = 25 and shifted right by Offset.
            canvas.DrawText(headerText, HorizontalPadding + Offset, 25, headerPaint);
        }

        private void DrawLabelForSegment(SKCanvas canvas, SKRect segmentRect, CycleSegmentViewModel segment)
        {
            var labelText = $"{segment.StartSegment}";

            // Future segments use the wheel colour at 0.8 alpha; other segments use dark blue.
            var color = segment.Future ? Colors.CycleWheelColor.ColorWithAlpha(0.8f).ToSKColor() : _bottomColor;

            var dateTextPaint = new SKPaint()
            {
                Color = color,
                TextSize = 17f,
                TextAlign = SKTextAlign.Left
            };

            var labelTextWidth = dateTextPaint.MeasureText(labelText);

            // The label and dot are anchored at the horizontal centre of the bar rectangle.
            var labelTextX = (segmentRect.Location.X + (segmentRect.Width / 2));

            // The label row sits 38 units above the bottom of the canvas: padding 8, label height
            // 20 and bottom band 10.
            var labelTextRect = SKRectUtils.Create(labelTextX, canvas.LocalClipBounds.Height - VerticalPadding - LabelHeight - BottomHeaderHeight, labelTextWidth, LabelHeight);

            // The 4-unit dot sits 8 units above the label. Its left edge, not its centre, is at
            // the bar's centre.
            var dayDotRect = SKRectUtils.Create(labelTextX, labelTextRect.Top - VerticalPadding, LabelDotHeight, LabelDotHeight);

            DrawDayDot(canvas, dayDotRect, segment);

            // The text is shifted left by half its measured width so it is centred on labelTextX,
            // with its baseline at the bottom of the label row.
            canvas.DrawText(labelText, labelTextX - (labelTextWidth / 2), labelTextRect.Top + LabelHeight, dateTextPaint);
        }

        private void DrawSegment(SKCanvas canvas, SKRect rect, CycleSegmentViewModel segment)
        {
            var adjustedRect = SKRectUtils.Create(rect.Location.X + SegmentGap, rect.Location.Y, (float)(rect.Width - SegmentGap), rect.Height);
            // A radius of half the adjusted width gives fully rounded ends. A one-day bar is 6
            // wide with radius 3.
            var radius = (float)((rect.Width - SegmentGap) / 2);

            var result = segment.ColorsForSegment();

            var backgroundPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = result.Background.ToSKColor(),
                StrokeWidth = 1,
                StrokeCap = SKStrokeCap.Round
            };

            canvas.DrawRoundRect(adjustedRect, radius, radius, backgroundPaint);

            var borderPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = result.Border.ToSKColor(),
                StrokeWidth = 1,
                StrokeCap = SKStrokeCap.Round
            };

            // The border is drawn after the fill so the outline stays visible on top of it.
            canvas.DrawRoundRect(adjustedRect, radius, radius, borderPaint);
        }

        private void DrawDayDot(SKCanvas canvas, SKRect rect, CycleSegmentViewModel segment)
        {
            var result = segment.ColorsForSegment();

            var pathColor = result.Border.ToSKColor();
            var fillColor = result.Background.ToSKColor();
         
            var path = new SKPath();
            path.AddOval(rect);

            var borderPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = pathColor,
                StrokeWidth = 1,
            };

            canvas.DrawPath(path, borderPaint);

            var fillPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = fillColor,
                StrokeWidth = 1,
            };

            // The fill is painted after the 1-unit stroke and covers its inner half.
            canvas.DrawPath(path, fillPaint);
        }

        /// <summary>
        /// The canvas is scaled first, so LocalClipBounds in every helper is in unscaled units and
        /// all layout constants scale with it.
        /// </summary>
        public void Paint(SKPaintSurfaceEventArgs e)
        {
            var surface = e.Surface;
            var canvas = surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            canvas.Scale(Scale);

            _firstPeakFound = false;

            // Draw header
            DrawHeader(canvas, HeaderText);

            foreach (var segment in Segments)
            {
                // empty days without a period or test have no previous colour
                var previousColor = (segment.Type == TestResultEnum.Empty && !segment.Period && !segment.TestDay) ? TestResultEnum.Empty : TestResultEnum.Low;

                // height of the previous segment
                var previousHeight = (previousColor == TestResultEnum.Empty) ? 0 : HeightForSegment(canvas, TestResultEnum.Low, false, false);

                if (segment.Type == TestResultEnum.Pregnant)
                {
                    // Pregnant segments also use the zero baseline, like plain empty days.
                    previousHeight = 0;
                }

                // height of current segment
                var currentHeight = HeightForSegment(canvas, segment.Type, segment.Period, segment.TestDay);

                // the width of the current segment
                var width = SegmentWidth * ((segment.EndSegment + 1) - segment.StartSegment);

                // The y value makes bars share a bottom line. A Low bar starts at H/2 - 0.24B with
                // height 0.4B, and a Peak bar starts at H/2 - 0.44B with height 0.6B; both end at
                // H/2 + 0.16B. Plain empty and Pregnant bars end at H/2.
                var rectangle = SKRectUtils.Create((float)(SegmentWidth + (SegmentWidth * (segment.StartSegment - 1))), (canvas.LocalClipBounds.Height / 2) - (previousHeight * 0.6) - (currentHeight - previousHeight), width, currentHeight);

                DrawSegment(canvas, rectangle, segment);

                // fertile day
                if (segment.Type == TestResultEnum.Peak && !_firstPeakFound)
                {
                    DrawLabelForSegment(canvas, rectangle, segment);
                    _firstPeakFound = true;
                }

                // first and last day of the cycle
                if(segment.StartSegment == 1 || segment.EndSegment == CycleLength)
                {
                    DrawLabelForSegment(canvas, rectangle, segment);                    
                }
            }
        }

        /// <summary>
        /// Assigning a new list raises OnRefresh. Changing the list's contents does not.
        /// </summary>
        public List<CycleSegmentViewModel> Segments
        {
            get => _segments;
            set
            {
                _segments = value;
                OnRefresh?.Invoke(this, EventArgs.Empty);
            }
        }
        private List<CycleSegmentViewModel> _segments;

        private int _cycleLength = 28;
        public int CycleLength
        {
            get => _cycleLength;
            set
            {
                _cycleLength = value;
                OnRefresh?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnRefresh;

        /// <summary>
        /// Changing Offset does not raise OnRefresh.
        /// </summary>
        public int Offset { get; set; }

        private void SetHeaderText(string value)
        {
            this._headerText = value;
            OnRefresh?.Invoke(this, EventArgs.Empty);
        }

        public string HeaderText
        {
            get => _headerText;
            set => SetHeaderText(value);
        }
        private string _headerText;
    }

    public static class SKRectUtils
    {
        /// <summary>
        /// Converts x, y, width and height into SKRect's left, top, right and bottom.
        /// </summary>
        public static SKRect Create(int x, int y, int width, int height)
        {
            return new SKRect(x, y, x + width, y + height);
        }

        public static SKRect Create(double x, double y, double width, double height)
        {
            // The sums are done in double before the cast to float.
            return new SKRect((float)x, (float)y, (float)(x + width), (float)(y + height));
        }
    }
}
