/*
 * Maps a record with a string key in SQLite column RecordId, deletion and modification flags, and
 * an owner id; new records get a GUID key.
 */
using System;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
    public class SyncEntity : BaseEntity
    {
        [PrimaryKey, Column("RecordId")]
        public string Id { get; set; }

        [Indexed]
        public bool IsDeleted { get; set; }

        public bool IsModified { get; set; }

        public string UserId { get; set; }

        public SyncEntity()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Takes an existing key as given, with no check for null or duplicates.
        /// </summary>
        public SyncEntity(string recordId)
        {
            Id = recordId;
        }
    }
}
