namespace DalveVel.Core.Models
{
    public enum DeviceEnum
    {
        IOS = 0,
        Android,
        Analyser,
        Phone
    }
}
