namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// The one lock every database transaction of the app runs under.
    /// </summary>
    public static class TransactionLock
    {
        public static readonly object Lock = new object();
    }
}
