/*
 * Web-page screen whose address is the current environment's QuestionsAndAnswersHolder value.
 * Loading and the connectivity handling are left to the base web view model, which receives the
 * connectivity service through the constructor.
 */
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Base;

namespace DalveVel.Core.ViewModels.Menu
{
    public class OtherQandAViewModel : BaseWebViewModel
    {
        public OtherQandAViewModel(IMvxNavigationService navigationService, IAlertService alertService,
           IAnalyticsService analyticsService, IConnectivity connectivity, IMvxMessenger messenger) : base(navigationService, alertService,
            analyticsService, connectivity, messenger)
        {
        }

        protected override string GetUrl()
        {
            return App.CurrentEnvironment.QuestionsAndAnswersHolder;
        }

        public override void Prepare()
        {
            base.Prepare();
            Title = CoreText.CT_QandA_OtherQandA_Title;
        }
    }
}
