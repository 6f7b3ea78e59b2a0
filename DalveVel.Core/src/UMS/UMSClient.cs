namespace UMS
{
    using System = global::System;

    /// <summary>
    /// The client which communicates with user endpoints
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IUserClient : IUserClientExtensions
    {
        /// <summary>
        /// Warms up the WebAPI and any dependent services
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task Account_WarmUpAsync();

        /// <summary>
        /// Warms up the WebAPI and any dependent services
        /// </summary>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        void Account_WarmUp();

        /// <summary>
        /// Warms up the WebAPI and any dependent services
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task Account_WarmUpAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UserResponse> Account_CreateAccountAsync(UserRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        UserResponse Account_CreateAccount(UserRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UserResponse> Account_CreateAccountAsync(UserRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<SendAccountActivationEmailResponse> Account_SendAccountActivationEmailAsync(SendAccountActivationEmailRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        SendAccountActivationEmailResponse Account_SendAccountActivationEmail(SendAccountActivationEmailRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<SendAccountActivationEmailResponse> Account_SendAccountActivationEmailAsync(SendAccountActivationEmailRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<AuthenticateResponse> Account_AuthenticateUserAsync(AuthenticateRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        AuthenticateResponse Account_AuthenticateUser(AuthenticateRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<AuthenticateResponse> Account_AuthenticateUserAsync(AuthenticateRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ForgottenPasswordResponse> Account_ForgottenPasswordAsync(ForgottenPasswordRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        ForgottenPasswordResponse Account_ForgottenPassword(ForgottenPasswordRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ForgottenPasswordResponse> Account_ForgottenPasswordAsync(ForgottenPasswordRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ValidateEmailResponse> Account_CheckEmailAvailabilityAsync(ValidateEmailRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        ValidateEmailResponse Account_CheckEmailAvailability(ValidateEmailRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ValidateEmailResponse> Account_CheckEmailAvailabilityAsync(ValidateEmailRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountStatusResponse> Account_GetAccountStatusAsync(AccountStatusRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        AccountStatusResponse Account_GetAccountStatus(AccountStatusRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<AccountStatusResponse> Account_GetAccountStatusAsync(AccountStatusRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivateAccountResponse> Account_ActivateAccountAsync(ActivateAccountRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        ActivateAccountResponse Account_ActivateAccount(ActivateAccountRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivateAccountResponse> Account_ActivateAccountAsync(ActivateAccountRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ChangePasswordResponse> Account_ChangePasswordAsync(ChangePasswordRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        ChangePasswordResponse Account_ChangePassword(ChangePasswordRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ChangePasswordResponse> Account_ChangePasswordAsync(ChangePasswordRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ChangeEmailResponse> Account_ChangeEmailAsync(ChangeEmailRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        ChangeEmailResponse Account_ChangeEmail(ChangeEmailRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<ChangeEmailResponse> Account_ChangeEmailAsync(ChangeEmailRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdateEmailResponse> Account_UpdateEmailAsync(UpdateEmailRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        UpdateEmailResponse Account_UpdateEmail(UpdateEmailRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdateEmailResponse> Account_UpdateEmailAsync(UpdateEmailRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdatePasswordResponse> Account_UpdatePasswordAsync(UpdatePasswordRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        UpdatePasswordResponse Account_UpdatePassword(UpdatePasswordRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdatePasswordResponse> Account_UpdatePasswordAsync(UpdatePasswordRequest request, System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<DeleteAccountResponse> Account_DeleteAccountAsync(DeleteAccountRequest request);

        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        DeleteAccountResponse Account_DeleteAccount(DeleteAccountRequest request);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<DeleteAccountResponse> Account_DeleteAccountAsync(DeleteAccountRequest request, System.Threading.CancellationToken cancellationToken);
    }

    public interface IUserClientExtensions
    {
        void Initialize(DalveVel.Core.ServiceKit.ServiceValues service, DalveVel.Core.ServiceKit.ApplicationValues application, string accessToken);
    }

    /// <summary>
    /// Client to manage versioning of the User Management Service
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IVersionClient
    {
        /// <summary>
        /// Warms up the WebAPI and any dependent services
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task Version_WarmUpAsync();

        /// <summary>
        /// Warms up the WebAPI and any dependent services
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task Version_WarmUpAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get's the Version number of the web app. Because the version object is dynamic we cannot return it.Instead, a string object is returned and can be deserialised when required
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<string> Version_GetVersionAsync();

        /// <summary>
        /// Get's the Version number of the web app. Because the version object is dynamic we cannot return it.Instead, a string object is returned and can be deserialised when required
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<string> Version_GetVersionAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<VersionInfo> Version_GetVersionInfoAsync();

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<VersionInfo> Version_GetVersionInfoAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get's the service Status true/false
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<bool> Version_GetStatusAsync();

        /// <summary>
        /// Get's the service Status true/false
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<bool> Version_GetStatusAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<StatusInfo> Version_GetStatusInfoAsync();

        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<StatusInfo> Version_GetStatusInfoAsync(System.Threading.CancellationToken cancellationToken);
    }
}
