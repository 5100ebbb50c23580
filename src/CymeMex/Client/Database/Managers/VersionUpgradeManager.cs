/*
 * Upgrades the local SQLite schema step by step, tracking the schema number in a one-column table,
 * DBMetadata. UpdateDatabase first reads the stored number, creating the table with version 1 when
 * it is absent. It then runs a chain of if blocks in order; each block changes the schema and
 * raises version, so the next block runs in the same call and an older database climbs through
 * every later step. At the end version must equal DatabaseManagerBehavior.LatestDatabaseVersion,
 * or the method throws, and the final number is written. The nested Table and DBMetadata classes
 * map the rows these queries read.
 */
using System;
using SimpleSQL;
using CymeMex.Utilities.Shared;

namespace CymeMex.Client.Database.Managers
{
    public class VersionUpgradeManager
    {
        public SimpleSQLManager SQLDelegate;

        public VersionUpgradeManager()
        {
        }

        public void UpdateDatabase()
        {
            var table = "DBMetadata";

            int? version = null;

            // Lists table names from SQLite's catalog to test whether DBMetadata exists.
            var selectMetadataTableQuery = "SELECT name FROM sqlite_master WHERE type = 'table'";
            var existingTables = SQLDelegate.Query<Table>(selectMetadataTableQuery);

            var hasMetadataTable = false;
            foreach (var t in existingTables)
            {
                if (t.name.Equals(table))
                {
                    hasMetadataTable = true;
                    break;
                }
            }

            if (hasMetadataTable)
            {
                var selectVersionQuery = "SELECT * FROM " + table;
                var hasVersionInfo = false;
                // hasVersionInfo reports whether a row came back, and metadata is only read when
                // it is true.
                var metadata = SQLDelegate.QueryFirstRecord<DBMetadata>(out hasVersionInfo,
                    selectVersionQuery);

                if (hasVersionInfo)
                {
                    try
                    {
                        // Narrows the stored integer to Int16. A failure drops into the catch,
                        // which inserts a version 1 row and continues from version 1.
                        version = Convert.ToInt16(metadata.version);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogWarning("should not be getting here... this metadata row should already exist");
                        LogHelper.LogWarning(ex + " " + ex.InnerException);
                        var insertVersionQuery = "INSERT INTO " + table + " (version) VALUES (?)";
                        SQLDelegate.Execute(insertVersionQuery, 1);
                        version = 1;
                    }
                }
            }
            else
            {
                // A database without DBMetadata is treated as version 1: the table is created and
                // seeded with 1, and the step chain below upgrades it.
                var createMetadataTable = "CREATE TABLE " + table + " (version INTEGER)";
                SQLDelegate.Execute(createMetadataTable);

                var metadataVersionInsert = "INSERT INTO " + table + " (version) VALUES (?)";
                SQLDelegate.Execute(metadataVersionInsert, 1);
                version = 1;
            }

            if (version == 1)
            {
                // This step probes for the column first. Selecting it throws SQLiteException when
                // it is absent, and only then is the column added, so the step is harmless on a
                // database that already has it.
                var hasAIDifficultyColumn = true;
                try
                {
                    var selectQuery = "SELECT playeraidifficulty FROM DBMatchPlayer";
                    SQLDelegate.QueryGeneric(selectQuery);
                }
                catch (SQLiteException ex)
                {
                    LogHelper.LogWarning("exception: " + ex + " " + ex.InnerException);
                    hasAIDifficultyColumn = false;
                }

                if (!hasAIDifficultyColumn)
                {
                    // SQLite needs a DEFAULT to add a NOT NULL column, and existing rows get 0.
                    var alterDatabaseQuery = "ALTER TABLE DBMatchPlayer ADD COLUMN playeraidifficulty INTEGER NOT NULL DEFAULT 0";
                    SQLDelegate.Execute(alterDatabaseQuery);
                }

                version = 2;

                UnityEngine.Debug.Log("Upgraded database to version 2");
            }

            if (version == 2)
            {
                var alterDatabaseQuery = "ALTER TABLE DBMatchPlayer ADD COLUMN deckdata BLOB";
                SQLDelegate.Execute(alterDatabaseQuery);

                version = 3;
                SQLDelegate.Execute("UPDATE DBMetadata SET version = ?", version);

                UnityEngine.Debug.Log("Upgraded database to version 3");
            }

            if (version == 3)
            {
                var alterDatabaseQuery = "ALTER TABLE DBMatch ADD COLUMN scenename INTEGER";
                SQLDelegate.Execute(alterDatabaseQuery);

                version = 4;
                SQLDelegate.Execute("UPDATE DBMetadata SET version = ?", version);

                UnityEngine.Debug.Log("Upgraded database to version 4");
            }

            if (version == 4)
            {
                // Creates the DBMessage table used by MessageDataManager; the messagetype column
                // is added later, in the version 6 step.
                var alterDatabaseQuery = "CREATE TABLE DBMessage (psk TEXT PRIMARY KEY  NOT NULL , created TIMESTAMP NOT NULL , topsk TEXT NOT NULL , frompsk TEXT NOT NULL , message TEXT NOT NULL , isread BOOL)";
                SQLDelegate.Execute(alterDatabaseQuery);

                version = 5;
                SQLDelegate.Execute("UPDATE DBMetadata SET version = ?", version);

                UnityEngine.Debug.Log("Upgraded database to version 5");
            }

            if (version == 5)
            {
                var alterDatabaseQuery = "CREATE TABLE DBMatchMessage (psk TEXT PRIMARY KEY  NOT NULL , created TIMESTAMP NOT NULL , topsk TEXT NOT NULL , matchpsk TEXT NOT NULL , frompsk TEXT NOT NULL )";
                SQLDelegate.Execute(alterDatabaseQuery);

                version = 6;
                SQLDelegate.Execute("UPDATE DBMetadata SET version = ?", version);

                UnityEngine.Debug.Log("Upgraded database to version 6");
            }

            if (version == 6)
            {
                var alterDatabaseQuery = "ALTER TABLE DBMessage ADD COLUMN messagetype INTEGER";
                SQLDelegate.Execute(alterDatabaseQuery);

                version = 7;
                SQLDelegate.Execute("UPDATE DBMetadata SET version = ?", version);

                UnityEngine.Debug.Log("Upgraded database to version " + version);
            }

            // The last step here reaches 7, and that result is compared with a constant defined on
            // DatabaseManagerBehavior.
            if (version != DatabaseManagerBehavior.LatestDatabaseVersion)
            {
                throw new Exception("database was not upgraded to latest version");
            }

            // The version is also written after each non-probing step, so a failure part way
            // through leaves the number of the last completed step stored.
            var updateVersionQuery = "UPDATE DBMetadata SET version = ?";
            SQLDelegate.Execute(updateVersionQuery, version);
        }

        /// <summary>
        /// Maps a sqlite_master row; only name is selected.
        /// </summary>
        public class Table
        {
            [PrimaryKeyAttribute]
            public string name { get; set; }
        }

        /// <summary>
        /// Maps the DBMetadata row that holds the schema number.
        /// </summary>
        public class DBMetadata
        {
            [PrimaryKeyAttribute]
            public int version { get; set; }
        }
    }
}
