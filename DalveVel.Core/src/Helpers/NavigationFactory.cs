using System;
using System.Collections.Generic;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Maps a requesting type (the app start or a view model) to the strategy registered for it in
    /// the container. A subclass of a mapped view model gets the strategy of its base, e.g. the menu
    /// variant of the last-period screen. Types with no strategy, or whose strategy is not
    /// registered on this platform, get null.
    /// </summary>
    public class NavigationFactory : INavigationFactory
    {
        private static readonly Dictionary<Type, Type> StrategyTypes = new Dictionary<Type, Type>
        {
            { typeof(ConnectAppStart), typeof(NavigationStartStrategy) },
            { typeof(LoginViewModel), typeof(NavigateFromLoginStrategy) },
            { typeof(LastPeriodViewModel), typeof(NavigateFromLastPeriodStrategy) },
            { typeof(AddDataViewModel), typeof(NavigateFromAddDataStrategy) },
        };

        public INavigationStrategy CreateStrategy(Type type)
        {
            for (var requester = type; requester != null; requester = requester.BaseType)
            {
                if (StrategyTypes.TryGetValue(requester, out var strategyType))
                {
                    return Mvx.IoCProvider.CanResolve(strategyType)
                        ? Mvx.IoCProvider.Resolve(strategyType) as INavigationStrategy
                        : null;
                }
            }

            return null;
        }

        public INavigationStrategy<TParameters> CreateStrategy<TViewModel, TParameters>()
            where TViewModel : IMvxViewModel where TParameters : class
        {
            return CreateStrategy(typeof(TViewModel)) as INavigationStrategy<TParameters>;
        }
    }
}
