namespace DalveVel.Core.ServiceKit
{
    /// <summary>
    /// App-wide static values, imported with using static where needed.
    /// </summary>
    public static class AppValues
    {
    }
}
