/*
 * Navigation service extending MvvmCross with a typed navigate-for-result call and a presentation
 * hint that closes views back to a given view model type.
 */
using System.Threading.Tasks;
using DalveVel.Core.Mvvm.Interfaces;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    public class CBCNavigationService : MvxNavigationService, ICustomNavigationService
    {
        public CBCNavigationService(IMvxNavigationCache navigationCache, IMvxViewModelLoader viewModelLoader)
            : base(navigationCache, viewModelLoader)
        {
        }

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null)
where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            // Passes the view model type as a Type so the base overload performs the navigation
            // and returns its result.
            return await Navigate<TParameter, TResult>(typeof(TViewModel), param, presentationBundle);
        }

        public Task<bool> CloseTo<TViewModel>(IMvxViewModel viewModel) where TViewModel : class, IMvxViewModel
        {
            // The hint carries both the current view model and the target type, and the view
            // dispatcher hands it to the presenter to act on.
            var popPresentationHint = new CloseToViewModelPresentationHint(viewModel, typeof(TViewModel));
            return base.ViewDispatcher.ChangePresentation(popPresentationHint);
        }
    }


}
