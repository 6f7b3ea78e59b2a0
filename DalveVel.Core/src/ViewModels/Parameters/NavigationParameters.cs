/*
 * Base class whose two flags record whether a screen was opened from the menu or from home.
 */
namespace DalveVel.Core.ViewModels.Parameters
{
    public class NavigationParameters
    {
        public bool FromMenu { get; set; }
        public bool FromHome { get; set; }
    }
}
