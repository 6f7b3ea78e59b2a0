namespace UMS {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class UserResponse : BaseResponse {
        
        private System.Guid _userId;
        
        private System.Collections.Generic.List<Service> _services;
        
        private int _accessPin;
        
        private string _response;
        
        [Newtonsoft.Json.JsonPropertyAttribute("UserId", Required=Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.RequiredAttribute(AllowEmptyStrings=true)]
        public System.Guid UserId {
            get {
                return _userId;
            }
            set {
                if ((_userId != value)) {
                    _userId = value;
                    RaisePropertyChanged("UserId");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Services", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<Service> Services {
            get {
                return _services;
            }
            set {
                if ((ReferenceEquals(_services, value) != true)) {
                    _services = value;
                    RaisePropertyChanged("Services");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("AccessPin", Required=Newtonsoft.Json.Required.Always)]
        public int AccessPin {
            get {
                return _accessPin;
            }
            set {
                if ((_accessPin != value)) {
                    _accessPin = value;
                    RaisePropertyChanged("AccessPin");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Response", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Response {
            get {
                return _response;
            }
            set {
                if ((_response != value)) {
                    _response = value;
                    RaisePropertyChanged("Response");
                }
            }
        }
        
        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
        }
        
        public static UserResponse FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<UserResponse>(data);
        }
        
        public DalveVel.Core.Services.API.ApiResponse MapToApiResponse()
        {
            
            DalveVel.Core.Services.API.ApiStatus status;
            if (Result == "OK")
            {
                status = new DalveVel.Core.Services.API.ApiStatusOk();
            }
            else if(Reason == "TimeStamp out of range")
            {
                status = new DalveVel.Core.Services.API.ApiStatusTimeMismatch();
            }
            else
            {
                status = new DalveVel.Core.Services.API.ApiStatusError();
            }
            
            return new DalveVel.Core.Services.API.UserApiResponse
            {
                ErrorMessage = Reason,
                Status = status,
                UserId = UserId,
                AccessPin = AccessPin.ToString(),
                Services = Services
            };
        }
    }
}
