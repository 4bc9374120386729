/*
 * Every call opens its own connection from the current connection string, binds the values and
 * disposes the connection before returning. Query copies the rows into dictionaries first, so they
 * outlive the connection. The schema script runs once per distinct connection string in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using VALRELIO.Workflow.Common.Config;

namespace VALRELIO.Workflow.WorkflowEngines.ProcessDataBaseProvider
{
    /// <summary>
    /// The SQLite database of WorkflowConfig. Values go in as parameters @p0, @p1, ... in order.
    /// </summary>
    public static class DataBaseProvider
    {
        private static readonly HashSet<string> _created = new HashSet<string>();

        /// <summary>
        /// An open connection; the tables are created from Schema.sql the first time a database is
        /// opened.
        /// </summary>
        public static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(WorkflowConfig.Instance().ConnectionString);
            connection.Open();
            lock (_created)
            {
                // Add is true only the first time a connection string is seen; the lock keeps two
                // threads from both running the script.
                if (_created.Add(connection.ConnectionString))
                {
                    // Schema.sql is an embedded resource of this assembly, and the whole script
                    // goes through one command.
                    using (Stream stream = typeof(DataBaseProvider).Assembly.GetManifestResourceStream("Schema.sql"))
                    using (StreamReader reader = new StreamReader(stream))
                        CreateCommand(connection, reader.ReadToEnd()).ExecuteNonQuery();
                }
            }
            return connection;
        }

        public static SqliteCommand CreateCommand(SqliteConnection connection, string sql, params object[] parameters)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("@p" + i, parameters[i] ?? DBNull.Value);
            return command;
        }

        public static int Execute(string sql, params object[] parameters)
        {
            using (SqliteConnection connection = Open())
                return CreateCommand(connection, sql, parameters).ExecuteNonQuery();
        }

        /// <summary>
        /// The first column of the first row; null without rows.
        /// </summary>
        public static object Scalar(string sql, params object[] parameters)
        {
            // An aggregate such as MAX always returns a row, so a query with no matching rows
            // gives DBNull there, not null.
            using (SqliteConnection connection = Open())
                return CreateCommand(connection, sql, parameters).ExecuteScalar();
        }

        /// <summary>
        /// Every row, by column name.
        /// </summary>
        public static List<Dictionary<string, object>> Query(string sql, params object[] parameters)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteConnection connection = Open())
            using (SqliteDataReader reader = CreateCommand(connection, sql, parameters).ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
