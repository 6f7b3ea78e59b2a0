/*
 * Opens a web page through the web view base class, taking the address from the current
 * environment's Rating setting, and sets the screen title in Prepare.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DalveVel.Core.Localisation;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.Services;
using Plugin.Connectivity.Abstractions;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Review
{
	public class ReviewAppViewModel : BaseWebViewModel
	{
		public ReviewAppViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IConnectivity connectivity, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, connectivity, messenger)
		{

		}

		/// <summary>
		/// Overrides the base hook that supplies the page address.
		/// </summary>
		protected override string GetUrl()
		{
			return App.CurrentEnvironment.Rating;
		}

		public override void Prepare()
		{
			// The base Prepare runs first, then Title is replaced with a localised string from the
			// Q and A text set.
			base.Prepare();
			Title = CoreText.CT_QandA_OtherQandA_Title;
		}
	}
}
