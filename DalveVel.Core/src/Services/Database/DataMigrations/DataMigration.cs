using DalveVel.Core.Helpers;
using SQLite.Net;
using System;

namespace DalveVel.Core.Services.Database.DataMigrations
{
    public abstract class DataMigration : IDataMigration
    {
        /// <summary>
        /// Reference to prevent null exception due to disposing
        /// </summary>
        private WeakReference weakSystemConnection;

        private WeakReference weakUserConnection;

        /// <summary>
        /// The index of the migration
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Database version this migration will apply. Must contain the major.minor version notation and nothing else
        /// </summary>
        /// <value>The database version.</value>
        public string DatabaseVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Apply the changes.
        /// </summary>
        /// <returns>true if successfull</returns>
        /// <throws>Exceptions should be caught</throws>
        public abstract bool ApplyChanges();

        /// <summary>
        /// Gets the system data connection.
        /// </summary>
        protected ISQLiteConnection SystemDataConnection
        {
            get
            {
                // Returns null once the connection has been collected, so callers can get a
                // NullReferenceException here. The migration's catch turns that into a false
                // result.
                if (weakSystemConnection == null || !weakSystemConnection.IsAlive)
                {
                    return null;
                }

                return weakSystemConnection.Target as ISQLiteConnection;
            }
        }

        /// <summary>
        /// Gets the user data connection.
        /// </summary>
        protected ISQLiteConnection UserDataConnection
        {
            get
            {
                if (weakUserConnection == null || !weakUserConnection.IsAlive)
                {
                    return null;
                }

                return weakUserConnection.Target as ISQLiteConnection;
            }
        }

        public DataMigration(IDatabaseManager dbManager)
        {
            // Only weak references are kept, so a migration does not keep the manager's
            // connections alive.
            weakUserConnection = new WeakReference(dbManager.UserDataConnection);
            weakSystemConnection = new WeakReference(dbManager.SystemDataConnection);
        }
    }
}
