/*
 * Version strings used as named constants for version comparisons.
 */
namespace DalveVel.Core.Models
{
    public static class VersionConstants
    {
        public static string VersionOnePointZero = "1.0";

        public static string VersionOnePointZeroPointZero = "1.0.0";
    }
}
