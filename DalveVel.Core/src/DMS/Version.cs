namespace DMS
{
    using Microsoft.Rest;

    /// <summary>
    /// Version operations (none is called by the app).
    /// </summary>
    public partial class Version : IServiceOperations<DataManagementService>, IVersion
    {
        public Version(DataManagementService client)
        {
            if (client == null)
            {
                throw new System.ArgumentNullException("client");
            }
            Client = client;
        }

        public DataManagementService Client { get; private set; }
    }
}
