/*
 * Exposes each user account operation as typed calls. Every operation has three overloads. The
 * overload without a token passes CancellationToken.None to the overload with a token. The
 * synchronous one blocks on the async one. The one with a token hands the operation name and
 * response type to PostAsync. PostAsync serializes the request to JSON, posts it to the relative
 * path api/Account/{operation} on the HttpClient that Initialize last built, and throws
 * HttpOperationException for a non-success status. On success it deserializes the body into the
 * response type. HttpClient rejects a relative request URI unless it has a BaseAddress, so these
 * calls depend on the client built in Initialize having one.
 */
namespace UMS
{
    using System = global::System;
    using DalveVel.Core.ServiceKit;
    using Microsoft.Rest;

    /// <summary>
    /// The client which communicates with the user endpoints (POST api/Account/{operation}); a
    /// non-success answer is thrown as an HttpOperationException carrying the response body.
    /// </summary>
    public class UserClient : IUserClient
    {
        /// <summary>
        /// Replaced on every Initialize call. Each request uses whichever client is stored at the
        /// moment PostAsync reaches SendAsync.
        /// </summary>
        private System.Net.Http.HttpClient _httpClient;

        /// <summary>
        /// Starts with a null access token. To attach a token to later calls, call Initialize again
        /// with that token.
        /// </summary>
        public UserClient(ServiceValues service, ApplicationValues application)
        {
            Initialize(service, application, null);
        }

        /// <summary>
        /// Public so callers can rebuild the client after construction, for example with an access
        /// token. Each call builds a new SecureHttpClient over a fresh HttpClientHandler from the
        /// given service and application values.
        /// </summary>
        public void Initialize(ServiceValues service, ApplicationValues application, string accessToken)
        {
            _httpClient = new SecureHttpClient(service, application, accessToken, new System.Net.Http.HttpClientHandler());
        }

        /// <summary>
        /// Every operation is a POST, and the operation name becomes the last path segment:
        /// "CreateAccount" posts to "api/Account/CreateAccount". TResponse decides how the body is
        /// read; see the return at the end of this method.
        /// </summary>
        private async System.Threading.Tasks.Task<TResponse> PostAsync<TResponse>(string operation, object request, System.Threading.CancellationToken cancellationToken)
        {
            var httpRequest = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, "api/Account/" + operation);
            // A null request, as WarmUp passes, sends no body at all rather than the JSON text
            // "null".
            if (request != null)
                httpRequest.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            using (var httpResponse = await _httpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false))
            {
                // The body is read before the status check so that a failure can carry it in the
                // exception.
                var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The message holds the numeric status, so a 404 from CreateAccount reads
                    // "Operation CreateAccount returned status code '404'". The response wrapper
                    // keeps the body text so callers can inspect what the server sent. No response
                    // object is returned on failure, so callers must catch this exception rather
                    // than check a result.
                    throw new HttpOperationException($"Operation {operation} returned status code '{(int)httpResponse.StatusCode}'")
                    {
                        Request = new HttpRequestMessageWrapper(httpRequest, null),
                        Response = new HttpResponseMessageWrapper(httpResponse, content)
                    };
                }
                // Passing object as TResponse means the caller expects no result, as WarmUp does.
                // It returns null without parsing, so an empty or non-JSON body does not fail. Any
                // other type is parsed from the body with Newtonsoft's default settings.
                return typeof(TResponse) == typeof(object) ? default(TResponse) : Newtonsoft.Json.JsonConvert.DeserializeObject<TResponse>(content);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the task ends. GetAwaiter().GetResult() rethrows the
        /// original exception, such as HttpOperationException, instead of wrapping it in an
        /// AggregateException as Task.Result would. The ConfigureAwait(false) awaits in PostAsync
        /// do not resume on the caller's synchronization context, so blocking here does not wait on
        /// a continuation that needs this thread.
        /// </summary>
        private static T Wait<T>(System.Threading.Tasks.Task<T> task) => task.GetAwaiter().GetResult();

        public System.Threading.Tasks.Task Account_WarmUpAsync() => Account_WarmUpAsync(System.Threading.CancellationToken.None);
        /// <summary>
        /// WarmUp returns a Task with no result, so it cannot use Wait&lt;T&gt; and blocks with
        /// GetAwaiter().GetResult() directly.
        /// </summary>
        public void Account_WarmUp() => Account_WarmUpAsync().GetAwaiter().GetResult();
        /// <summary>
        /// Posts no body and asks for object, so the response body is ignored and only a
        /// non-success status has any effect.
        /// </summary>
        public System.Threading.Tasks.Task Account_WarmUpAsync(System.Threading.CancellationToken cancellationToken) => PostAsync<object>("WarmUp", null, cancellationToken);

        /// <summary>
        /// The remaining operations repeat this pattern: the token-less async overload, the
        /// blocking overload through Wait, then the async overload with a token that names the
        /// endpoint and response type for PostAsync.
        /// </summary>
        public System.Threading.Tasks.Task<UserResponse> Account_CreateAccountAsync(UserRequest request) => Account_CreateAccountAsync(request, System.Threading.CancellationToken.None);
        public UserResponse Account_CreateAccount(UserRequest request) => Wait(Account_CreateAccountAsync(request));
        public System.Threading.Tasks.Task<UserResponse> Account_CreateAccountAsync(UserRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<UserResponse>("CreateAccount", request, cancellationToken);

        public System.Threading.Tasks.Task<SendAccountActivationEmailResponse> Account_SendAccountActivationEmailAsync(SendAccountActivationEmailRequest request) => Account_SendAccountActivationEmailAsync(request, System.Threading.CancellationToken.None);
        public SendAccountActivationEmailResponse Account_SendAccountActivationEmail(SendAccountActivationEmailRequest request) => Wait(Account_SendAccountActivationEmailAsync(request));
        public System.Threading.Tasks.Task<SendAccountActivationEmailResponse> Account_SendAccountActivationEmailAsync(SendAccountActivationEmailRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<SendAccountActivationEmailResponse>("SendAccountActivationEmail", request, cancellationToken);

        public System.Threading.Tasks.Task<AuthenticateResponse> Account_AuthenticateUserAsync(AuthenticateRequest request) => Account_AuthenticateUserAsync(request, System.Threading.CancellationToken.None);
        public AuthenticateResponse Account_AuthenticateUser(AuthenticateRequest request) => Wait(Account_AuthenticateUserAsync(request));
        public System.Threading.Tasks.Task<AuthenticateResponse> Account_AuthenticateUserAsync(AuthenticateRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<AuthenticateResponse>("AuthenticateUser", request, cancellationToken);

        public System.Threading.Tasks.Task<ForgottenPasswordResponse> Account_ForgottenPasswordAsync(ForgottenPasswordRequest request) => Account_ForgottenPasswordAsync(request, System.Threading.CancellationToken.None);
        public ForgottenPasswordResponse Account_ForgottenPassword(ForgottenPasswordRequest request) => Wait(Account_ForgottenPasswordAsync(request));
        public System.Threading.Tasks.Task<ForgottenPasswordResponse> Account_ForgottenPasswordAsync(ForgottenPasswordRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<ForgottenPasswordResponse>("ForgottenPassword", request, cancellationToken);

        /// <summary>
        /// The endpoint name follows the method name, CheckEmailAvailability, not the request
        /// type's name, ValidateEmailRequest.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateEmailResponse> Account_CheckEmailAvailabilityAsync(ValidateEmailRequest request) => Account_CheckEmailAvailabilityAsync(request, System.Threading.CancellationToken.None);
        public ValidateEmailResponse Account_CheckEmailAvailability(ValidateEmailRequest request) => Wait(Account_CheckEmailAvailabilityAsync(request));
        public System.Threading.Tasks.Task<ValidateEmailResponse> Account_CheckEmailAvailabilityAsync(ValidateEmailRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<ValidateEmailResponse>("CheckEmailAvailability", request, cancellationToken);

        public System.Threading.Tasks.Task<AccountStatusResponse> Account_GetAccountStatusAsync(AccountStatusRequest request) => Account_GetAccountStatusAsync(request, System.Threading.CancellationToken.None);
        public AccountStatusResponse Account_GetAccountStatus(AccountStatusRequest request) => Wait(Account_GetAccountStatusAsync(request));
        public System.Threading.Tasks.Task<AccountStatusResponse> Account_GetAccountStatusAsync(AccountStatusRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<AccountStatusResponse>("GetAccountStatus", request, cancellationToken);

        public System.Threading.Tasks.Task<ActivateAccountResponse> Account_ActivateAccountAsync(ActivateAccountRequest request) => Account_ActivateAccountAsync(request, System.Threading.CancellationToken.None);
        public ActivateAccountResponse Account_ActivateAccount(ActivateAccountRequest request) => Wait(Account_ActivateAccountAsync(request));
        public System.Threading.Tasks.Task<ActivateAccountResponse> Account_ActivateAccountAsync(ActivateAccountRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<ActivateAccountResponse>("ActivateAccount", request, cancellationToken);

        public System.Threading.Tasks.Task<ChangePasswordResponse> Account_ChangePasswordAsync(ChangePasswordRequest request) => Account_ChangePasswordAsync(request, System.Threading.CancellationToken.None);
        public ChangePasswordResponse Account_ChangePassword(ChangePasswordRequest request) => Wait(Account_ChangePasswordAsync(request));
        public System.Threading.Tasks.Task<ChangePasswordResponse> Account_ChangePasswordAsync(ChangePasswordRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<ChangePasswordResponse>("ChangePassword", request, cancellationToken);

        public System.Threading.Tasks.Task<ChangeEmailResponse> Account_ChangeEmailAsync(ChangeEmailRequest request) => Account_ChangeEmailAsync(request, System.Threading.CancellationToken.None);
        public ChangeEmailResponse Account_ChangeEmail(ChangeEmailRequest request) => Wait(Account_ChangeEmailAsync(request));
        public System.Threading.Tasks.Task<ChangeEmailResponse> Account_ChangeEmailAsync(ChangeEmailRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<ChangeEmailResponse>("ChangeEmail", request, cancellationToken);

        public System.Threading.Tasks.Task<UpdateEmailResponse> Account_UpdateEmailAsync(UpdateEmailRequest request) => Account_UpdateEmailAsync(request, System.Threading.CancellationToken.None);
        public UpdateEmailResponse Account_UpdateEmail(UpdateEmailRequest request) => Wait(Account_UpdateEmailAsync(request));
        public System.Threading.Tasks.Task<UpdateEmailResponse> Account_UpdateEmailAsync(UpdateEmailRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<UpdateEmailResponse>("UpdateEmail", request, cancellationToken);

        public System.Threading.Tasks.Task<UpdatePasswordResponse> Account_UpdatePasswordAsync(UpdatePasswordRequest request) => Account_UpdatePasswordAsync(request, System.Threading.CancellationToken.None);
        public UpdatePasswordResponse Account_UpdatePassword(UpdatePasswordRequest request) => Wait(Account_UpdatePasswordAsync(request));
        public System.Threading.Tasks.Task<UpdatePasswordResponse> Account_UpdatePasswordAsync(UpdatePasswordRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<UpdatePasswordResponse>("UpdatePassword", request, cancellationToken);

        /// <summary>
        /// As with every operation here, a refused deletion surfaces as an HttpOperationException,
        /// and a DeleteAccountResponse is only returned after a success status.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteAccountResponse> Account_DeleteAccountAsync(DeleteAccountRequest request) => Account_DeleteAccountAsync(request, System.Threading.CancellationToken.None);
        public DeleteAccountResponse Account_DeleteAccount(DeleteAccountRequest request) => Wait(Account_DeleteAccountAsync(request));
        public System.Threading.Tasks.Task<DeleteAccountResponse> Account_DeleteAccountAsync(DeleteAccountRequest request, System.Threading.CancellationToken cancellationToken) => PostAsync<DeleteAccountResponse>("DeleteAccount", request, cancellationToken);
    }
}
