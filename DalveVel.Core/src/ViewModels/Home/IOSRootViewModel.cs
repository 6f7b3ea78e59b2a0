/*
 * Opens the first set of iOS screens only once. The results, home add-data and main menu view
 * models are navigated to together and awaited as a group. The flag is set only after all three
 * finish, so an exception leaves it unset and a later call repeats the navigation.
 */
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Home
{
	public class IOSRootViewModel : RootViewModel
	{
		private bool _haveRunInitialise;

		public IOSRootViewModel(IMvxNavigationService navigationService,
									IAlertService alertService,
									IAnalyticsService analyticsService,
									IMvxMessenger messenger
									)
									: base(navigationService,alertService,analyticsService, messenger)
		{
			// Created here so the home add-data navigation always receives a parameters object.
			NavigationParameters = new NavigationParameters();
		}

		protected async override Task ShowInitialViewModelsTask()
		{
			if (!_haveRunInitialise)
			{
				await Task.WhenAll(new List<Task>
				{
					NavigationService.Navigate<MyResultsViewModel>(),
					NavigationService.Navigate<HomeAddDataViewModel, NavigationParameters>(NavigationParameters),
					NavigationService.Navigate<MainMenuViewModel>()
				});
				_haveRunInitialise = true;
			}
		}
	}
}
