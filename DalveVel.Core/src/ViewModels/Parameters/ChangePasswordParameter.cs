/*
 * Carries one flag, FromStartup, for navigating to a password-change screen.
 */
namespace DalveVel.Core.ViewModels.Parameters
{
    public class ChangePasswordParameter
    {
        public bool FromStartup { get; set; }
    }
}
