namespace DalveVel.Core.Mvvm
{
    public static class CoreExtensions
    {
        /// <summary>
        /// Returns a float for graphics APIs; 180.0 degrees gives about 3.1415927.
        /// </summary>
        public static float DegreesToRadians(this double degrees) { return (float)(degrees * System.Math.PI / 180.0); }
    }
}
