namespace DalveVel.Core.ServiceKit
{
    /// <summary>
    /// Values of the host the app runs in, kept by IAppValues.Host.
    /// </summary>
    public class HostValues
    {
    }
}
