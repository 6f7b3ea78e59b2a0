/*
 * View model locator that prefers the IoC container and falls back to MvvmCross's default
 * construction.
 */
using System;
using MvvmCross;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    public class CBCViewModelLocator : MvxDefaultViewModelLocator
    {
        public CBCViewModelLocator()
        {
        }
        public override IMvxViewModel Load(
            Type viewModelType,
            IMvxBundle parameterValues,
            IMvxBundle savedState,
            IMvxNavigateEventArgs navigationArgs)
        {
            IMvxViewModel viewModel = null;

            // Registered types come from the container but still go through the lifecycle with the
            // given parameters, saved state and navigation args; unregistered types are handled by
            // the base locator.
            if (Mvx.IoCProvider.CanResolve(viewModelType))
            {
                viewModel = Mvx.IoCProvider.Resolve(viewModelType) as IMvxViewModel;
                RunViewModelLifecycle(viewModel, parameterValues, savedState, navigationArgs);

                return viewModel;
            }

            return base.Load(viewModelType, parameterValues, savedState, navigationArgs);

        }
    }
}
