/*
 * Low-level account API. Every operation is asynchronous and returns an ApiResponse, except login,
 * which returns an AuthenticateApiResponse.
 */
using System;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.API
{
  public interface IAccountProvider
  {
    Task<AuthenticateApiResponse> LoginAsync(string email, string password);
    Task<ApiResponse> CreateAccountAsync(string email, string password);
		Task<ApiResponse> IsEmailAvailableAsync(string email);
    /// <summary>
    /// Unlike the other calls, this one identifies the account by a user Guid rather than by email.
    /// </summary>
    Task<ApiResponse> IsAccountVerified(Guid userId);
    Task<ApiResponse> SendPasswordResetAsync(string email);
    Task<ApiResponse> SendAccountActivationEmailAsync(string email);
    /// <summary>
    /// Takes the old email explicitly, whereas the IAccountService version does not.
    /// </summary>
    Task<ApiResponse> SendChangeEmailAsync(string oldEmail, string newEmail, string password);
    /// <summary>
    /// The new password comes before the old one in the parameter order.
    /// </summary>
    Task<ApiResponse> SendUpdatePasswordAsync(string email, string newPassword, string oldPassword);
    Task<ApiResponse> DeleteAccountAsync(string email, string password);
  }
}
