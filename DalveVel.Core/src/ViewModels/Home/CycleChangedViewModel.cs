/*
 * Shows a dialog that hands a bool back to the navigation caller through Close. If the view is
 * finished while that result is still pending, ViewDestroy cancels the awaited task so the caller
 * is released rather than left waiting.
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
	public class CycleChangedViewModel : BaseViewModel, IMvxViewModelResult<bool>
	{
		public CycleChangedViewModel(IMvxNavigationService navigationService, 
									IAlertService alertService,
									IAnalyticsService analyticsService,
									IMvxMessenger messenger)
									: base(navigationService,alertService,analyticsService, messenger)
		{
		}

		public TaskCompletionSource<object> CloseCompletionSource { get; set; }

		public override void ViewDestroy(bool viewFinishing = true)
		{
			// Only a pending task is cancelled; one already completed by Close is left alone.
			if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
				CloseCompletionSource?.TrySetCanceled();

			base.ViewDestroy(viewFinishing);
		}

		public IMvxAsyncCommand<bool> ReturnResultCommand => new MvxAsyncCommand<bool>(ReturnResultTask);

		async Task ReturnResultTask(bool result) => await NavigationService.Close(this, result);

	}
}
