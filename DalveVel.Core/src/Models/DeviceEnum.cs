namespace DalveVel.Core.Models
{
    public enum DeviceEnum
    {
        IOS = 0,
        Android,
        // The Android app's own Setup sets this; the code's Android-only menus and popups take it as Android.
        Analyser = Android,
        Phone
    }
}
