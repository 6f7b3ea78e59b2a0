/*
 * Shows a dialog whose command closes it and returns a bool to the navigation caller. If the view
 * is destroyed while finishing and that result task is still pending, ViewDestroy cancels it, so
 * the awaiting caller is released instead of left blocked.
 */
using MvvmCross;
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Home
{
	public class DeleteFirstDayViewModel : BaseViewModel, IMvxViewModelResult<bool>
	{
		public DeleteFirstDayViewModel(IMvxNavigationService navigationService, 
									   IAlertService alertService,
									   IAnalyticsService analyticsService,
									   IMvxMessenger messenger)
									   : base(navigationService,alertService,analyticsService, messenger)
		{
		}

		public TaskCompletionSource<object> CloseCompletionSource { get; set; }

		public override void ViewDestroy(bool viewFinishing = true)
		{
			// The checks keep a task already completed by Close from being cancelled afterwards.
			if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
				CloseCompletionSource?.TrySetCanceled();

			base.ViewDestroy(viewFinishing);
		}

		public IMvxAsyncCommand<bool> ReturnResultCommand => new MvxAsyncCommand<bool>(ReturnResultTask);

		async Task ReturnResultTask(bool result) => await NavigationService.Close(this, result);

	}
}
