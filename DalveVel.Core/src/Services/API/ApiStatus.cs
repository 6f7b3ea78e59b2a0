/*
 * Defines the status and response types returned by account and data-sync calls, plus a mock
 * account provider that answers based on fixed e-mail addresses. ApiStatus carries only IsError,
 * and each subclass sets that flag in its constructor. Callers check the flag for success and use
 * a type check, such as `status is ApiStatusUserNotFound`, to pick a specific reaction.
 * ApiResponse pairs a status with an optional message, and its subclasses add the payload of user,
 * login and sync calls. MockAccountProvider implements IAccountProvider without network I/O, and
 * most of its calls wait three seconds before returning a canned response.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace DalveVel.Core.Services.API
{
    internal class ExceptionResponse  // Define this new class to prevent SerialisationException on 500 response when its not BasicErrorResponse
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Base of the status hierarchy. The setter is protected so only subclasses decide IsError, and
    /// every subclass here sets it only in its constructor, so the flag does not change after
    /// construction.
    /// </summary>
    public abstract class ApiStatus
    {
        public bool IsError { get; protected set; }
    }

    /// <summary>
    /// Generic failure status. DataSyncService also uses it as its default status and for caught
    /// exceptions, and both lead to the generic service-call alert.
    /// </summary>
    public class ApiStatusError : ApiStatus
    {
        public ApiStatusError() : base()
        {
            IsError = true;
        }
    }
    public class ApiStatusOk : ApiStatus
    {
        public ApiStatusOk() : base()
        {
            IsError = false;
        }
    }

    /// <summary>
    /// Error status that the mock returns from CreateAccountAsync and IsEmailAvailableAsync when
    /// the address is treated as registered.
    /// </summary>
    public class ApiStatusAlreadyExists : ApiStatus
    {
        public ApiStatusAlreadyExists() : base()
        {
            IsError = true;
        }
    }

    /// <summary>
    /// DataSyncService shows an alert for this status even during silent syncs, offering sign-out
    /// and a return to the welcome screen.
    /// </summary>
    public class ApiStatusUserNotFound : ApiStatus
    {
        public ApiStatusUserNotFound() : base()
        {
            IsError = true;
        }
    }
    /// <summary>
    /// Success status that the mock's IsAccountVerified returns for every user id.
    /// </summary>
    public class ApiStatusEmailVerified : ApiStatus
    {
        public ApiStatusEmailVerified() : base()
        {
            IsError = false;
        }
    }

    public class ApiStatusEmailNotVerified : ApiStatus
    {
        public ApiStatusEmailNotVerified() : base()
        {
            IsError = true;
        }
    }

    /// <summary>
    /// DataSyncService creates this status itself when the device reports no connection, before any
    /// request is sent.
    /// </summary>
    public class ApiStatusNoInternetConnection : ApiStatus
    {
        public ApiStatusNoInternetConnection() : base()
        {
            IsError = true;
        }
    }

    /// <summary>
    /// Error status that the mock returns for the locked test address on login and on account
    /// deletion.
    /// </summary>
    public class ApiAccountLocked : ApiStatus
    {
        public ApiAccountLocked() : base()
        {
            IsError = true;
        }
    }

    /// <summary>
    /// Non-error counterpart of ApiStatusAlreadyExists in the mock's IsEmailAvailableAsync.
    /// </summary>
    public class ApiStatusAvailable : ApiStatus
    {
        public ApiStatusAvailable() : base()
        {
            IsError = false;
        }
    }

    /// <summary>
    /// Error status that DataSyncService answers by offering to open the device's date and time
    /// settings.
    /// </summary>
    public class ApiStatusTimeMismatch : ApiStatus
    {
        public ApiStatusTimeMismatch() : base()
        {
            IsError = true;
        }
    }

    /// <summary>
    /// Common response shape. Callers branch on Status, while ErrorMessage is set only on some
    /// failure paths and stays null on the mock's success responses.
    /// </summary>
    public class ApiResponse
    {
        public string ErrorMessage { get; set; }
        public ApiStatus Status { get; set; }
    }
    /// <summary>
    /// The mock's CreateAccountAsync returns this type on success. UserId here is a Guid, whereas
    /// AuthenticateApiResponse carries it as a string.
    /// </summary>
    public class UserApiResponse : ApiResponse
    {
        public Guid UserId { get; set; }

        public string AccessPin { get; set; }
        public System.Collections.Generic.IList<UMS.Service> Services { get; set; }
    }
    public class AuthenticateApiResponse : ApiResponse
    {
        public System.Collections.Generic.IList<UMS.Service> Services { get; set; }

        public string AccessToken { get; set; }

        public string AccessPin { get; set; }

        public string UserId { get; set; }
    }

    /// <summary>
    /// Sync reply. Any of the record lists may be null, and DataSyncService treats a null list as
    /// empty. LastSyncSTN is stored as the user's TransactionNumber and sent back as LastSyncSTN on
    /// the next sync.
    /// </summary>
    public class DataSyncApiResponse : ApiResponse
    {
        public System.Collections.Generic.IList<DMS.Models.TestRecord> TestRecords { get; set; }
        public System.Collections.Generic.IList<DMS.Models.SymptomRecord> SymptomRecords { get; set; }
        public System.Collections.Generic.IList<DMS.Models.CycleSetupRecord> CycleSetupRecords { get; set; }
        public System.Collections.Generic.IList<DMS.Models.DeviceRecord> DeviceRecords { get; set; }
        public string UserId { get; set; }
        public int LastSyncSTN { get; set; }
    }

    /// <summary>
    /// Every method here ignores passwords and branches only on exact, case-sensitive comparisons
    /// of the e-mail text.
    /// </summary>
    public class MockAccountProvider : IAccountProvider
    {
        public async Task<ApiResponse> CreateAccountAsync(string email, string password)
        {
            await Task.Delay(3000).ConfigureAwait(false);
            // Only this address creates an account. The locked address is reported as already
            // existing, and any other address gets a server error.
            if (email == "new.user@test.example")
            {
                return new UserApiResponse()
                {
                    Status = new ApiStatusOk(),
                    UserId = Guid.Empty,
                    Services = new System.Collections.Generic.List<UMS.Service>()
                    {
                        new UMS.Service()
                        {
                            Name = "Datasync"
                        }
                    }
                };
            }
            else if (email == "locked.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusAlreadyExists(),
                    ErrorMessage = Localisation.CoreText.CT_Alert_EmailNotAvailable_Title
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
        }

        public async Task<AuthenticateApiResponse> LoginAsync(string email, string password)
        {
            await Task.Delay(3000).ConfigureAwait(false);
            // Any other address logs in with the same fixed user id and one Datasync service,
            // while AccessToken and AccessPin stay null.
            if (email == "locked.user@test.example")
            {
                return new AuthenticateApiResponse()
                {
                    Status = new ApiAccountLocked()
                };
            }
            return new AuthenticateApiResponse()
            {
                Status = new ApiStatusOk(),
                UserId = Guid.Empty.ToString(),
                Services = new System.Collections.Generic.List<UMS.Service>()
                    {
                        new UMS.Service()
                        {
                            Name = "Datasync"
                        }
                    },
            };
        }

        /// <summary>
        /// This method has no delay, so it returns at once, and only the taken address is reported
        /// as unavailable.
        /// </summary>
        public async Task<ApiResponse> IsEmailAvailableAsync(string email)
        {
            if (email == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusAlreadyExists()
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusAvailable()
                };
            }
        }

        public async Task<ApiResponse> SendPasswordResetAsync(string email)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            if (email == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusOk()
                };
            }
        }

        public async Task<ApiResponse> SendAccountActivationEmailAsync(string email)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            if (email == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusOk()
                };
            }
        }

        public async Task<ApiResponse> SendChangeEmailAsync(string oldEmail, string newEmail, string password)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            // The call fails only when both the old and new addresses are the taken address;
            // changing from it to any other address succeeds.
            if (oldEmail == "taken.user@test.example" && newEmail == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusOk()
                };
            }
        }

        /// <summary>
        /// Ignores userId and always reports the e-mail as verified.
        /// </summary>
        public async Task<ApiResponse> IsAccountVerified(Guid userId)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            return new ApiResponse()
            {
                Status = new ApiStatusEmailVerified()
            };
        }

        /// <summary>
        /// The checks run in order: the locked address gives ApiAccountLocked, the taken address
        /// gives a server error, and anything else succeeds.
        /// </summary>
        public async Task<ApiResponse> DeleteAccountAsync(string email, string password)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            if (email == "locked.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiAccountLocked()
                };
            }
            else if (email == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusOk()
                };
            }
        }

        /// <summary>
        /// Follows the same rule as SendPasswordResetAsync: only the taken address fails, and
        /// neither password is checked.
        /// </summary>
        public async Task<ApiResponse> SendUpdatePasswordAsync(string email, string newPassword, string oldPassword)
        {
            await Task.Delay(3000).ConfigureAwait(false);

            if (email == "taken.user@test.example")
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusError(),
                    ErrorMessage = "Server Error"
                };
            }
            else
            {
                return new ApiResponse()
                {
                    Status = new ApiStatusOk()
                };
            }
        }
    }
}
