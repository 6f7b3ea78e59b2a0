using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace DalveVel.Core.Mvvm
{
    /// <summary>
    /// Keeps a view model's navigation parameters in its saved-state bundle, as JSON under the
    /// view model's type name. Only FromMenu and FromHome are kept; discovered holders are not.
    /// </summary>
    public static class NavigationParametersExtensions
    {
        private static string Key(object viewModel) => viewModel.GetType().Name + "NavigationParameters";

        public static void SaveNavigationParametersToBundle(this INavigationParameters viewModel, IMvxBundle bundle)
        {
            Save(viewModel, viewModel.NavigationParameters, bundle);
        }

        public static NavigationParameters ReloadNavigationParametersFromBundle(this INavigationParameters viewModel, IMvxBundle state)
        {
            return Reload<NavigationParameters>(viewModel, state);
        }

        public static void SaveHolderNavigationParametersToBundle(this IHolderNavigationParameters viewModel, IMvxBundle bundle)
        {
            Save(viewModel, viewModel.NavigationParameters, bundle);
        }

        public static HolderNavigationParameters ReloadHolderNavigationParametersFromBundle(this IHolderNavigationParameters viewModel, IMvxBundle state)
        {
            return Reload<HolderNavigationParameters>(viewModel, state);
        }

        private static void Save(object viewModel, NavigationParameters parameters, IMvxBundle bundle)
        {
            if (parameters == null)
                return;
            bundle.Data[Key(viewModel)] = JsonConvert.SerializeObject(new NavigationParameters { FromMenu = parameters.FromMenu, FromHome = parameters.FromHome });
        }

        private static T Reload<T>(object viewModel, IMvxBundle state) where T : NavigationParameters
        {
            return state.Data.TryGetValue(Key(viewModel), out var json) ? JsonConvert.DeserializeObject<T>(json) : null;
        }
    }
}
