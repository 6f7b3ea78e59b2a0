namespace DalveVel.Core.Services.Database.Models
{
    /// <summary>
    /// Values of the int yes/no columns of UserRecord (LoggedIn, PasswordBreached).
    /// </summary>
    public static class YesNoEnum
    {
        public const int No = 0;
        public const int Yes = 1;
    }
}
