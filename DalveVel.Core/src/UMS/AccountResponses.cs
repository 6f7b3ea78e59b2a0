namespace UMS {
    
    
    // Responses of the Account operations; Result is "OK" on success, else Reason names the failure.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ValidateEmailResponse : BaseResponse {
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusAvailable();
            }
            else if (Reason == "AccountAlreadyExists")
            {
                status = new DalveVel.Core.Services.API.ApiStatusAlreadyExists();
            }
            else if (Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }

            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class AccountStatusResponse : BaseResponse {
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusEmailVerified();
            }
            else if (Reason == "UserNotActive")
            {
                status = new DalveVel.Core.Services.API.ApiStatusEmailNotVerified();
            }
            else if (Reason == "UserNotFound")
            {
                status = new DalveVel.Core.Services.API.ApiStatusUserNotFound();
            }
            else if (Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }

            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ChangeEmailResponse : BaseResponse {
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusOk();
            }
            else if (Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }

            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class UpdatePasswordResponse : BaseResponse {
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusOk();
            }
            else if (Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }

            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DeleteAccountResponse : BaseResponse {
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusOk();
            }
            else if (Reason == "AccountLocked")
            {
                status = new DalveVel.Core.Services.API.ApiAccountLocked();
            }
            else if (Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }

            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ActivateAccountResponse : BaseResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ChangePasswordResponse : BaseResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class UpdateEmailResponse : BaseResponse {
    }
}
