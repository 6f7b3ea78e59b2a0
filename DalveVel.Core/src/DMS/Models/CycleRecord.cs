namespace DMS.Models
{
    /// <summary>
    /// A cycle of the home screen data (not read by the app).
    /// </summary>
    public class CycleRecord
    {
        public CycleRecord()
        {
        }
    }
}
