using System;

namespace DalveVel.Core.ServiceKit
{
    /// <summary>
    /// Identity of the app as sent to the servers: name, version, build, locale and language, and
    /// the access id and secret key the requests are signed with.
    /// </summary>
    public class ApplicationValues
    {
        public readonly string AppName;
        public readonly string Version;
        public readonly string Build;
        public readonly string Locale;
        public readonly string Language;
        public readonly Guid AccessId;
        public readonly Guid SecretKey;

        public ApplicationValues(string appName, string version, string build, string locale, string lang, Guid accessId, Guid secretKey)
        {
            AppName = appName;
            Version = version;
            Build = build;
            Locale = locale;
            Language = lang;
            AccessId = accessId;
            SecretKey = secretKey;
        }
    }
}
