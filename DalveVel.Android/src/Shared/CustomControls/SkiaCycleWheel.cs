/*
 * Draws a ring-shaped cycle chart. A faint full ring for the whole cycle comes first, then arcs
 * for each CycleSegmentViewModel, then a small round marker at CurrentDay. Angles come from
 * dividing 360 minus Gap degrees evenly over CycleLength days, starting Gap/2 clockwise from the
 * top, so the free gap sits centred at twelve o'clock. Paint scales the canvas, insets the ring
 * rectangle by Offset, draws segments in ascending ZOrder so higher ones are on top, and finally
 * calls DrawDot. The marker colour is kept in _currentDayColor across paints.
 */
using System;
using DalveVel.Core.Models;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Home;
using SkiaSharp;
using SkiaSharp.Views.Android;
using Xamarin.Essentials;
using DalveVel.Shared.CustomControls;
using static Android.App.Assist.AssistStructure;
using System.Collections.Generic;
using System.Linq;

namespace DalveVel.Shared.CustomControls
{
    public class SkiaCycleWheelArgs : SKPaintSurfaceEventArgs
    {
        /// <summary>
        /// Paint-surface arguments that also carry Gap, Radius and Offset values.
        /// </summary>
        public SkiaCycleWheelArgs(SKSurface surface, SKImageInfo info) : base(surface, info)
        {
        }

        public int Gap { get; set; }
        public double Radius { get; set; }
        public double Offset { get; set; }
    }

    public class SkiaCycleWheel
    {
        public double Gap { get; set; }

        public double Radius { get; set; }

        public double Offset { get; set; }

        private void Draw(SKCanvas canvas, SKRect rect, int startSeg, int endSeg, SKColor color, bool shadow)
        {
            // Example: CycleLength 28 and Gap 20 give 340/28, about 12.14 degrees per day.
            double segmentAngle = (360 - Gap) / (double)CycleLength;

            double startAngle = (segmentAngle * (startSeg - 1));
            // This is the sweep, not the end angle: it covers days startSeg through endSeg
            // inclusive. Days 1 to 5 sweep about 60.7 degrees from -80.
            double endAngle = (segmentAngle * (endSeg - (startSeg - 1)));

            // Skia measures 0 degrees at three o'clock, so -90 is the top. Adding Gap/2 leaves
            // half the gap on each side of the top.
            double startDelta = (-90) + (Gap / 2);

            var path = new SKPath();
            path.AddArc(rect, (float)(startAngle + startDelta), (float)(endAngle));

            System.Console.WriteLine(String.Format("Skia Cycle Wheel =  start seg {0} start angle {1}", startSeg, (float)(startAngle + startDelta)));
            System.Console.WriteLine(String.Format("Skia Cycle Wheel =  end seg {0} end angle {1}", endSeg, (float)(endAngle - (Gap))));

            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = color,
                StrokeCap = SKStrokeCap.Round,
                StrokeWidth = (float)LineWidth
            };

            canvas.DrawPath(path, paint);
        }

        private void DrawDot(SKCanvas canvas, SKRect rect)
        {
            if (CurrentDay != -1)
            {
                double segmentAngle = (360 - (double)Gap) / (double)CycleLength;

                // There is no -1 here, so the marker sits at the end of day CurrentDay, on the
                // boundary with the next day.
                double startAngle = (segmentAngle * (double)CurrentDay);
                double startDelta = (-90) + (Gap / 2);

                var path = new SKPath();
                // A 0.1-degree arc with a 15-wide round cap renders as a dot.
                path.AddArc(rect, (float)(startAngle + startDelta), 0.1f);


                // With no segments on day 0 the marker is hidden. Otherwise it takes the last
                // segment's colour. If there is no segment, the colour from the previous paint is
                // kept.
                if (this.CycleSegments.Count == 0  && CurrentDay == 0)
                {
                    this._currentDayColor = SKColors.Transparent;
                }
                else
                {
                    var currentSegment = this.CycleSegments?.LastOrDefault();
                    if (currentSegment != null)
                    {
                        this._currentDayColor = currentSegment.DayColor.ToSKColor();
                    }
                }

                var paint = new SKPaint
                {
                    IsAntialias = true,
                    Style = SKPaintStyle.Stroke,
                    Color = _currentDayColor,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeWidth = 15f
                };

                canvas.DrawPath(path, paint);
            }
        }

        private SKColor _currentDayColor = SKColors.Transparent;
        
        private void Draw(SKCanvas canvas, SKRect rect, double startAngle, double endAngle, SKColor color, bool shadow)
        {
            var path = new SKPath();
            path.AddArc(rect, (float)startAngle, (float)endAngle);

            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = color,
                StrokeCap = SKStrokeCap.Round,
                StrokeWidth = (float)LineWidth
            };

            canvas.DrawPath(path, paint);
        }

        public void Paint(SKPaintSurfaceEventArgs e)
        {
            var surface = e.Surface;
            var canvas = surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            
            // Nothing is drawn until CycleSegments is assigned, but the canvas is still cleared.
            if (this.CycleSegments != null)
            {
                canvas.Scale(Scale);
                var rect = canvas.LocalClipBounds;
                // Left and Top are set directly to Offset, while Right and Bottom are pulled in
                // from the clip edges, giving an equal inset on all sides.
                rect.Left = (float)Offset;
                rect.Top = (float)Offset;
                rect.Right = rect.Right - (float)Offset;
                rect.Bottom = rect.Bottom - (float)Offset;
                Draw(canvas, rect, 1, CycleLength, CycleWheelColor, false);

                float areaHeight = canvas.LocalClipBounds.Height / 2;
                float areaWidth = canvas.LocalClipBounds.Width / 2;
                 float offset = areaHeight - areaWidth;
                
                foreach(var segment in CycleSegments.OrderBy(s => s.ZOrder))
                {
                    Draw(canvas, rect, segment.StartSegment, segment.EndSegment, segment.DayColor.ToSKColor(), false);
                }

                double chartMargin = Offset / 4;
                offset = (float)(offset + (Offset / 4));
                // The marker follows a larger oval than the ring, inset Offset/4 horizontally and
                // moved down by half of (height - width). Example: 300 x 300 with Offset 40 puts
                // the ring rectangle at 40..260 and the marker oval at 10..290.
                var dotRect = new SKRect((float)chartMargin , offset, (float)(canvas.LocalClipBounds.Width - Offset / 2 + chartMargin), (float)(canvas.LocalClipBounds.Height - Offset / 2 + offset));

                DrawDot(canvas, dotRect);
            }

        }

        public event EventHandler OnRefresh;

        private int _cycleLength;

        public int CycleLength
        {
            get { return _cycleLength;  }
            set
            {
                _cycleLength = value;
                // Only CycleLength raises OnRefresh. CurrentDay, CycleSegments and the style
                // properties do not.
                if (OnRefresh != null)
                    OnRefresh.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentDay { get; set; }

        public float Scale { get; set; } = 1;

        public SKColor CycleWheelColor { get; set; } = Colors.CBBrightBlue.ToSKColor().WithAlpha(51);

        public float LineWidth { get; set; } = 25;

        public List<CycleSegmentViewModel> CycleSegments { get; set; }        
    }


    public static class SharedExtensions
    {
        /// <summary>
        /// Copies the red, green, blue and alpha channels into an SKColor.
        /// </summary>
        public static SKColor ToSKColor(this System.Drawing.Color color)
        {
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }
}
