/*
 * Adds a TORNERIADevice to the shared navigation flags for the next screen.
 */
using DalveVel.Core.Models;

namespace DalveVel.Core.ViewModels.Parameters
{
    public class DeviceParameters : NavigationParameters
    {
        public TORNERIADevice Device { get; set; }
    }
}
