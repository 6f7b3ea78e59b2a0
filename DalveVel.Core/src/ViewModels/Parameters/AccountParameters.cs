/*
 * Carries a username and password from the terms screen to account activation.
 */
namespace DalveVel.Core.ViewModels.Parameters
{
    public class AccountParameters
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
