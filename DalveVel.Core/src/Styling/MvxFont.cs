namespace DalveVel.Core.Styling
{
    /// <summary>
    /// A font as the shared code describes it; IMvxNativeFont turns it into the platform's font.
    /// </summary>
    public class MvxFont
    {
    }
}
