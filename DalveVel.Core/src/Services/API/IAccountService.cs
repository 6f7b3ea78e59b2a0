/*
 * Higher-level account contract that reduces most responses to a bool and returns ApiStatus only
 * for login and deletion.
 */
using System.Threading.Tasks;

namespace DalveVel.Core.Services.API
{
  public interface IAccountService
  {
		Task<bool> IsEmailAvailableAsync(string email);
		Task<ApiStatus> LoginAsync(string email, string password);
    Task<bool> CreateAccountAsync(string email, string password);
    Task<bool> SendPasswordResetAsync(string email);
    Task<bool> SendAccountActivationEmailAsync(string email);
    /// <summary>
    /// There is no old-email parameter here, unlike the provider call.
    /// </summary>
    Task<bool> SendChangeEmailAsync(string newEmail, string password);
    Task<bool> SendUpdatePasswordAsync(string email, string newPassword, string oldPassword);
    Task<ApiStatus> DeleteAccountAsync(string email, string password);
  }
}
