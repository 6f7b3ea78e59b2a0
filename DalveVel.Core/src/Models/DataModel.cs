/*
 * Empty SQLite entity that adds nothing to Entity's auto-increment Id and IsDeleted columns.
 */
using DalveVel.Core.Helpers;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
  public class DataModel : Entity
  {
    public DataModel()
    {
    }
  }
}
