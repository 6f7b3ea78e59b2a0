/*
 * SQLite base for system tables, redeclaring Id with primary-key and auto-increment attributes,
 * using fully qualified names.
 */
namespace DalveVel.Core.Models
{
    public class SystemData : BaseEntity
    {
        [SQLite.Net.Attributes.PrimaryKeyAttribute, SQLite.Net.Attributes.AutoIncrementAttribute]
        public new int Id { get; set; }
    }
}
