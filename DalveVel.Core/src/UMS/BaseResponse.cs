namespace UMS {
    using System;
    using System.ComponentModel;
    
    
    /// <summary>
    /// Common part of every UMS response: Result is "OK" on success, otherwise Reason says why.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class BaseResponse : INotifyPropertyChanged {
        
        private string _result;
        
        private string _reason;
        
        [Newtonsoft.Json.JsonPropertyAttribute("Result", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Result {
            get {
                return _result;
            }
            set {
                if ((_result != value)) {
                    _result = value;
                    RaisePropertyChanged("Result");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Reason", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Reason {
            get {
                return _reason;
            }
            set {
                if ((_reason != value)) {
                    _reason = value;
                    RaisePropertyChanged("Reason");
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
