namespace DalveVel.Core.Styling
{
    /// <summary>
    /// Names of the icons the cycle wheel and its notification show; NoImage is no icon.
    /// </summary>
    public static class ImageConstants
    {
        public static string Caution() => "caution";
        public static string ErrorB() => "error_b";
        public static string ErrorC() => "error_c";
        public static string High() => "high";
        public static string Low() => "low";
        public static string NoImage() => string.Empty;
        public static string NoResult() => "no_result";
        public static string Peak() => "peak";
        public static string Period() => "period";
        public static string PeriodDue() => "period_due";
        public static string Pregnant() => "pregnant";
        public static string TestDay() => "test_day";
        public static string TestWarning() => "test_warning";
    }
}
