using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    /// <summary>
    /// Explicit values are used, so numbers are not in declaration order.
    /// HighExpandedMoreThan9HighResult shares 30 with HighMoreThan9HighResult, so the two are equal
    /// and a 30 turns into whichever name the runtime picks.
    /// </summary>
    public enum ScreenIdEnum  
    {
        None = 0,
        MissingCycleInfo = 1,
        MissingPeriod = 2,
        MissingCycleLength = 3,
        TooLateToStartTesting = 4,
        FirstTestOnDateX = 5,
        TestTomorrow = 6,
        PeriodIsDue = 7,
        TestDay = 8,
        NoNeedToTestAnymore = 10,
        PeriodDayAllInfo = 11,
        PeriodDayNoCycleLength = 12,
        SecondDayOfPeak = 51,
        ErrorB = 13,
        ErrorC = 14,
        FirstDayOfPeak = 17, //Low First Day Of Peak
        //INFERTILE
        LowNoRecentPeriod = 18,
        HighNoRecentPeriod = 19,
        LowNoCycleLength = 20,
        HighNoCycleLength = 21,
        LowNoCycleInfo = 22,
        HighNoCycleInfo = 23,
        LowTooEarlyToTest = 24, //do not test screen
        HighTooEarlyToTest = 25,//do not test screen
        /// <summary>
        /// Ids ending in an extra 1 (251, 271, 291, 321) mark the first cycle of the matching
        /// screen.
        /// </summary>
        FirstHighTooEarlyToTest = 251, // first too early cycle
        //TESTEND
        LowTooLateToTest = 26, //do not test screen
        HighTooLateToTest = 27, //do not test screen
        FirstHighTooLateToTest = 271, //do not test screen
        LowFertilityTest = 28,
        HighFertilityTest = 29,
        FirstHighFertilityTest = 291, // first high cycle 
        //FERTILE
        HighMoreThan9HighResult = 30,
        HighExpandedMoreThan9HighResult = 30,
        LowAfterPeak = 31, //screen 31 low after peak
        HighAfterPeak = 32, //screen 32 high after peak
        FirstHighAfterPeak = 321, //screen 321 first high after peak  
        //ALERTS   
        PopupNotificationsOff = 61,
        PopupNotificationsOn = 62, 
        Popup = 89,   
        //GENERIC
        UnknownError = 150,
        PositivePregnancyIndicationToday = 401,
        PositivePregnancyIndicationThisCycle=402
    }   
}
