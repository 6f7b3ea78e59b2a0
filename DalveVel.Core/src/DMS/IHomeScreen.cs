namespace DMS
{
    /// <summary>
    /// HomeScreen operations (none is called by the app).
    /// </summary>
    public partial interface IHomeScreen
    {
    }
}
