/*
 * Shows the terms and conditions page in the shared web view, with its own title.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels
{
	public class TermsAndConditionsViewModel : BaseWebViewModel
	{
		public TermsAndConditionsViewModel(
			IMvxNavigationService navigationService,
			IAlertService alertService,
			IAnalyticsService analyticsService,
			IConnectivity connectivity,
			IMvxMessenger messenger)
			: base(navigationService, alertService, analyticsService, connectivity, messenger)
		{
		}

		/// <summary>
		/// The address comes from the current environment's TermsAndConditions setting.
		/// </summary>
		protected override string GetUrl()
		{
			return App.CurrentEnvironment.TermsAndConditions;
		}

		public override void Prepare()
		{
			base.Prepare();

			// The title is assigned after base.Prepare has run.
			Title = CoreText.CT_TermsAndConditions_Title;
		}
	}
}
