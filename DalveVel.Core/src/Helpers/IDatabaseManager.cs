/*
 * Exposes SQLite connections for user data and system data, plus an update check that takes a
 * version string.
 */
using SQLite.Net;

namespace DalveVel.Core.Helpers
{
    public interface IDatabaseManager
    {
        ISQLiteConnection UserDataConnection { get; }
        ISQLiteConnection SystemDataConnection { get; }

        bool CheckForUpdates(string currentVersion);
    }
}
