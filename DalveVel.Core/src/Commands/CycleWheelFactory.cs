/*
 * Builds the view model for the home screen's cycle wheel from a screen id that is chosen
 * elsewhere. The result holds the day number, the day label and its colour, the notification line,
 * and the centre block's caption, icon, description and colours. The constructor registers one
 * builder method per screen id in a dictionary, and GetCycleWheel is the only public entry point,
 * so an id works only once it is registered there. Builders read the algorithm service's current
 * cycle summary at call time, through GetCycleDay for the day counter and, on screens with an "XX"
 * placeholder, for the next test date. NotificationDate is shared state that callers may set
 * beforehand; only the full-info period-day screen reads it, and only when there is no summary.
 * Every builder except the two pregnancy screens takes its day number from GetCycleDay.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    /// <summary>
    /// Implements ICycleWheelFactory by dispatching on ScreenIdEnum. Apart from NotificationDate,
    /// it holds no state that changes between calls, so repeated requests each get a newly built
    /// view model object rather than a shared one.
    /// </summary>
    public class CycleWheelFactory : ICycleWheelFactory
    {
        /// <summary>
        /// Source of CurrentCycleSummary. It is read afresh inside each builder, so the wheel
        /// reflects whatever summary the service holds when GetCycleWheel runs, not when the
        /// factory was constructed.
        /// </summary>
        private readonly IAlgoService _algorithmService;
        /// <summary>
        /// Maps each screen id to the builder for it and is filled once in the constructor. The
        /// values are method groups on this instance, so invoking one uses this factory's service
        /// and NotificationDate.
        /// </summary>
        private readonly Dictionary<ScreenIdEnum, Func<CycleWheelViewModel>> _cycleWheelFactory;

        /// <summary>
        /// Only stores the service and registers builders. The service is not called here, so a
        /// service whose summary is not yet loaded does not affect construction.
        /// </summary>
        public CycleWheelFactory(IAlgoService algorithmService)
        {
            // The table has to exist before the Add calls below, or the first registration would
            // hit a null field.
            _cycleWheelFactory = new Dictionary<ScreenIdEnum, Func<CycleWheelViewModel>>();
            _algorithmService = algorithmService;

            // Dictionary.Add throws ArgumentException on a repeated key, so registering the same
            // screen id twice fails at construction. To support a new screen, write its builder
            // and add one line here; otherwise GetCycleWheel throws for that id.
            _cycleWheelFactory.Add(ScreenIdEnum.MissingCycleInfo, MissingCycleViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.MissingPeriod, MissingPeriodViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.MissingCycleLength, MissingCycleLengthViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.TooLateToStartTesting, TooLateStartTestViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstTestOnDateX, FirstTestOnDateXViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.TestTomorrow, TestTomorrowViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.PeriodIsDue, PeriodIsDueViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.TestDay, TestDayViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.NoNeedToTestAnymore, NoNeedTestAnymoreViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.PeriodDayAllInfo, PeriodDayAllInfoViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.PeriodDayNoCycleLength, PeriodDayMissingCycleLengthViewModel);
            // The two peak-day screens and the two test screens (TestTomorrow, TestDay) are the
            // only builders that set ShowAlert. Only the peak-day screens also fill the alert
            // title and buttons.
            _cycleWheelFactory.Add(ScreenIdEnum.SecondDayOfPeak, SecondDayPeakViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.ErrorB, ErrorBViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.ErrorC, ErrorCViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstDayOfPeak, FirstDayPeakViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowNoRecentPeriod, LowNoRecentViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighNoRecentPeriod, HighNoRecentViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowNoCycleLength, LowNoCycleLengthViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighNoCycleLength, HighNoCycleLengthViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowNoCycleInfo, LowNoCycleInfoViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighNoCycleInfo, HighNoCycleInfoViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowTooEarlyToTest, LowTooEarlyViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstHighTooEarlyToTest, FirstHighTooEarlyViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstHighFertilityTest, FirstHighFertilityViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowTooLateToTest, LowTooLateViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstHighTooLateToTest, FirstHighTooLateViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighTooLateToTest, HighTooLateViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowFertilityTest, LowFertilityViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighFertilityTest, HighFertilityViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighMoreThan9HighResult, HighMoreThan9ViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.FirstHighAfterPeak, FirstHigherAfterPeakViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighTooEarlyToTest, HighTooEarlyViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.LowAfterPeak, LowAfterPeakViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.HighAfterPeak, HigherAfterPeakViewModel);
            // UnknownError is an ordinary entry. GetCycleWheel does not fall back to it for ids
            // that are missing from this table.
            _cycleWheelFactory.Add(ScreenIdEnum.UnknownError, UnknownErrorViewModel);
            // The two pregnancy screens do not show a cycle day. Their builders set DayNumber to
            // -1 instead of calling GetCycleDay, so they do not depend on the cycle summary at
            // all.
            _cycleWheelFactory.Add(ScreenIdEnum.PositivePregnancyIndicationToday, PositivePregnancyIndicationTodayViewModel);
            _cycleWheelFactory.Add(ScreenIdEnum.PositivePregnancyIndicationThisCycle, PositivePregnancyIndicationThisCycleViewModel);
        }

        /// <summary>
        /// Counts the current cycle day with the start date as day 1. For example, a start date
        /// three days before today gives a difference of 3 days and a result of 4, and a start date
        /// of today gives 1. It returns 0 when there is no cycle summary or when the start date
        /// equals the algorithm's default start date, so 0 stands for an unknown day rather than a
        /// counted one.
        /// </summary>
        private int GetCycleDay()
        {
            // Both sides are compared on their Date part, so a start date stored with a time of
            // day still matches the default and is treated as unknown.
            if (_algorithmService.CurrentCycleSummary == null || _algorithmService.CurrentCycleSummary.StartDate.Date == AlgorithmConstants.DEFAULT_START_DATE.Date)
                return 0;

            // The count follows whatever date SystemDate.Today reports. The cast to int drops any
            // fractional part of TotalDays before the +1 is added.
            return (int)(SystemDate.Today - _algorithmService.CurrentCycleSummary.StartDate.Date).TotalDays + 1;
        }

        /// <summary>
        /// Fallback date for the test-date placeholder, read by GetTestDate only when the service
        /// has no current summary. Nothing in this class assigns it, so until a caller sets it, its
        /// value is default(DateTime).
        /// </summary>
        public DateTime NotificationDate { get; set; }

        /// <summary>
        /// Uses the summary's NextTestDate whenever a summary exists, whatever that date holds. It
        /// falls back to NotificationDate only when the summary itself is null.
        /// </summary>
        private DateTime GetTestDate()
        {
            if (_algorithmService.CurrentCycleSummary != null)
                return _algorithmService.CurrentCycleSummary.NextTestDate;

            return NotificationDate;
        }

        /// <summary>
        /// Screen for missing cycle information, with a white day marker and dark blue text. The
        /// notification icon, the centre icon and the description are set to empty strings
        /// explicitly, so the wheel shows only the day, its label, the notification and the
        /// caption.
        /// </summary>
        private CycleWheelViewModel MissingCycleViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId1_Label,
                DayColor = System.Drawing.Color.White,
                Notification = CoreText.CT_Today_ScreenId1_Notification,
                NotificationIcon = string.Empty,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId1_Caption,
                    CaptionColor = Colors.CBDarkBlue,
                    Icon = string.Empty,
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Same layout and colours as the missing-cycle screen; only the text keys differ.
        /// DayNumber is 0 here whenever the summary is missing or still holds the default start
        /// date, because of GetCycleDay's rule.
        /// </summary>
        private CycleWheelViewModel MissingPeriodViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId2_Label,
                DayColor = System.Drawing.Color.White,
                Notification = CoreText.CT_Today_ScreenId2_Notification,
                NotificationIcon = string.Empty,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId2_Caption,
                    CaptionColor = Colors.CBDarkBlue,
                    Icon = string.Empty,
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Another text-only screen like the two above. Each builder creates its own object rather
        /// than copying a shared template, so a change to the common layout has to be made in each
        /// one.
        /// </summary>
        private CycleWheelViewModel MissingCycleLengthViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId3_Label,
                DayColor = System.Drawing.Color.White,
                Notification = CoreText.CT_Today_ScreenId3_Notification,
                NotificationIcon = string.Empty,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId3_Caption,
                    CaptionColor = Colors.CBDarkBlue,
                    Icon = string.Empty,
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Adds the no-result centre icon and a bright blue caption to the plain layout. The
        /// notification line still has no icon.
        /// </summary>
        private CycleWheelViewModel TooLateStartTestViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId4_Label,
                DayColor = System.Drawing.Color.White,
                Notification = CoreText.CT_Today_ScreenId4_Notification,
                NotificationIcon = string.Empty,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId4_Caption,
                    CaptionColor = Colors.CBBrightBlue,
                    Icon = ImageConstants.NoResult(),
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Fills the "XX" placeholder in the notification with the summary's next test date,
        /// formatted by ToDate, and shows a test-warning icon beside it.
        /// </summary>
        private CycleWheelViewModel FirstTestOnDateXViewModel()
        {
            // When the service has no summary, the ?. chain yields null. String.Replace with a
            // null replacement removes every "XX", so the notification is shown without a date
            // instead of throwing.
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId5_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreenId5_Notification.Replace("XX", _algorithmService.CurrentCycleSummary?.NextTestDate.ToDate()) ?? "",
                NotificationIcon = ImageConstants.TestWarning(),
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId5_Caption,
                    CaptionColor = Colors.CBLightBlue,
                    Icon = ImageConstants.NoResult(),
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Sets ShowAlert but gives no AlertTitle, AlertCaption or AlertButtons, so those keep the
        /// view model's defaults. The peak-day screens, by contrast, fill in the title and buttons.
        /// </summary>
        private CycleWheelViewModel TestTomorrowViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId6_Label,
                DayColor = System.Drawing.Color.White,
                Notification = CoreText.CT_Today_ScreenId6_Notification,
                NotificationIcon = ImageConstants.TestWarning(),
                NotificationColor = Colors.CBDarkBlue,
                ShowAlert = true,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId6_Caption,
                    CaptionColor = Colors.CBBrightBlue,
                    Icon = ImageConstants.NoResult(),
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Uses NoImage() for the notification icon, not an empty string, and puts the period-due
        /// image in the centre with a bright blue caption.
        /// </summary>
        private CycleWheelViewModel PeriodIsDueViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId7_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreenId7_Notification,
                NotificationIcon = ImageConstants.NoImage(),
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId7_Caption,
                    CaptionColor = Colors.CBBrightBlue,
                    Icon = ImageConstants.PeriodDue(),
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Test-day screen. It is the only builder here with an empty notification and a
        /// transparent notification colour, and it sets ShowAlert without any alert text. Caption
        /// and divider share the test yellow, and a dark blue description appears under the
        /// divider.
        /// </summary>
        private CycleWheelViewModel TestDayViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId8_Label,
                DayColor = Color.White,
                Notification = string.Empty,
                NotificationIcon = ImageConstants.NoImage(),
                NotificationColor = Color.Transparent,
                ShowAlert = true,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId8_Caption,
                    CaptionColor = Colors.CBTestYellow,
                    DividerColor = Colors.CBTestYellow,
                    Icon = ImageConstants.TestDay(),
                    Description = CoreText.CT_Today_ScreenId8_Description,
                    DescriptionColor = Colors.CBDarkBlue
                }
            };
        }

        /// <summary>
        /// Sets no Description or DescriptionColor, so the centre block keeps the
        /// CycleWheelCenterViewModel defaults for both. Most other screens set Description either
        /// to text or to an empty string.
        /// </summary>
        private CycleWheelViewModel NoNeedTestAnymoreViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId10_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreenId10_Notification,
                NotificationIcon = ImageConstants.NoImage(),
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId10_Caption,
                    CaptionColor = Colors.CBDarkBlue,
                    Icon = ImageConstants.NoResult()
                }
            };
        }

        /// <summary>
        /// Period day with full information: pink day marker and caption, and the "XX" in the
        /// notification is filled through GetTestDate. With no summary, the notification therefore
        /// shows NotificationDate (default(DateTime) if no caller set it), whereas
        /// FirstTestOnDateXViewModel and LowTooEarlyViewModel drop the date.
        /// </summary>
        private CycleWheelViewModel PeriodDayAllInfoViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId11_Label,
                DayColor = Colors.CBPeriodPink,
                Notification = CoreText.CT_Today_ScreenId11_Notification.Replace("XX", GetTestDate().ToDate()) ?? "",
                NotificationIcon = ImageConstants.TestDay(),
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId11_Caption,
                    CaptionColor = Colors.CBPeriodPink,
                    Icon = ImageConstants.Period(),
                    Description = string.Empty
                }
            };
        }

        /// <summary>
        /// Period day without a cycle length. It uses the same pink styling but has no date
        /// placeholder, and it sets no notification icon or description, so those keep the view
        /// models' defaults.
        /// </summary>
        private CycleWheelViewModel PeriodDayMissingCycleLengthViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId12_Label,
                DayColor = Colors.CBPeriodPink,
                Notification = CoreText.CT_Today_ScreenId12_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId12_Caption,
                    CaptionColor = Colors.CBPeriodPink,
                    Icon = ImageConstants.Period(),
                }
            };
        }

        /// <summary>
        /// Second peak day. It sets ShowAlert together with a title and two buttons in the order
        /// No, Yes, so any code reading AlertButtons by index finds No at 0 and Yes at 1; swapping
        /// them changes what each index means. AlertCaption is set to an empty string rather than
        /// left unset.
        /// </summary>
        private CycleWheelViewModel SecondDayPeakViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId51_Label,
                DayColor = Colors.CBPeakPurple,
                Notification = CoreText.CT_Today_ScreenId51_Notification,
                NotificationColor = Colors.CBDarkBlue,
                AlertCaption = "",
                AlertTitle = CoreText.CT_Alert_EnjoyApp_Caption,
                AlertButtons = new[] { CoreText.CT_Alert_Common_No_Button, CoreText.CT_Alert_Common_Yes_Button },
                ShowAlert = true,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId51_Caption,
                    CaptionColor = Colors.CBPeakPurple,
                    Icon = ImageConstants.Peak(),
                    Description = CoreText.CT_Today_ScreenId51_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBPeakPurple
                }
            };
        }

        /// <summary>
        /// Error screen B: the error colour on caption and divider, the ErrorB image in the centre,
        /// a test-day icon beside the notification, and a dark blue description.
        /// </summary>
        private CycleWheelViewModel ErrorBViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId13_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreenId13_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId13_Caption,
                    CaptionColor = Colors.ErrorsAndWarnings,
                    Icon = ImageConstants.ErrorB(),
                    Description = CoreText.CT_Today_ScreenId13_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.ErrorsAndWarnings
                }
            };
        }

        /// <summary>
        /// Error screen C: the same styling as ErrorBViewModel, differing only in its text keys and
        /// the ErrorC image.
        /// </summary>
        private CycleWheelViewModel ErrorCViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId14_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreenId14_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId14_Caption,
                    CaptionColor = Colors.ErrorsAndWarnings,
                    Icon = ImageConstants.ErrorC(),
                    Description = CoreText.CT_Today_ScreenId14_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.ErrorsAndWarnings
                }
            };
        }

        /// <summary>
        /// Built for the UnknownError id. It reuses the ErrorC image and the error styling, with
        /// its own text keys for label, notification, caption and description.
        /// </summary>
        private CycleWheelViewModel UnknownErrorViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId150_Label,
                DayColor = Color.White,
                Notification = CoreText.CT_Today_ScreendId150_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId150_Caption,
                    CaptionColor = Colors.ErrorsAndWarnings,
                    Icon = ImageConstants.ErrorC(),
                    Description = CoreText.CT_Today_ScreenId150_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.ErrorsAndWarnings
                }
            };
        }

        /// <summary>
        /// First peak day. It has the same alert title and No/Yes button order as the second peak
        /// day, but colours the day marker, caption and divider with Colors.PeakFertility instead
        /// of CBPeakPurple.
        /// </summary>
        private CycleWheelViewModel FirstDayPeakViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId17_Label,
                DayColor = Colors.PeakFertility,
                Notification = CoreText.CT_Today_ScreenId17_Notification,
                NotificationColor = Colors.CBDarkBlue,
                AlertCaption = "",
                AlertTitle = CoreText.CT_Alert_EnjoyApp_Caption,
                AlertButtons = new[] { CoreText.CT_Alert_Common_No_Button, CoreText.CT_Alert_Common_Yes_Button },
                ShowAlert = true,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId17_Caption,
                    CaptionColor = Colors.PeakFertility,
                    Icon = ImageConstants.Peak(),
                    Description = CoreText.CT_Today_ScreenId17_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.PeakFertility
                }
            };
        }

        /// <summary>
        /// Low result with no recent period. CBLowGrey is used for the day marker, caption and
        /// divider, with the Low image in the centre; the other low screens below follow the same
        /// colour pattern.
        /// </summary>
        private CycleWheelViewModel LowNoRecentViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId18_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId18_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId18_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId18_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// High counterpart of LowNoRecentViewModel: CBHighLilac replaces the grey and the High
        /// image replaces Low. IconShouldAnimate is not set, unlike on several other high screens.
        /// </summary>
        private CycleWheelViewModel HighNoRecentViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId19_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId19_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId19_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId19_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// Low result with no cycle length. It uses the grey styling and sets no notification icon,
        /// so that icon keeps the view model's default.
        /// </summary>
        private CycleWheelViewModel LowNoCycleLengthViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId20_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId20_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId20_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId20_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// High result with no cycle length. It sets IconShouldAnimate, so the centre icon animates
        /// here but not on HighNoCycleInfoViewModel or HighNoRecentViewModel.
        /// </summary>
        private CycleWheelViewModel HighNoCycleLengthViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId21_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId21_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId21_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId21_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac,
                    IconShouldAnimate = true
                }
            };
        }

        /// <summary>
        /// Low result with no cycle information, with the same grey styling and Low image as the
        /// other low screens.
        /// </summary>
        private CycleWheelViewModel LowNoCycleInfoViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId22_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId22_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId22_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId22_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// High result with no cycle information. Without the animation flag, it keeps the
        /// CycleWheelCenterViewModel default for IconShouldAnimate.
        /// </summary>
        private CycleWheelViewModel HighNoCycleInfoViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId23_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId23_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId23_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId23_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// Low result on a day too early to test. It is the only low screen whose notification
        /// carries an "XX" date, filled from the summary's NextTestDate; with no summary, the
        /// placeholder is removed just as in FirstTestOnDateXViewModel.
        /// </summary>
        private CycleWheelViewModel LowTooEarlyViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId24_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId24_Notification.Replace("XX", _algorithmService.CurrentCycleSummary?.NextTestDate.ToDate()) ?? "",
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId24_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId24_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// First high result on a day too early to test. Unlike LowTooEarlyViewModel, its
        /// notification text is used as is, with no date filled in.
        /// </summary>
        private CycleWheelViewModel FirstHighTooEarlyViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId251_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId251_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId251_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId251_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// High result on a day too early to test: the same layout as FirstHighTooEarlyViewModel
        /// with its own text keys, a caution icon and no animation.
        /// </summary>
        private CycleWheelViewModel HighTooEarlyViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId25_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId25_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId25_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId25_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// Low result on a day too late to test, with a caution icon beside the notification.
        /// </summary>
        private CycleWheelViewModel LowTooLateViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId26_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId26_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId26_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId26_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// First high result on a day too late to test. It shares the caution icon and lilac
        /// styling with HighTooLateViewModel; only the text keys differ.
        /// </summary>
        private CycleWheelViewModel FirstHighTooLateViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId271_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId271_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId271_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId271_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        private CycleWheelViewModel HighTooLateViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId27_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId27_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId27_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId27_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// Low result on a fertility test day, with a test-day icon beside the notification and the
        /// grey styling.
        /// </summary>
        private CycleWheelViewModel LowFertilityViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId28_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId28_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId28_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId28_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// First high result on a fertility test day, with an animated High image in the centre and
        /// a test-day icon beside the notification.
        /// </summary>
        private CycleWheelViewModel FirstHighFertilityViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId291_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId291_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId291_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId291_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac,
                    IconShouldAnimate = true
                }
            };
        }

        /// <summary>
        /// The same as FirstHighFertilityViewModel but with its own text keys; both animate the
        /// centre icon.
        /// </summary>
        private CycleWheelViewModel HighFertilityViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId29_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId29_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.TestDay(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId29_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId29_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac,
                    IconShouldAnimate = true
                }
            };
        }

        /// <summary>
        /// Built for HighMoreThan9HighResult. It shows a caution icon and does not animate the
        /// centre icon, which sets it apart from HighFertilityViewModel.
        /// </summary>
        private CycleWheelViewModel HighMoreThan9ViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId30_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId30_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId30_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId30_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac
                }
            };
        }

        /// <summary>
        /// Low result after the peak, with a caution icon beside the notification.
        /// </summary>
        private CycleWheelViewModel LowAfterPeakViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId31_Label,
                DayColor = Colors.CBLowGrey,
                Notification = CoreText.CT_Today_ScreenId31_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId31_Caption,
                    CaptionColor = Colors.CBLowGrey,
                    Icon = ImageConstants.Low(),
                    Description = CoreText.CT_Today_ScreenId31_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBLowGrey
                }
            };
        }

        /// <summary>
        /// First high result after the peak, with a caution icon and an animated High image.
        /// </summary>
        private CycleWheelViewModel FirstHigherAfterPeakViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId321_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId321_Notification,
                NotificationColor = Colors.CBDarkBlue,
                NotificationIcon = ImageConstants.Caution(),
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId321_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId321_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac,
                    IconShouldAnimate = true
                }
            };
        }

        /// <summary>
        /// High result after the peak. The High image animates, but no notification icon is set,
        /// unlike in FirstHigherAfterPeakViewModel.
        /// </summary>
        private CycleWheelViewModel HigherAfterPeakViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = GetCycleDay(),
                DayLabel = CoreText.CT_Today_ScreenId32_Label,
                DayColor = Colors.CBHighLilac,
                Notification = CoreText.CT_Today_ScreenId32_Notification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId32_Caption,
                    CaptionColor = Colors.CBHighLilac,
                    Icon = ImageConstants.High(),
                    Description = CoreText.CT_Today_ScreenId32_Description,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBHighLilac,
                    IconShouldAnimate = true
                }
            };
        }

        /// <summary>
        /// Positive pregnancy indication today. DayNumber -1, an empty label and a transparent day
        /// colour replace the cycle day, so the summary is not read here. Dark blue is used
        /// throughout, and the pregnancy icon is explicitly set not to animate.
        /// </summary>
        private CycleWheelViewModel PositivePregnancyIndicationTodayViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = -1,
                DayLabel = "",
                DayColor = Color.Transparent,
                Notification = CoreText.CT_Today_ScreenId401_PregnancyTodayNotification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId401_PregnancyTodayCaption,
                    CaptionColor = Colors.CBDarkBlue,
                    Icon = ImageConstants.Pregnant(),
                    Description = CoreText.CT_Today_ScreenId401_PregnancyTodayTaken,
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBDarkBlue,
                    IconShouldAnimate = false
                }
            };
        }
        /// <summary>
        /// Positive pregnancy indication this cycle. It treats the day marker the same way as the
        /// today screen but sets no centre Icon, so that keeps the CycleWheelCenterViewModel
        /// default, and its description is an empty string.
        /// </summary>
        private CycleWheelViewModel PositivePregnancyIndicationThisCycleViewModel()
        {
            return new CycleWheelViewModel
            {
                DayNumber = -1,
                DayLabel = "",
                DayColor = Color.Transparent,
                Notification = CoreText.CT_Today_ScreenId402_PregnancyNextDayNotification,
                NotificationColor = Colors.CBDarkBlue,
                Center = new CycleWheelCenterViewModel
                {
                    Caption = CoreText.CT_Today_ScreenId402_PregnancyNextDayCaption,
                    CaptionColor = Colors.CBDarkBlue,
                    Description = "",
                    DescriptionColor = Colors.CBDarkBlue,
                    DividerColor = Colors.CBDarkBlue,
                    IconShouldAnimate = false
                }
            };
        }

        /// <summary>
        /// Looks up the builder for the given id and runs it, returning a new view model on each
        /// call. An id that the constructor did not register makes the dictionary indexer throw
        /// KeyNotFoundException; there is no fallback screen.
        /// </summary>
        public CycleWheelViewModel GetCycleWheel(ScreenIdEnum screenId)
        {
            // The builder runs during this call, so GetCycleDay, CurrentCycleSummary and
            // NotificationDate are all read now, and a later change to any of them is not
            // reflected in the object returned.
            return _cycleWheelFactory[screenId]?.Invoke();
        }
    }
}
