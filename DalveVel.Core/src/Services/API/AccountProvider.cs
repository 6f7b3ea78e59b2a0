/*
 * Wraps the user management service client for account operations: login, sign-up, email
 * availability, verification status, password reset and change, activation email, email change and
 * deletion. Each method builds a request, hashing credentials with a crypto service resolved from
 * the MvvmCross container, awaits the client, and maps the result with MapToApiResponse. Failures
 * inside the call are returned rather than thrown. An HTTP error body's Message becomes the
 * response Reason. Any other exception is logged to analytics and becomes the fixed Reason
 * "Unexpected error".
 */
namespace DalveVel.Core.Services.API
{
    using DalveVel.Core.ServiceKit;
    using System;
    using System.Threading.Tasks;
    using MvvmCross;
    using UMS;
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public class AccountProvider : IAccountProvider
    {
        /// <summary>
        /// Receives the exceptions caught by every method's outer handler.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Created once in the constructor and shared by all calls.
        /// </summary>
        private readonly IUserClient _umsClient;
        /// <summary>
        /// Supplies the service address and application for the client, phone details for sign-up,
        /// and the current user's access pin for deletion.
        /// </summary>
        private readonly IAppValues _appValues;

        /// <summary>
        /// IAppValues is resolved from the MvvmCross container here, not injected, so it must be
        /// registered before this provider is built. Its UserManagementService and Application
        /// values fix the client for the provider's lifetime. CreateAccountAsync resolves the
        /// environment from the container on each call.
        /// </summary>
        public AccountProvider(Core.Helpers.IEnvironment environment, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;

            _appValues = Mvx.IoCProvider.Resolve<IAppValues>();

            _umsClient = new UserClient(_appValues.UserManagementService, _appValues.Application);
        }

        /// <summary>
        /// Both email and password are sent as SHA-1 hashes. CreateAccountAsync, by contrast, sends
        /// the email as typed. Resolving the crypto service and hashing happen before the try
        /// blocks, so a failure there reaches the caller instead of becoming an "Unexpected error"
        /// response.
        /// </summary>
        public async Task<AuthenticateApiResponse> LoginAsync(string email, string password)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            var requestModel = new UMS.AuthenticateRequest()
            {
                Username = cryptoService.GenerateSHA1Hash(email),
                Password = cryptoService.GenerateSHA1Hash(password)
            };

            // The outer try catches anything the inner handler does not, including a failure to
            // parse the error body, logs it and returns a fixed Reason.
            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_AuthenticateUserAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    // HttpOperationException carries the raw response. Its body is read as JSON
                    // with a Message field, and that message becomes the Reason of an otherwise
                    // empty response before mapping.
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.AuthenticateResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// Only the password is hashed. The email goes as the plain Username, together with phone
        /// details from app values and a region.
        /// </summary>
        public async Task<ApiResponse> CreateAccountAsync(string email, string password)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            //region is used by backend service to direct data to the nearest DB instance.
            //during login, region isn't required. Setting it to hardcoded value instead of enforcing a breaking change
            //on the User Management Service - which is used by legacy app builds as well.

            var regionValue = Mvx.IoCProvider?.Resolve<Core.Helpers.IEnvironment>()?.ApiRegion;
            // The null-conditional chain yields null when there is no provider, no environment or
            // no ApiRegion, so each of those cases, and an empty region, falls back to this
            // literal.
            if (string.IsNullOrEmpty(regionValue)) regionValue = "north-europe";

            var requestModel = new UMS.UserRequest()
            {
                Password = cryptoService.GenerateSHA1Hash(password),
                Username = email,
                Phone = _appValues.GetPhoneDetails(),
                Region = regionValue
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_CreateAccountAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    // Only this method gives the error body its own fallback. If deserializing or
                    // reading Message throws, the bare catch swallows it and Reason becomes the
                    // status code and reason phrase, e.g. "BadRequest Bad Request", instead of
                    // "Unexpected error".
                    var responseContent = String.Empty;
                    try
                    {
                        responseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content).Message;
                    }
                    catch
                    {
                        responseContent = $"{httpOpException.Response.StatusCode} {httpOpException.Response.ReasonPhrase}";
                    }

                    return new UMS.UserResponse { Reason = responseContent }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                // Every method's last-resort branch builds an AuthenticateResponse with the same
                // "Unexpected error" Reason, whatever the operation.
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// The email is sent as a SHA-1 hash, in the same form LoginAsync sends as Username.
        /// </summary>
        public async Task<ApiResponse> IsEmailAvailableAsync(string email)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            var requestModel = new UMS.ValidateEmailRequest()
            {
                Username = cryptoService.GenerateSHA1Hash(email)
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_CheckEmailAvailabilityAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.ValidateEmailResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }


        /// <summary>
        /// Status is looked up by user id alone. No credential is sent, so no crypto service is
        /// resolved.
        /// </summary>
        public async Task<ApiResponse> IsAccountVerified(Guid userId)
        {
            var requestModel = new UMS.AccountStatusRequest()
            {
                UserId = userId
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_GetAccountStatusAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.AccountStatusResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }


        /// <summary>
        /// Unlike LoginAsync and IsEmailAvailableAsync, the email is sent as typed, not hashed.
        /// </summary>
        public async Task<ApiResponse> SendPasswordResetAsync(string email)
        {
            var requestModel = new UMS.ForgottenPasswordRequest()
            {
                Username = email
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_ForgottenPasswordAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.ForgottenPasswordResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// The email goes unhashed into the Email field. Errors follow the same two-level handling
        /// as the other methods.
        /// </summary>
        public async Task<ApiResponse> SendAccountActivationEmailAsync(string email)
        {
            var requestModel = new UMS.SendAccountActivationEmailRequest()
            {
                Email = email
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_SendAccountActivationEmailAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.SendAccountActivationEmailResponse() { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// Old and new emails are sent as typed. Only the password is hashed, as in
        /// CreateAccountAsync.
        /// </summary>
        public async Task<ApiResponse> SendChangeEmailAsync(string oldEmail, string newEmail, string password)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            var requestModel = new UMS.ChangeEmailRequest()
            {
                OldEmail = oldEmail,
                NewEmail = newEmail,
                Password = cryptoService.GenerateSHA1Hash(password)
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_ChangeEmailAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.ChangeEmailResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// The email and both passwords are hashed, the email in the same form LoginAsync uses.
        /// Note the parameter order: the new password comes before the old.
        /// </summary>
        public async Task<ApiResponse> SendUpdatePasswordAsync(string email, string newPassword, string oldPassword)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            var requestModel = new UMS.UpdatePasswordRequest()
            {
                Email = cryptoService.GenerateSHA1Hash(email),
                OldPassword = cryptoService.GenerateSHA1Hash(oldPassword),
                NewPassword = cryptoService.GenerateSHA1Hash(newPassword)
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_UpdatePasswordAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.UpdatePasswordResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }

        /// <summary>
        /// The access pin is read from app values' current user before the try, so a missing
        /// current user throws to the caller rather than returning a Reason. Username is the plain
        /// email and the password is hashed.
        /// </summary>
        public async Task<ApiResponse> DeleteAccountAsync(string email, string password)
        {
            var cryptoService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();

            var requestModel = new UMS.DeleteAccountRequest()
            {
                AccessPin = _appValues.CurrentUser.AccessPin,
                Username = email,
                Password = cryptoService.GenerateSHA1Hash(password)
            };

            try
            {
                try
                {
                    var umsResult = await _umsClient.Account_DeleteAccountAsync(requestModel);
                    return umsResult.MapToApiResponse();
                }
                catch (HttpOperationException httpOpException)
                {
                    var exceptionResponseContent = JsonConvert.DeserializeObject<ExceptionResponse>(httpOpException.Response.Content);
                    var message = exceptionResponseContent.Message;
                    return new UMS.DeleteAccountResponse { Reason = message }.MapToApiResponse();
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return new UMS.AuthenticateResponse { Reason = "Unexpected error" }.MapToApiResponse();
            }
        }
    }
}
