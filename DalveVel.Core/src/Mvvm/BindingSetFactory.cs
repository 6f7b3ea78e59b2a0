/*
 * Creates extended fluent binding sets for a view and its view model, behind an interface so
 * binders can be given another factory.
 */
using DalveVel.Core.Mvvm.Interfaces;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    public class BindingSetFactory : IBindingSetFactory
    {
        public MvxFluentBindingDescriptionSetEx<TView, TViewModel> BindingSet<TView, TViewModel>(TView owner) where TView : class, IMvxBindingContextOwner where TViewModel : IMvxViewModel
        {
            return new MvxFluentBindingDescriptionSetEx<TView, TViewModel>(owner);
        }
    }
}
