/*
 * Supplies the calendar help screen with one localised legend label per calendar marking, plus a
 * command that closes the screen.
 */
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using DalveVel.Core.Services;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Helpers;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Hints
{
    public class CalendarHintViewModel : BaseViewModel
    {
        public CalendarHintViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        /// <summary>
        /// A new MvxCommand is built on every read, and it calls the inherited Close.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(Close);
        /// <summary>
        /// Each label is an expression-bodied property that reads CoreText on every get. None
        /// raises a change notification, so a view shows a new value only when its binding reads
        /// the property again.
        /// </summary>
        public string NotATestDay => CoreText.CT_CalendarHelp_NotATest;
        public string Period => CoreText.CT_CalendarHelp_Period;
        public string TestDay => CoreText.CT_CalendarHelp_TestDay;
        public string LowFertility => CoreText.CT_CalendarHelp_LowFertility;
        public string HighFertility => CoreText.CT_CalendarHelp_HighFertility;
        public string PeakFertility => CoreText.CT_CalendarHelp_PeakFertility;
        public string MissedTest => CoreText.CT_CalendarHelp_MissedTest;
        public string NextTestDay => CoreText.CT_CalendarHelp_NextTestDay;
        public string Sex => CoreText.CT_CalendarHelp_Sex;
        public string Spotting => CoreText.CT_CalendarHelp_Spotting;
        public string PeriodIsDue => CoreText.CT_CalendarHelp_PeriodDue;
        public string Today => CoreText.CT_CalendarHelp_Today;
        public string SelectedDate => CoreText.CT_CalendarHelp_SelectedDate;
        /// <summary>
        /// PregnancyPositive reads the key ending pregnantResult, and PregnancyNegative reads the
        /// one ending NotPregnantResult.
        /// </summary>
        public string PregnancyPositive => CoreText.CT_CalendarHelp_pregnantResult;
        public string PregnancyNegative => CoreText.CT_CalendarHelp_NotPregnantResult;
    }
}
