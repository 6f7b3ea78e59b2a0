/*
 * Contract for a settable NavigationParameters property.
 */
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Mvvm
{
    public interface INavigationParameters
    {
        NavigationParameters NavigationParameters { get; set; }
    }
}
