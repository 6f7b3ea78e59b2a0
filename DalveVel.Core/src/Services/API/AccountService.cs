/*
 * Runs each account operation against the remote account provider using the same wrapper: begin a
 * background task, check connectivity, call the provider, turn the response status into alerts or
 * a jump to the date and time settings, and end the task in a finally block. A successful account
 * creation or login also writes the returned user record and its regional service records to local
 * storage through the user and regional service abstractions. Most methods return a bool and show
 * their own alerts. LoginAsync and DeleteAccountAsync instead return an ApiStatus, so the caller
 * decides what to show.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Database.Models;
using Newtonsoft.Json;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Helpers;
using MvvmCross;

namespace DalveVel.Core.Services.API
{
    public class AccountService : IAccountService
    {
        private readonly IAccountProvider _accountProvider;
        private readonly IAlertService _alertService;
        private readonly IBackgroundingService _backgroundingService;
        private readonly IConnectivity _connectivity;
        private readonly IUserService _userService;
        private readonly IRegionalServices _regionalServices;
        private readonly IMvxMessenger _messenger;
        private readonly IWebLauncher _webLauncher;
        private readonly IAppValues _appValues;
        private readonly ILauncher _launcher;

        /// <summary>
        /// Stores the injected dependencies without null checks, so a missing dependency only fails
        /// when a method first uses it.
        /// </summary>
        public AccountService(IAccountProvider provider, IAlertService alertService, IBackgroundingService backgroundingService, IConnectivity connectivity, IUserService userService, IRegionalServices regionalServices, IMvxMessenger messenger, IWebLauncher webLauncher, IAppValues appValues, ILauncher launcher)
        {
            _accountProvider = provider;
            _alertService = alertService;
            _backgroundingService = backgroundingService;
            _connectivity = connectivity;
            _userService = userService;
            _regionalServices = regionalServices;
            _messenger = messenger;
            _webLauncher = webLauncher;
            _appValues = appValues;
            _launcher = launcher;
        }

        /// <summary>
        /// Shared offline alert with a single Close button. Every public method except LoginAsync
        /// shows it before returning early.
        /// </summary>
        private Task ShowNoInternetError()
        {
            return _alertService.Show(CoreText.CT_Alert_Common_InternetConnectionError_Title, CoreText.CT_Alert_Common_InternetConnectionError_Caption, CoreText.CT_Alert_Common_Close_Button, "", false, false);
        }

        /// <summary>
        /// Returns false when offline or when the provider reports an error. Otherwise it returns
        /// the local user store's result, so a successful remote registration can still yield false
        /// if storing the user fails.
        /// </summary>
        public async Task<bool> CreateAccountAsync(string email, string password)
        {
            // Starts at 0 so the finally block has a value to pass to EndTask even if BeginTask
            // throws.
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    // Returns before the provider is called, so nothing is sent or stored while
                    // offline.
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Attempt to create account
                var result = await _accountProvider.CreateAccountAsync(email, password).ConfigureAwait(false);

                // Check for error response
                if (result.Status.IsError)
                {
                    // Show error
                    var choice = await _alertService.Show(CoreText.CT_Alert_ServiceCall_Error_Title, CoreText.CT_Alert_ServiceCall_Error_Caption, new[] { CoreText.CT_Alert_Common_Help_Button, CoreText.CT_Alert_Common_Close_Button }, "").ConfigureAwait(false);

                    // Show help?
                    if (choice == 0)
                    {
                        // Index 0 is the Help button in the array passed to Show above. Choosing
                        // Close, or any other index, just falls through to the return below.
                        _webLauncher.ShowContactHelpline();
                    }
                }
                else if (result is UserApiResponse registerResult)
                {
                    // Take details and create new user and record and store
                    var newUser = new UserRecord(email, password, registerResult.UserId.ToString(), Convert.ToInt32(registerResult.AccessPin));
                    // Each service in the response is stored under newUser.UserId, which is the
                    // response's UserId converted to a string. The services are created before the
                    // user record itself is stored.
                    foreach (var resultService in registerResult.Services)
                        _regionalServices.CreateService(new ServiceRecord(resultService, newUser.UserId));

                    // Success depends on the local store as well as the remote call.
                    return _userService.CreateNewUser(newUser);
                }

                // Reached with false after an error, or with true when a non-error response is not
                // a UserApiResponse. In that second case no user or services are stored.
                return !result.Status.IsError;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Shows no alerts. Being offline returns ApiStatusNoInternetConnection without calling the
        /// provider, and specific error messages are mapped to dedicated status types below.
        /// </summary>
        public async Task<ApiStatus> LoginAsync(string email, string password)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    return new ApiStatusNoInternetConnection();
                }

                // Attempt login
                var result = await _accountProvider.LoginAsync(email, password).ConfigureAwait(false);

                // Check for success
                if (result.Status is ApiStatusOk)
                {
                    // Do we have a matching user in the database?
                    var user = _userService.GetUser(result.UserId);
                    // A missing user and a stored user whose TransactionNumber is 0 are both
                    // replaced by a fresh record built from the login response. Reassigning user
                    // ensures the token and flag updates below apply to that new record.
                    if ((user == null) || 
                        (user.TransactionNumber == 0))
                    {
                        // Create them
                        var newUser = new UserRecord(email, password, result.UserId, Convert.ToInt32(result.AccessPin));
                        user = newUser;

                        // store them
                        _userService.CreateNewUser(newUser);
                    }

                    // Update this user
                    user.AccessToken = result.AccessToken;
                    // LoggedIn and PasswordBreached are integer flags. The password is saved as
                    // entered, so the stored credentials match the ones that just succeeded.
                    user.LoggedIn = 1;
                    user.Password = password;
                    user.PasswordBreached = 0;

                    // Existing services are looked up by user.UserId. New ones below are created
                    // with result.UserId, which is the same id unless the stored record differs.
                    var currentServices = _regionalServices.GetServicesForUser(user.UserId);
                    foreach (var resultService in result.Services)
                    {
                        // Services are matched only by Name, and the first match wins. For
                        // example, if A and B are stored and the response lists A and C, then A is
                        // updated, C is created, and B is left untouched rather than removed.
                        var service = currentServices.FirstOrDefault(s => s.Name == resultService.Name);
                        if (service == null)
                        {
                            // Create
                            service = new ServiceRecord(resultService, result.UserId);
                            _regionalServices.CreateService(service);
                        }
                        else
                        {
                            // Update
                            service.Region = resultService.Region;
                            service.Url = resultService.Url;
                            _regionalServices.UpdateService(service);
                        }
                    }
                    // The user is saved only after all of its services have been created or
                    // updated.
                    _userService.UpdateUser(user);
                }

                // Phone time set incorrectly?
                if (result.ErrorMessage == "TimeStamp out of range")
                {
                    return new ApiStatusTimeMismatch();
                }

                if (result.ErrorMessage == "AccountLocked")
                {
                    return new ApiAccountLocked();
                }

                return result.Status;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Returns true only for ApiStatusAvailable. Every other status returns false, after one of
        /// the alerts below where a branch matches.
        /// </summary>
        public async Task<bool> IsEmailAvailableAsync(string email)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Attempt 
                var result = await _accountProvider.IsEmailAvailableAsync(email).ConfigureAwait(false);

                // Phone time set incorrectly?
                if (result.Status is ApiStatusTimeMismatch)
                {
                    // A false answer from this two-button alert opens the DateAndTime settings
                    // page. Any other answer just closes the alert.
                    if (!await _alertService.Show("", CoreText.CT_Alert_PhoneTimeMismatch_Caption, CoreText.CT_Alert_Common_Close_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
                    {
                        await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                    }
                }
                // Check for success
                else if (result.Status is ApiStatusAlreadyExists)
                {
                    await _alertService.Show(CoreText.CT_Alert_EmailNotAvailable_Title, CoreText.CT_Alert_EmailNotAvailable_Caption, CoreText.CT_Alert_Common_Close_Button, "", false, false).ConfigureAwait(false);
                }
                else if (result.Status is ApiStatusError)
                {
                    // Show error
                    var choice = await _alertService.Show(CoreText.CT_Alert_ServiceCall_Error_Title, CoreText.CT_Alert_ServiceCall_Error_Caption, new[] { CoreText.CT_Alert_Common_Help_Button, CoreText.CT_Alert_Common_Close_Button }, "").ConfigureAwait(false);

                    // Show help?
                    if (choice == 0)
                        _webLauncher.ShowContactHelpline();
                }
                // A time mismatch, a taken address, an error, or any other unlisted status all
                // produce false here.
                return result.Status is ApiStatusAvailable;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Returns true whenever the device is online, whatever the provider replies. Every status
        /// other than a time mismatch, errors included, gets the same sent confirmation alert.
        /// </summary>
        public async Task<bool> SendPasswordResetAsync(string email)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Attempt 
                var result = await _accountProvider.SendPasswordResetAsync(email).ConfigureAwait(false);

                // Phone time set incorrectly?
                if (result.Status is ApiStatusTimeMismatch)
                {
                    // Same time-mismatch handling as the other calls, but with an Ok button in
                    // place of Close.
                    if (!await _alertService.Show("", CoreText.CT_Alert_PhoneTimeMismatch_Caption, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
                    {
                        await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                    }
                }
                else 
                {
                    // A generic email sent alert
                    await _alertService.Show(CoreText.CT_Alert_EmailSendConfirmation_Title, CoreText.CT_Alert_EmailSendConfirmation_Caption, CoreText.CT_Alert_Common_Ok_Button, "", false, false).ConfigureAwait(false);
                }
                return true;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// On success it shows the sent confirmation and returns true straight away. Otherwise it
        /// shows the mismatch or error alert and returns the negated IsError flag.
        /// </summary>
        public async Task<bool> SendAccountActivationEmailAsync(string email)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Attempt 
                var result = await _accountProvider.SendAccountActivationEmailAsync(email).ConfigureAwait(false);

                // Phone time set incorrectly?
                if (result.Status is ApiStatusTimeMismatch)
                {
                    if (!await _alertService.Show("", CoreText.CT_Alert_PhoneTimeMismatch_Caption, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
                    {
                        await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                    }
                }
                else if (result.Status is ApiStatusError)
                {
                    // Specific error to this api call
                    var choice = await _alertService.Show(CoreText.CT_Alert_ServiceCall_Error_Title, CoreText.CT_Alert_ServiceCall_Error_Caption, new[] { CoreText.CT_Alert_Common_Help_Button, CoreText.CT_Alert_Common_Close_Button }, "").ConfigureAwait(false);

                    // Show help?
                    if (choice == 0)
                    {
                        _webLauncher.ShowContactHelpline();
                    }
                }
                else
                {
                    // A generic email sent alert
                    await _alertService.Show(CoreText.CT_Alert_EmailSendConfirmation_Title, CoreText.CT_Alert_EmailSendConfirmation_Caption, CoreText.CT_Alert_Common_Close_Button, "", false, false).ConfigureAwait(false);
                    // Early return, so the final return below is only reached after a time
                    // mismatch or an error status.
                    return true;
                }
                // After a time mismatch the result depends on whether that status reports IsError.
                return !result.Status.IsError;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Sends the request using the current user's stored email as the old address. It therefore
        /// needs a signed-in user in app values as well as a connection.
        /// </summary>
        public async Task<bool> SendChangeEmailAsync(string newEmail, string password)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Get previous email
                var preferences = _appValues.CurrentUser;
                // Returns false with no alert when there is no current user, after the
                // connectivity check has already passed.
                if (preferences == null)
                    return false;

                var currentEmail = preferences.EmailAddress;

                // Attempt 
                var result = await _accountProvider.SendChangeEmailAsync(currentEmail, newEmail, password).ConfigureAwait(false);

                // Phone time set incorrectly?
                if (result.Status is ApiStatusTimeMismatch)
                {
                    if (!await _alertService.Show("", CoreText.CT_Alert_PhoneTimeMismatch_Caption, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
                    {
                        await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                    }
                }
                else if (result.Status is ApiStatusError)
                {
                    // An exact "AccountAlreadyExists" message shows the same email-not-available
                    // alert as IsEmailAvailableAsync. Any other error falls back to the generic
                    // error alert with its Help option.
                    if (result.ErrorMessage == "AccountAlreadyExists")
                    {
                        await _alertService.Show(CoreText.CT_Alert_EmailNotAvailable_Title, CoreText.CT_Alert_EmailNotAvailable_Caption, CoreText.CT_Alert_Common_Close_Button, "", false, false).ConfigureAwait(false);
                    }
                    else
                    {
                        // Generic error
                        var choice = await _alertService.Show(CoreText.CT_Alert_ServiceCall_Error_Title, CoreText.CT_Alert_ServiceCall_Error_Caption, new[] { CoreText.CT_Alert_Common_Help_Button, CoreText.CT_Alert_Common_Close_Button }, "").ConfigureAwait(false);

                        // Show help?
                        if (choice == 0)
                        {
                            _webLauncher.ShowContactHelpline();
                        }
                    }
                }
                return !result.Status.IsError;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// On success it shows the password-changed alert and then logs the user out, so the next
        /// sign-in must use the new password.
        /// </summary>
        public async Task<bool> SendUpdatePasswordAsync(string email, string newPassword, string oldPassword)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return false;
                }

                // Attempt 
                var result = await _accountProvider.SendUpdatePasswordAsync(email, newPassword, oldPassword).ConfigureAwait(false);

                // Phone time set incorrectly?
                if (result.Status is ApiStatusTimeMismatch)
                {
                    if (!await _alertService.Show("", CoreText.CT_Alert_PhoneTimeMismatch_Caption, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
                    {
                        await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
                    }
                }
                else if (result.Status is ApiStatusError)
                {
                    // Specific error to this api call
                    var choice = await _alertService.Show(CoreText.CT_Alert_ServiceCall_Error_Title, CoreText.CT_Alert_ServiceCall_Error_Caption, new[] { CoreText.CT_Alert_Common_Help_Button, CoreText.CT_Alert_Common_Close_Button }, "").ConfigureAwait(false);

                    // Show help?
                    if (choice == 0)
                    {
                        _webLauncher.ShowContactHelpline();
                    }
                }
                else
                {
                    // Password changed alert
                    await _alertService.Show(CoreText.CT_Alert_ChangePassword_Title, CoreText.CT_Alert_ChangePassword_Caption, CoreText.CT_Alert_Common_SignIn_Button, "", false, false).ConfigureAwait(false);

                    // Force a logout at this point
                    await _userService.Logout().ConfigureAwait(false);
                }
                return !result.Status.IsError;
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }

        /// <summary>
        /// Returns fresh status instances rather than the provider's own. Anything other than Ok or
        /// AccountLocked collapses to ApiStatusError, and being offline shows the alert and also
        /// returns ApiStatusNoInternetConnection.
        /// </summary>
        public async Task<ApiStatus> DeleteAccountAsync(string email, string password)
        {
            var taskId = 0;
            try
            {
                // Start indicator
                taskId = _backgroundingService.BeginTask();

                // Check internet connection
                if (!_connectivity.IsConnected)
                {
                    await ShowNoInternetError().ConfigureAwait(false);
                    return new ApiStatusNoInternetConnection();
                }

                // Attempt deletion of account
                var response = await _accountProvider.DeleteAccountAsync(email, password).ConfigureAwait(false);

                // Check for success
                if (response.Status is ApiStatusOk)
                {
                    return new ApiStatusOk();
                }

                if (response.Status is ApiAccountLocked)
                {
                    return new ApiAccountLocked();
                }

                // Otherwise general error
                return new ApiStatusError();
            }
            finally
            {
                // End indicator
                _backgroundingService.EndTask(taskId);
            }
        }
    }
}
