namespace DMS
{
    /// <summary>
    /// Version operations (none is called by the app).
    /// </summary>
    public partial interface IVersion
    {
    }
}
