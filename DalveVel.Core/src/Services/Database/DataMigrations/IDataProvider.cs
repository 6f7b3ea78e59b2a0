/*
 * Base contract for data providers, exposing a SQLite.Net connection.
 */
using SQLite.Net;

namespace DalveVel.Core.Services.Database.DataMigrations
{
  public interface IDataProvider
  {
    ISQLiteConnection Connection { get; }
  }
}
