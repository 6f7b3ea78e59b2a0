using System;

namespace DalveVel.Core.Models
{
    /// <summary>
    /// Record ids start with the user id, like the device record's. A test's id ends with the
    /// reader's tick, so the same test read twice keeps its id; the others get a new Guid.
    /// </summary>
    public static class RecordIdExtensions
    {
        public static string GenerateCycleSetupId(this CycleSetupRecord record, string userId) => userId + Guid.NewGuid().ToString("N");

        public static string GenerateSymptomId(this SymptomRecord record, string userId) => userId + Guid.NewGuid().ToString("N");

        public static string GenerateTestId(this TestRecord record, string userId, long tick) => userId + tick;
    }
}
