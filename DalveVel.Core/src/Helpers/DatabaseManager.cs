using System;
using System.Collections.Generic;
using System.Linq;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Database.DataMigrations;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ServiceKit;
using MvvmCross;
using MvvmCross.IoC;
using SQLite.Net;
using SQLite.Net.Interop;

namespace DalveVel.Core.Helpers
{
    public class DatabaseManager : IDatabaseManager
    {
        public static readonly string _sqlCipherLicenceKey = "YOUR_SQLCIPHER_LICENSE_KEY";

        #region Variables

        private readonly IEnvironment _environment;
        private readonly IFileService _fileService;
        private readonly ISQLitePlatform _sqLitePlatform;
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region IDatabaseManager

        public ISQLiteConnection UserDataConnection { get; private set; }

        public ISQLiteConnection SystemDataConnection { get; private set; }

        private void RegisterRespositories()
        {
            // Resolved once, when registration runs, and captured by the SyncRepository factories
            // below. The factories run on first resolve and read the connection properties then;
            // VersionManager uses the system connection, all others the user connection.
            var appValues = Mvx.IoCProvider.Resolve<IAppValues>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<VersionManager>>(() => new Repository<VersionManager>(SystemDataConnection));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<DataModel>>(() => new Repository<DataModel>(UserDataConnection));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<UserRecord>>(() => new Repository<UserRecord>(UserDataConnection));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<ServiceRecord>>(() => new Repository<ServiceRecord>(UserDataConnection));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<CycleSetupRecord>>(() => new SyncRepository<CycleSetupRecord>(UserDataConnection, appValues));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<TestRecord>>(() => new SyncRepository<TestRecord>(UserDataConnection, appValues));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<SymptomRecord>>(() => new SyncRepository<SymptomRecord>(UserDataConnection, appValues));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<DeviceRecord>>(() => new SyncRepository<DeviceRecord>(UserDataConnection, appValues));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<TestReminderRecord>>(() => new Repository<TestReminderRecord>(UserDataConnection));
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRepository<AttemptedConnections>>(() => new Repository<AttemptedConnections>(UserDataConnection));
        }

        /// <summary>
        /// RegisterMigrations must come before the Resolve below, which needs that registration.
        /// Clearing first keeps a repeat call from failing, since Dictionary.Add throws on a key
        /// that is already present.
        /// </summary>
        public void AddMigrations()
        {
            RegisterMigrations();
            RegisterRespositories();
            _migrations.Clear();
            _migrations.Add(VersionConstants.VersionOnePointZero, Mvx.IoCProvider.Resolve<DataMigrationVersionOnePointZero>());
        }

        /// <summary>
        /// Static so it can be called without a manager; the migration is a lazy singleton, so each
        /// resolve returns the same instance.
        /// </summary>
        public static void RegisterMigrations()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<DataMigrationVersionOnePointZero, DataMigrationVersionOnePointZero>();
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Keyed by database version string; each value's Index is its step number in
        /// PerformMigrationSteps. Empty until AddMigrations runs.
        /// </summary>
        private readonly IDictionary<string, IDataMigration> _migrations = new Dictionary<string, IDataMigration>();

        #endregion


        #region Constructors

        /// <summary>
        /// Validation runs before the connections are opened, so a corrupt file is deleted before
        /// the long-lived connections use its path.
        /// </summary>
        public DatabaseManager(
            IEnvironment environment,
            IFileService fileService,
            ISQLitePlatform platform,
            IAnalyticsService analyticsService)
        {
            _environment = environment;
            _fileService = fileService;
            _sqLitePlatform = platform;
            _analyticsService = analyticsService;

            ValidateDataManagerDatabase();
            ValidateUserDatabase();
            SystemDataConnection = CreateSystemDataConnection();
            UserDataConnection = CreateUserDataConnection();
        }

        private CustomSQLiteConnection CreateSystemDataConnection()
        {
            var conn = new CustomSQLiteConnection(_sqLitePlatform, GetDatabasePath(false));

            conn.ExecuteScalar<int>("PRAGMA cipher_license = '" + _sqlCipherLicenceKey + "';");
            return conn;
        }

        private CustomSQLiteConnection CreateUserDataConnection()
        {
            var conn = new CustomSQLiteConnection(_sqLitePlatform, GetDatabasePath());

            conn.ExecuteScalar<int>("PRAGMA cipher_license = '" + _sqlCipherLicenceKey + "';");
            return conn;
        }

        /// <summary>
        /// Maps a version string to its migration's Index. Any version without a registered
        /// migration maps to step 1, and so does every version while the map is still empty.
        /// </summary>
        private int GetMigrationStep(string currentDbVersion)
        {
            if (_migrations.ContainsKey(currentDbVersion))
            {
                return _migrations[currentDbVersion].Index;
            }

            return 1;
        }

        /// <summary>
        /// A system database without a VersionManager table counts as version one point zero;
        /// otherwise the DatabaseVersion of the table's first row is the stored version.
        /// </summary>
        private string GetVersionFromDatabase()
        {
            string version;
            var systemDbHasVersionTable = SystemDataConnection.GetTableInfo("VersionManager").Any();

            if (!systemDbHasVersionTable)
            {
                return VersionConstants.VersionOnePointZero;
            }

            version = SystemDataConnection.Table<VersionManager>().FirstOrDefault().DatabaseVersion;
            return version;
        }

        /// <summary>
        /// Runs each step from startMigrationStep to endMigrationStep inclusive, in order, using
        /// the migration whose Index equals the step. With start 1 and end 1 one migration runs; if
        /// start is greater than end the loop does nothing and both empty transactions commit,
        /// returning true. A false from ApplyChanges ends the loop, the steps already applied are
        /// still committed, and the method returns false.
        /// </summary>
        private bool PerformMigrationSteps(int startMigrationStep, int endMigrationStep)
        {
            bool success = true;
            try
            {
                SystemDataConnection.BeginTransaction();

                try
                {
                    UserDataConnection.BeginTransaction();

                    for (var step = startMigrationStep; step <= endMigrationStep; step++)
                    {
                        var mToExecute = _migrations.Values
                            .OrderBy(m => m.Index)
                            .FirstOrDefault(m => m.Index == step);

                        success = success && mToExecute.ApplyChanges();

                        if (!success)
                        {
                            break;
                        }

                        // Only the first row is read and written, so a single row holds the
                        // current version; after each step it takes that migration's
                        // DatabaseVersion.
                        var versionManager = SystemDataConnection.Table<VersionManager>().FirstOrDefault();
                        if (versionManager == null)
                        {
                            var versionMgr = new VersionManager
                            {
                                AppVersion = VersionConstants.VersionOnePointZeroPointZero,
                                DatabaseVersion = VersionConstants.VersionOnePointZero,
                                Timestamp = DateTime.UtcNow
                            };
                            SystemDataConnection.Insert(versionMgr);
                        }
                        else
                        {
                            versionManager.DatabaseVersion = mToExecute.DatabaseVersion;
                            SystemDataConnection.Update(versionManager);
                        }
                    }

                    // The user commit comes before the system commit; if it throws, the catch
                    // below rolls back both.
                    UserDataConnection.Commit();
                }

                catch (System.Exception excp)
                {
                    _analyticsService.Error(excp);
                    // Both transactions are rolled back here, because returning false skips the
                    // system commit.
                    UserDataConnection.Rollback();
                    SystemDataConnection.Rollback();
                    return false;
                }

                SystemDataConnection.Commit();
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                success = false;
                SystemDataConnection.Rollback();
            }

            return success;
        }

        /// <summary>
        /// The end step comes from currentVersion; the start step is 1 unless the system database
        /// file exists, in which case it comes from the version stored there. For example, a stored
        /// version with no registered migration also starts at step 1. AddMigrations runs first
        /// because GetMigrationStep reads the map it fills.
        /// </summary>
        public bool CheckForUpdates(string currentVersion)
        {
            AddMigrations();

            var startMigrationStep = 1;
            var endMigrationStep = GetMigrationStep(currentVersion);
            if (DataManagerDatabaseExists)
            {
                var currentDbVersion = GetVersionFromDatabase();
                startMigrationStep = GetMigrationStep(currentDbVersion);
            }

            return PerformMigrationSteps(startMigrationStep, endMigrationStep);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The system path is returned as the environment gives it; the user path is the documents
        /// location with a fixed file name appended after a forward slash.
        /// </summary>
        private string GetDatabasePath(bool isUserData = true)
        {
            if (!isUserData)
            {
                return _environment.DataManagerDatabaseName;
            }

            var localPath = _fileService.GetDocumentsLocation("");
            return localPath + "/DalveVelReal.sqlite";
        }

        private bool GetDatabaseExists(bool isUserData = true)
        {
            var path = GetDatabasePath(isUserData);
            return _fileService.FileExists(path);
        }

        private bool DataManagerDatabaseExists
        {
            get { return GetDatabaseExists(false); }
        }

        private bool UserDatabaseExists
        {
            get { return GetDatabaseExists(); }
        }

        #endregion

        /// <summary>
        /// Opens a throwaway connection and asks for the table info of a table named dummy only to
        /// make SQLite read the file. A SQLiteException deletes the file and logs System database
        /// corruption; other exception types are not caught and leave the constructor. The using
        /// block has already disposed the probe connection when the catch runs.
        /// </summary>
        private void ValidateDataManagerDatabase()
        {
            // Don't try and create the connection if the DB doesn't exist
            if (!DataManagerDatabaseExists)
            {
                return;
            }

            try
            {
                using (var conn = CreateSystemDataConnection())
                {
                    conn.GetTableInfo("dummy");
                }
            }
            catch (SQLiteException ex)
            {
                _fileService.DeleteFile(GetDatabasePath(false));
                _analyticsService.Error(ex);
                _analyticsService.Log("DatabaseCorruption", new Dictionary<string, string> { ["Type"] = "System" });
            }
        }

        /// <summary>
        /// Same probe as ValidateDataManagerDatabase, for the user database file, logged with Type
        /// User.
        /// </summary>
        private void ValidateUserDatabase()
        {
            // Don't try and create the connection if the DB doesn't exist
            if (!UserDatabaseExists)
            {
                return;
            }

            try
            {
                using (var conn = CreateUserDataConnection())
                {
                    conn.GetTableInfo("dummy");
                }
            }
            catch (SQLiteException ex)
            {
                _fileService.DeleteFile(GetDatabasePath());
                _analyticsService.Error(ex);
                _analyticsService.Log("DatabaseCorruption", new Dictionary<string, string> { ["Type"] = "User" });
            }
        }
    }
}
