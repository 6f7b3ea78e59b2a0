/*
 * Client contract for the data service: its address, JSON settings and credentials, and its three
 * operation groups.
 */
namespace DMS
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// REST API of the Data Management Service
    /// </summary>
    public partial interface IDataManagementService : System.IDisposable
    {
        System.Uri BaseUri { get; set; }

        /// <summary>
        /// DataSync writes request bodies with these settings and reads answers with
        /// DeserializationSettings.
        /// </summary>
        JsonSerializerSettings SerializationSettings { get; }

        JsonSerializerSettings DeserializationSettings { get; }

        ServiceClientCredentials Credentials { get; }

        IDataSync DataSync { get; }

        IHomeScreen HomeScreen { get; }

        IVersion Version { get; }
    }
}
