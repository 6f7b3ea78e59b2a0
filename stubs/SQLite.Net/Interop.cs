// Stand-in for SQLite.Net-PCL's SQLite.Net.Interop types and the SQLCipher Android platform class.
using System;

namespace SQLite.Net.Interop
{
    /// <summary>The platform a connection runs on; here it only carries the database key.</summary>
    public interface ISQLitePlatform
    {
        string Key { get; }
    }

    public enum CreateFlags
    {
        None = 0
    }

    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4
    }
}

namespace SQLite.Net.Platform.SQLCipher.XamarinAndroid
{
    /// <summary>Encrypted platform: every connection made on it is keyed with the given key ("" = no key).</summary>
    public class SQLitePlatformAndroid : SQLite.Net.Interop.ISQLitePlatform
    {
        public SQLitePlatformAndroid(string password)
        {
            Key = password;
        }

        public string Key { get; }
    }
}
