/*
 * Base entity types for SQLite.Net tables: Entity hides BaseEntity's Id with a new property
 * carrying primary-key and auto-increment attributes, and adds an indexed soft-delete flag.
 */
using DalveVel.Core.Services.Algorithm;
using DMS.Models;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }

    public class Entity : BaseEntity
    {
        [PrimaryKeyAttribute, AutoIncrementAttribute]
        public new int Id { get; set; }

        [IndexedAttribute]
        public bool IsDeleted { get; set; }
    }
}
