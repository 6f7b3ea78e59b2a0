/*
 * Creates navigation strategies either from a runtime type or from a view model type paired with a
 * class parameter type.
 */
using System;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Helpers
{
    public interface INavigationFactory
    {
        INavigationStrategy CreateStrategy(Type type);
        INavigationStrategy<TParameters> CreateStrategy<TViewModel, TParameters>() where TViewModel : IMvxViewModel where TParameters : class;
    }
}
