/*
 * One database migration step with a settable index and a database version string. ApplyChanges
 * returns a bool.
 */
namespace DalveVel.Core.Services.Database.DataMigrations
{
  public interface IDataMigration
  {
    bool ApplyChanges();
    int Index { get; set; }
    string DatabaseVersion { get; }
  }
}
