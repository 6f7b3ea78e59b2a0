namespace DalveVel.Core.Models
{
    /// <summary>
    /// Shared enumerations, imported with using static.
    /// </summary>
    public static class Enumerations
    {
    }
}
