/*
 * SQLite entity holding an email and password pair, keyed by a unique integer RecordId.
 */
using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
    public class VerificationInfo : Entity
    {
        public string email { get; set; }

        [Unique]
        public int RecordId { get; set; }

        public string password { get; set; }

        public VerificationInfo()
        {
        }
    }
}
