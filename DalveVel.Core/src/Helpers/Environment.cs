using System;
using DalveVel.Core.Services;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Base of the server environments. The server address comes from the DALVEVEL_SERVER_URL
    /// setting; unset, a placeholder named after the environment stands. The web pages are
    /// addresses under the same base.
    /// </summary>
    public abstract class Environment : IEnvironment
    {
        private const string ServerUrlSetting = "DALVEVEL_SERVER_URL";
        private readonly IFileService _fileService;

        protected Environment(IFileService fileService)
        {
            _fileService = fileService;
        }

        public virtual string BaseUrl
        {
            get
            {
                var url = System.Environment.GetEnvironmentVariable(ServerUrlSetting);
                if (string.IsNullOrEmpty(url))
                {
                    url = $"https://{ToString()}.dalvevel.example/";
                }
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public virtual string HowToUseVideoUrl => BaseUrl + "video";
        public virtual string LeafletUrl => BaseUrl + "leaflet";
        public virtual string PurchaseHolderUrl => BaseUrl + "purchase";
        public virtual string SupportHelpUrl => BaseUrl + "help";
        public virtual string PrivacyPolicy => BaseUrl + "privacy";
        public virtual string QuestionsAndAnswersBluetooth => BaseUrl + "qanda/bluetooth";
        public virtual string QuestionsAndAnswersGeneral => BaseUrl + "qanda/general";
        public virtual string QuestionsAndAnswersHolder => BaseUrl + "qanda/holder";
        public virtual string Rating => BaseUrl + "rating";
        public virtual string TermsAndConditions => BaseUrl + "terms";

        /// <summary>
        /// No region of its own: the account calls then use their default region.
        /// </summary>
        public virtual string ApiRegion => null;
        public virtual string HostProject => "DalveVel";
        public virtual string DataManagerDatabaseName => _fileService.GetDocumentsLocation("") + "/DalveVelDataManager.sqlite";
        public virtual string DatabaseVersion => "1.0";
        public abstract string AppCenterId { get; }

        /// <summary>
        /// The environment's name, as shown in the version label.
        /// </summary>
        public abstract override string ToString();
    }
}
