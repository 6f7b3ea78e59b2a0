/*
 * Turns a density-independent pixel count into physical pixels for the current screen density.
 */
using Android.Content;
using Android.Graphics;
using System;

namespace DalveVel.Android.Helpers
{
    public static class AndroidConverters
    {
        public static double DpToPx(this int dp, Context context)
        {
            var scaleF = context.Resources.DisplayMetrics.Density;

            // Example: 10 dp at density 2.75 gives 27.5, which Math.Round takes to 28.
            return Math.Round((float)(dp * scaleF));
        }
    }
}
