/*
 * Holds converter names as plain strings, each equal to its own field name; the fields are static
 * but not readonly, so they can be reassigned.
 */
namespace AltaTra.Connect.Core.Helpers
{
    public static class MvxConverters
    {
        public static string NativeColor = "NativeColor";
        public static string Visibility = "Visibility";
        public static string InvertedVisibility = "InvertedVisibility";
        public static string PasswordStrengthToHintText = "PasswordStrengthToHintText";
        public static string PasswordStrengthToColor = "PasswordStrengthToColor";
    }
}
