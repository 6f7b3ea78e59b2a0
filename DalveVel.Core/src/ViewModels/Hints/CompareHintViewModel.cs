/*
 * Supplies the cycle comparison help screen with one localised legend label per marking, plus a
 * command that closes the screen. Every label is read from CoreText on each get.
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
    public class CompareHintViewModel : BaseViewModel
    {
        public CompareHintViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        /// <summary>
        /// A new MvxCommand is built on every read, and it calls the inherited Close.
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public string NotATestDay => CoreText.CT_CompareHelp_NotATestDay;
        public string FutureDays => CoreText.CT_CompareHelp_FutureDays;
        /// <summary>
        /// PeriodDays and TestDays read the singular keys ending Period and TestDay.
        /// </summary>
        public string PeriodDays => CoreText.CT_CompareHelp_Period;
        public string TestDays => CoreText.CT_CompareHelp_TestDay;
        public string LowFertility => CoreText.CT_CompareHelp_LowFertility;
        public string HighFertility => CoreText.CT_CompareHelp_HighFertility;
        public string PeakFertility => CoreText.CT_CompareHelp_PeakFertility;
        public string FirstDayCycle => CoreText.CT_CompareHelp_FirstDayCycle;
        public string FirstDayPeak => CoreText.CT_CompareHelp_FirstDayPeak;
        public string LastDayCycle => CoreText.CT_CompareHelp_LastDayCycle;
        /// <summary>
        /// PredictedLastDayCycle reads the key ending PredictedLastDay.
        /// </summary>
        public string PredictedLastDayCycle => CoreText.CT_CompareHelp_PredictedLastDay;
    }
}
