/*
 * Contract for getting and setting HolderNavigationParameters.
 */
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Mvvm
{
    public interface IHolderNavigationParameters
    {
        HolderNavigationParameters NavigationParameters { get; set; }
    }
}
