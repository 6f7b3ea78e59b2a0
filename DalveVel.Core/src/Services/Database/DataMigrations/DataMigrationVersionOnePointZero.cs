using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Database.Models;
using SQLite.Net;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;
using System;

namespace DalveVel.Core.Services.Database.DataMigrations
{
    /// <summary>
    /// The first migration, which creates every table. SQLite.Net's CreateTable creates a missing
    /// table and adds missing columns to an existing one, so running it again is harmless.
    /// </summary>
    public class DataMigrationVersionOnePointZero : DataMigration
    {
        public DataMigrationVersionOnePointZero(IDatabaseManager dbManager) : base(dbManager)
        {
            DatabaseVersion = VersionConstants.VersionOnePointZero;
            Index = 1; // This is the first migration. All installations use this file.
        }

        /// <summary>
        /// This version creates the full database structures
        ///
        /// This method can be called multiple time and therefore should
        /// allow for column additions to an already created database.
        /// </summary>
        /// <returns>true if successfull</returns>
        private bool DoApplyChanges()
        {
            // Any failure is reported as false rather than thrown. Tables created before the
            // failure remain in place.
            bool result = true;

            try
            {
                // V1 tables
                SystemDataConnection.CreateTable<VersionManager>();
                // User tables go on the user connection and VersionManager goes on the system
                // connection, so the two databases must both be open.
                UserDataConnection.CreateTable<DeviceRecord>();
                UserDataConnection.CreateTable<UserRecord>();
                UserDataConnection.CreateTable<TestReminderRecord>();
                UserDataConnection.CreateTable<TestRecord>();
                UserDataConnection.CreateTable<ServiceRecord>();
                UserDataConnection.CreateTable<PopupFlags>();
                UserDataConnection.CreateTable<NewCyclePreferences>();
                UserDataConnection.CreateTable<AttemptedConnections>();

                // V2 tables;
                UserDataConnection.CreateTable<CycleSetupRecord>();
                UserDataConnection.CreateTable<CycleSegment>();
                UserDataConnection.CreateTable<SymptomRecord>();
                UserDataConnection.CreateTable<DayRecord>();
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public override bool ApplyChanges()
        {
            return DoApplyChanges();
        }
    }
}
