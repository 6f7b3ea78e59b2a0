namespace DalveVel.Core.Mvvm
{
    public static class CoreExtensions
    {
        /// <summary>
        /// Returns a float for graphics APIs; 180.0 degrees gives about 3.1415927.
        /// </summary>
        public static float DegreesToRadians(this double degrees) { return (float)(degrees * System.Math.PI / 180.0); }

        /// <summary>
        /// Whether both dates fall on the same calendar day; the time of day is ignored.
        /// </summary>
        public static bool IsSameDay(System.DateTime date, System.DateTime other) { return date.Date == other.Date; }
    }
}
