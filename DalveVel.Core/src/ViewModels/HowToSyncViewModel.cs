/*
 * Supplies the localised texts for the sync instructions screen: a title message and three step
 * labels, all exposed as read-only properties for binding. Beyond the services it passes to its
 * base, the class holds no state and defines no commands.
 */
using System.Runtime.CompilerServices;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels
{
    public class HowToSyncViewModel : BaseViewModel
    {
        public HowToSyncViewModel(IMvxNavigationService navigationService,
                                IAlertService alertService,
                                IAnalyticsService analyticsService,
                                IMvxMessenger messenger) : base(navigationService,
                                                                alertService,
                                                                analyticsService,
                                                                messenger)
        {
        }

        public string WelcomeMessage => CoreText.CT_HowToSync_Title;
        public string Step1 => CoreText.CT_HowToSync_Step1_Label;
        public string Step2 => CoreText.CT_HowToSync_Step2_Label;
        public string Step3 => CoreText.CT_HowToSync_Step3_Label;

        /// <summary>
        /// Sets Title after the base Prepare has run. It uses the holder screen title text, not the
        /// sync title that is exposed as WelcomeMessage.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_MyHolder_Title;
        }
    }
}
