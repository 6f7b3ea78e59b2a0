using DalveVel.Core.Models;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Services.Database.Models
{
    // This is only created in DataMigrationVersionThreePointTwo but I've added it here for readability
    //
    // We use this table to store a flag indicating the user email address and password if the user pressed remember me
    // on the logon window.
    //
    // The table is synchronised with the remote data.
    //
    // Only one record per table.
    // Note it is a system value so it remains without the a User;

    public class VerificationInfo : Entity
    {
        public string Email { get; set; }

        /// <summary>
        /// The unique RecordId is what keeps the table to a single record.
        /// </summary>
        [Unique]
        public int RecordId { get; set; }

        public string Password { get; set; }
    }
}
