namespace DalveVel.Core.Services
{
    /// <summary>
    /// Keyed-hash service the platforms register beside the plain hash service.
    /// </summary>
    public abstract class BaseKeyedHashCryptographyService
    {
    }
}
