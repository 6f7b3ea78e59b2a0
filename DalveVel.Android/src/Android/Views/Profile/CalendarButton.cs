/*
 * Custom view that draws a day number in the middle of a square cell one seventh of the screen
 * width wide. A dayNumber of -1 means no number. OnDraw stores the canvas so setText can draw on
 * it later. OnMeasure ignores the parent's specs. The identifier is only stored and handed back,
 * and plays no part in drawing.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace DalveVel.Android.Views.Profile
{
    public class CalendarButton : View
    {
        private static string TAG = "CalendarButton";

        private Context context;
        private int dayNumber;
        private int viewSize;
        private float textSize;
        private Paint textPaint = new Paint();
        private Canvas canvas;
        private string identifier;
        private Rect textBounds = new Rect();

        public CalendarButton(Context context) : base(context)
        {
            this.context = context;
            initialiseView();
        }

        private void initialiseView()
        {
            var metrics = context.Resources.DisplayMetrics;
            // Integer division, e.g. a 1080 px wide screen gives 154 px (1080/7 = 154.28), so the
            // cell centre used for text is 77.
            viewSize = metrics.WidthPixels / 7;
            // Paint.TextSize is in pixels, so this size does not scale with screen density.
            textSize = 16f;
            textPaint.Color = context.Resources.GetColor(2131034160);
            textPaint.TextAlign = Paint.Align.Center;
            textPaint.TextSize = textSize;
            dayNumber = -1;
        }

        protected override void OnDraw(Canvas canvas)
        {
            onDraw(canvas);
        }

        protected void onDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            this.canvas = canvas;
            if (dayNumber != -1)
            {
                // Drawn here directly: setText invalidates, which would start another draw.
                drawTextCentred(canvas, textPaint, dayNumber.ToString(), viewSize / 2, viewSize / 2);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            onMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected void onMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Forces a viewSize square whatever the parent allows.
            SetMeasuredDimension(viewSize, viewSize);
        }

        public void setDayNumber(int dayNumber)
        {
            // This does not invalidate, so the new number appears only on the next draw pass.
            this.dayNumber = dayNumber;
        }

        public void setText(string text)
        {
            // Draws at the cell centre and uses the canvas stored by an earlier draw pass, so it
            // draws only once one has happened.
            if (canvas != null)
            {
                drawTextCentred(canvas, textPaint, text, viewSize / 2, viewSize / 2);
            }
            Invalidate();
        }

        public void drawTextCentred(Canvas canvas, Paint paint, string text, float cx, float cy)
        {
            paint.GetTextBounds(text, 0, text.Length, textBounds);
            // Text bounds are measured from the baseline, so their top is negative. For a glyph
            // from -12 to 0, ExactCenterY is -6 and the baseline lands at cy + 6, which centres it
            // vertically. TextAlign.Center handles horizontal centring.
            canvas.DrawText(text, cx, cy - textBounds.ExactCenterY(), paint);
        }

        public void setText(int text)
        {
            setText(text.ToString());
        }

        public void setTextColor(int color)
        {
            // The int is read as a packed ARGB value, so the alpha byte must be set or the text is
            // transparent.
            textPaint.Color = new Color(color);
            Invalidate();
        }

        public void setImageIdentifier(string identifier)
        {
            this.identifier = identifier;
        }

        public string getIdentifier()
        {
            return identifier;
        }
    }
}
