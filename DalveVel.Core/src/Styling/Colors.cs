/*
 * Holds the app's colour palette as static read-only properties: a base set of hex brand colours,
 * named role colours that alias them, and per-state colour tables for calendar text and bars. One
 * method maps a day's test result to a background. Every property is expression-bodied, so each
 * access re-parses its hex string through ColorConverters.FromHex or re-reads its alias. Editing
 * one base colour therefore changes every role that points to it. Nothing is stored and no call
 * order is needed.
 */
using System.Drawing;
using DalveVel.Core.Models;
using MvvmCross;
using MvvmCross.Logging;
using Xamarin.Essentials;

namespace DalveVel.Core.Styling
{
    public class Colors
    {
        /// <summary>
        /// Base colours are six-digit #RRGGBB strings parsed on every read. The role properties
        /// further down take their value from these rather than repeating hex.
        /// </summary>
        public static Color CBDarkBlue => ColorConverters.FromHex("#002855");

        public static Color CBBrightBlue => ColorConverters.FromHex("#009FDF");

        public static Color CBTextBlue => ColorConverters.FromHex("#02AFE6");

        public static Color CBLightBlue => ColorConverters.FromHex("#B2E2F5");

        public static Color CBDarkGrey => ColorConverters.FromHex("#9B9B9B");

        public static Color CBLightGrey => ColorConverters.FromHex("#CCCCCC");

        public static Color CBMenuGrey => ColorConverters.FromHex("#EFEFF4");

        public static Color CBWarningMagenta => ColorConverters.FromHex("#D0006F");

        /// <summary>
        /// This is the only eight-digit hex string here, so unlike the six-digit entries, its first
        /// two digits are parsed by ColorConverters.FromHex as a channel of their own.
        /// </summary>
        public static Color CBWarningRed => ColorConverters.FromHex("#FFCC0000");

        public static Color CBPeriodPink => ColorConverters.FromHex("#DC4588");

        public static Color CBSpottingPink => ColorConverters.FromHex("#F094BD");

        public static Color CBPeriodLightPink => ColorConverters.FromHex("#F8DAE7");

        public static Color CBErrorLightPink => ColorConverters.FromHex("#FCF2F8");

        public static Color CBTestYellow => ColorConverters.FromHex("#FFCB60");

        public static Color CBTestLightYellow => ColorConverters.FromHex("#FFEFCF");

        public static Color CBMissedTestYellow => ColorConverters.FromHex("#FFF7E7");

        public static Color CBLowGrey => ColorConverters.FromHex("#D5D3D9");

        public static Color CBLowLightGrey => ColorConverters.FromHex("#F1F0F2");

        public static Color CBHighLilac => ColorConverters.FromHex("#9D7AD2");

        public static Color CBHighLightLilac => ColorConverters.FromHex("#D8CAED");

        public static Color CBPeakPurple => ColorConverters.FromHex("#5F259F");

        public static Color CBPeakLightPurple => ColorConverters.FromHex("#BFA8D9");

        public static Color CBPeakLightestPurple => ColorConverters.FromHex("#EFE9F5");

        public static Color CBRagDefaultGrey => ColorConverters.FromHex("#D7D7D7");

        /// <summary>
        /// Same hex as CBWarningMagenta but parsed separately, so changing one leaves the other as
        /// it is.
        /// </summary>
        public static Color CBRagRed => ColorConverters.FromHex("#D0006F");

        public static Color CBRagAmber => ColorConverters.FromHex("#E49630");

        public static Color CBRagGreen => ColorConverters.FromHex("#80B458");

        /// <summary>
        /// Role colours from here on alias the base colours or System.Drawing named colours.
        /// Several roles share one value, so when only one role should change, give that role its
        /// own value instead of editing the base it points to.
        /// </summary>
        public static Color CalendarToday => Color.White;

        public static Color CalendarNoTestToday => CBBrightBlue;

        public static Color CalendarPeakPredicted => CBPeakLightPurple;

        public static Color CalendarPredicted => CBDarkBlue;

        public static Color CalendarPast => CBDarkBlue;

        public static Color CalendarNoImage => CBDarkBlue;

        public static Color textAndIcons => CBDarkBlue;

        public static Color ActiveIcons => CBBrightBlue;

        /// <summary>
        /// NoResult and PeriodDue chain through ActiveIcons, so they follow it and, through it,
        /// CBBrightBlue.
        /// </summary>
        public static Color NoResult => ActiveIcons;

        public static Color PeriodDue => ActiveIcons;

        public static Color NoResultWheel => Color.White;

        public static Color ErrorsAndWarnings => CBWarningMagenta;

        public static Color PeakFertility => CBPeakPurple;

        public static Color HighFertility => CBHighLilac;

        public static Color LowFertility => CBLowGrey;

        public static Color TestDayAndIcon => CBTestYellow;

        public static Color PeriodDay => CBPeriodLightPink;

        public static Color CycleWheelColor => CBBrightBlue;

        /// <summary>
        /// MultiplyAlpha scales only the alpha channel and leaves RGB as it was, so this is
        /// CBBrightBlue at about half its alpha.
        /// </summary>
        public static Color ShadowColor => CBBrightBlue.MultiplyAlpha(0.5f);

        /// <summary>
        /// CBLightGrey with its alpha multiplied by 0.2, so an opaque grey ends at 51 of 255.
        /// </summary>
        public static Color GrayWith20Opacity => CBLightGrey.MultiplyAlpha(0.2f);

        public static Color SettingsTableBackground => CBMenuGrey;

        /// <summary>
        /// Picks a day cell's background from its flags and result, and the order of checks
        /// matters. A period day wins over any result; then a test day with no result gets yellow;
        /// only after both checks does resultType alone decide. For example, period true with Peak
        /// returns pink, while testDay true with Peak skips the yellow branch and returns the peak
        /// purple.
        /// </summary>
        public static Color ColorForDay(TestResultEnum resultType, bool period, bool testDay)
        {
            //Light background colours at 0.8 
            if (period)
            {
                // Tinted results keep their RGB and multiply alpha by 0.8, so an opaque base ends
                // at alpha 204 of 255.
                return CBPeriodPink.MultiplyAlpha(0.8f);
            }
            else if(testDay && resultType == TestResultEnum.None)
            {
                return CBTestYellow.MultiplyAlpha(0.8f);
            }

            switch (resultType)
            {
                // None reaches this switch only when period and testDay are both false. It shares
                // white with Error, with no alpha scaling.
                case TestResultEnum.None:
                case TestResultEnum.Error:
                    return Color.White;
                case TestResultEnum.Low:
                    return LowFertility.MultiplyAlpha(0.8f);
                case TestResultEnum.High:
                    return HighFertility.MultiplyAlpha(0.8f);
                case TestResultEnum.Peak:
                    return PeakFertility.MultiplyAlpha(0.8f);
                case TestResultEnum.Missed:
                    return CBMissedTestYellow.MultiplyAlpha(0.8f);
                // Corrupted results are the only case that returns black.
                case TestResultEnum.CorruptedTestResult:
                    return Color.Black;
                // Any value not listed above falls back to white.
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Calendar text colours are grouped by suffix into Today, Selected and TodaySelected, each
        /// listing the same day states, so a state added to one group belongs in each.
        /// </summary>
        public static Color CalendarTextColourNoTestToday => CBDarkBlue;

        public static Color CalendarTextColourTestToday => Color.White;

        public static Color CalendarTextColourNextTestToday => CBDarkBlue;

        public static Color CalendarTextColourMissedTestToday => CBDarkBlue;

        public static Color CalendarTextColourLowToday => Color.White;

        public static Color CalendarTextColourHighToday => Color.White;

        public static Color CalendarTextColourPeakToday => Color.White;

        public static Color CalendarTextColourPeriodToday => Color.White;

        public static Color CalendarTextColourPeriodPredictedToday => CBPeriodPink;

        public static Color CalendarTextColourNoTestPredictedToday => CBDarkBlue;

        public static Color CalendarTextColourNoTestSelected => CBDarkBlue;

        public static Color CalendarTextColourTestSelected => CBDarkBlue;

        public static Color CalendarTextColourNextTestSelected => CBDarkBlue;

        public static Color CalendarTextColourMissedTestSelected => CBDarkBlue;

        public static Color CalendarTextColourLowSelected => CBDarkBlue;

        public static Color CalendarTextColourHighSelected => CBDarkBlue;

        /// <summary>
        /// Peak is the only Selected state whose text is not CBDarkBlue.
        /// </summary>
        public static Color CalendarTextColourPeakSelected => CBPeakLightPurple;

        public static Color CalendarTextColourPeriodSelected => CBDarkBlue;

        public static Color CalendarTextColourPeriodPredictedSelected => CBDarkBlue;

        public static Color CalendarTextColourNoTestPredictedSelected => CBDarkBlue;

        public static Color CalendarTextColourNoTestTodaySelected => CBDarkBlue;

        public static Color CalendarTextColourTestTodaySelected => Color.White;

        public static Color CalendarTextColourNextTestTodaySelected => CBDarkBlue;

        public static Color CalendarTextColourMissedTestTodaySelected => CBDarkBlue;

        public static Color CalendarTextColourLowTodaySelected => Color.White;

        public static Color CalendarTextColourHighTodaySelected => Color.White;

        public static Color CalendarTextColourPeakTodaySelected => Color.White;

        public static Color CalendarTextColourPeriodTodaySelected => Color.White;

        /// <summary>
        /// Predicted period text stays CBPeriodPink on today's date whether or not it is selected.
        /// </summary>
        public static Color CalendarTextColourPeriodPredictedTodaySelected => CBPeriodPink;

        public static Color CalendarTextColourNoTestPredictedTodaySelected => CBDarkBlue;

        /// <summary>
        /// Bar colours use the lighter tints of the base set, one per day state, with a Today
        /// variant of each further down.
        /// </summary>
        public static Color BarColourNoTest => CBLightBlue;

        public static Color BarColourTest => CBLightBlue;

        public static Color BarColourNextTest => CBTestLightYellow;

        public static Color BarColourMissedTest => CBMissedTestYellow;

        public static Color BarColourLow => CBLowLightGrey;

        public static Color BarColourHigh => CBHighLightLilac;

        public static Color BarColourPeak => CBPeakLightPurple;

        public static Color BarColourPeriod => CBPeriodLightPink;

        public static Color BarColourPeriodPredicted => CBPeriodLightPink;

        public static Color BarColourNoTestPredicted => CBLightBlue;

        public static Color BarColourNoTestToday => CBLightBlue;

        public static Color BarColourTestToday => CBTestLightYellow;

        public static Color BarColourNextTestToday => CBLightBlue;

        public static Color BarColourMissedTestToday => CBLightBlue;

        public static Color BarColourLowToday => CBLowLightGrey;

        public static Color BarColourHighToday => CBHighLightLilac;

        public static Color BarColourPeakToday => CBPeakLightPurple;

        public static Color BarColourPeriodToday => CBPeriodLightPink;

        public static Color BarColourPeriodPredictedToday => CBPeriodLightPink;

        public static Color BarColourNoTestPredictedToday => CBLightBlue;

        /// <summary>
        /// Transparent, so anything drawn with it leaves what is behind it visible.
        /// </summary>
        public static Color Empty => Color.Transparent;

        public static Color TitleColor => Color.White;

    }
}
