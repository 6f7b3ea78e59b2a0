namespace DMS
{
    using Microsoft.Rest;

    /// <summary>
    /// HomeScreen operations (none is called by the app).
    /// </summary>
    public partial class HomeScreen : IServiceOperations<DataManagementService>, IHomeScreen
    {
        public HomeScreen(DataManagementService client)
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
