/*
 * System-table row recording database and app version strings together with a timestamp.
 */
using System;
namespace DalveVel.Core.Models
{
    public class VersionManager : SystemData
    {
        public VersionManager()
        {
        }

        public DateTimeOffset Timestamp { get; set; }

        public string DatabaseVersion { get; set; }

        public string AppVersion { get; set; }
    }
}
