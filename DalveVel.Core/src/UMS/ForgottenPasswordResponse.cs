namespace UMS {
    using System.ComponentModel.DataAnnotations;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ForgottenPasswordResponse : BaseResponse {
        
        private string _response;
        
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
        
        public static ForgottenPasswordResponse FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ForgottenPasswordResponse>(data);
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
            
            return new DalveVel.Core.Services.API.ApiResponse
            {
                ErrorMessage = Reason,
                Status = status
            };
        }
    }
}
