using Android.Content;
using Android.Graphics;
using System;

namespace DalveVel.Android.Helpers
{
    public class AndroidConverters
    {
        public static double DpToPx(int dp, Context context)
        {
            var scaleF = context.Resources.DisplayMetrics.Density;

            return Math.Round((float)(dp * scaleF));
        }
    }
}
