/*
 * Declares a factory that builds a typed MvvmCross fluent binding set for a view and the view
 * model it binds to.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface IBindingSetFactory
    {
        MvxFluentBindingDescriptionSetEx<TView, TViewModel> BindingSet<TView, TViewModel>(TView owner)
        where TView : class, IMvxBindingContextOwner
        where TViewModel : IMvxViewModel;
    }
}
