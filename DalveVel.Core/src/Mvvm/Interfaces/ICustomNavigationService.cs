/*
 * Extends the MvvmCross navigation service with closing back to a view model type and with typed
 * navigation that awaits a result.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface ICustomNavigationService : IMvxNavigationService
    {
        Task<bool> CloseTo<TViewModel>(IMvxViewModel viewModel) where TViewModel : class, IMvxViewModel;
        /// <summary>
        /// The presentation bundle defaults to null, so callers can leave it out.
        /// </summary>
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter, TResult>;
    }
}
