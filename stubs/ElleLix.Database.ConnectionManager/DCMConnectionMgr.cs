// Stands in for DCMConnectionMgr of the connection manager "DCM" (ElleLix.Database.ConnectionManager):
// creates connections to the PostgreSQL server named by ELLELIX_PG and reports diagnostics.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ElleLix.Diagnostics;
using Npgsql;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>The connection manager singleton.</summary>
    public class DCMConnectionMgr
    {
        private static readonly DCMConnectionMgr m_instance = new DCMConnectionMgr();

        private readonly List<DCMConnection> m_connections = new List<DCMConnection>();
        private readonly DateTime m_startTime = DateTime.Now;
        private int m_connectionsCreated;
        internal readonly DCMCounters m_counters = new DCMCounters();

        static DCMConnectionMgr()
        {
            // DbType.DateTime as timestamp without time zone, and functions called as stored procedures.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);
        }

        /// <summary>Returns the manager.</summary>
        public static DCMConnectionMgr Instance()
        {
            return m_instance;
        }

        /// <summary>The reason the last CreateConnection returned null.</summary>
        public Exception LastException { get; private set; }

        /// <summary>Creates a connection; returns null and sets LastException when the string cannot be used.</summary>
        public DCMConnection CreateConnection(DCMProviderType providerType, string connectionString)
        {
            try
            {
                DCMConnection connection = new DCMConnection(providerType, Translate(connectionString));
                lock (m_connections)
                {
                    m_connections.Add(connection);
                    m_connectionsCreated++;
                }
                return connection;
            }
            catch (Exception e)
            {
                LastException = e;
                return null;
            }
        }

        /// <summary>Global diagnostics: one table.</summary>
        public DataSet GetDiagnostics()
        {
            DataSet dataSet = new DataSet();
            int queued = 0;
            int count;
            lock (m_connections)
            {
                count = m_connections.Count;
                foreach (DCMConnection connection in m_connections)
                {
                    queued += connection.QueueLength;
                }
            }
            DataTable table = m_counters.ToTable("Global");
            table.Columns.Add("StartTime", typeof(DateTime)).SetOrdinal(0);
            table.Columns.Add("Connections", typeof(int)).SetOrdinal(1);
            table.Columns.Add("ConnectionsCreated", typeof(int)).SetOrdinal(2);
            table.Columns.Add("QueuedWork", typeof(int)).SetOrdinal(3);
            DataRow row = table.Rows[0];
            row["StartTime"] = m_startTime;
            row["Connections"] = count;
            row["ConnectionsCreated"] = m_connectionsCreated;
            row["QueuedWork"] = queued;
            dataSet.Tables.Add(table);
            return dataSet;
        }

        /// <summary>Global diagnostics in table 0, then one table per open connection.</summary>
        public DataSet GetAllDiagnostics()
        {
            DataSet dataSet = GetDiagnostics();
            DCMConnection[] connections;
            lock (m_connections)
            {
                connections = m_connections.ToArray();
            }
            for (int i = 0; i < connections.Length; i++)
            {
                DataTable table = connections[i].GetDiagnostics().Tables[0];
                table.TableName = "Connection" + (i + 1);
                table.DataSet.Tables.Remove(table);
                dataSet.Tables.Add(table);
            }
            return dataSet;
        }

        /// <summary>Sets the global and every connection's counters back to zero.</summary>
        public void ResetAllDiagnostics()
        {
            m_counters.Reset();
            lock (m_connections)
            {
                m_connectionsCreated = 0;
                foreach (DCMConnection connection in m_connections)
                {
                    connection.ResetDiagnostics();
                }
            }
        }

        internal void Remove(DCMConnection connection)
        {
            lock (m_connections)
            {
                m_connections.Remove(connection);
            }
        }

        /// <summary>
        /// A PostgreSQL string (it names a Host) is used as given. Any other string is SQL Server
        /// style: it goes to the server in ELLELIX_PG, its Initial Catalog (or Database) picks the
        /// database, and its server and credentials are not used.
        /// </summary>
        private static string Translate(string connectionString)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder();
            given.ConnectionString = connectionString;
            NpgsqlConnectionStringBuilder result;
            if (given.ContainsKey("host"))
            {
                given.Remove("integrated security");
                given.Remove("trusted_connection");
                result = new NpgsqlConnectionStringBuilder(given.ConnectionString);
            }
            else
            {
                string server = Environment.GetEnvironmentVariable("ELLELIX_PG");
                if (string.IsNullOrEmpty(server))
                {
                    throw new InvalidOperationException("The setting ELLELIX_PG (the PostgreSQL connection string) is not set");
                }
                result = new NpgsqlConnectionStringBuilder(server);
                object database;
                if (given.TryGetValue("initial catalog", out database) || given.TryGetValue("database", out database))
                {
                    result.Database = database.ToString();
                }
                Logger.LogInfo(string.Format("DCM: SQL Server style connection string sent to the PostgreSQL server of ELLELIX_PG, database '{0}'", result.Database));
            }
            return result.ConnectionString;
        }
    }

    /// <summary>Counters behind the diagnostics tables.</summary>
    internal class DCMCounters
    {
        private readonly object m_lock = new object();
        private DateTime m_resetTime = DateTime.Now;
        private int m_commandsCompleted, m_commandsFailed, m_commandsCanceled;
        private int m_transactionsCompleted, m_transactionsFailed, m_transactionsCanceled;
        private DateTime? m_lastExecuteTime, m_lastErrorTime;
        private string m_lastError = string.Empty;

        internal void Reset()
        {
            lock (m_lock)
            {
                m_resetTime = DateTime.Now;
                m_commandsCompleted = m_commandsFailed = m_commandsCanceled = 0;
                m_transactionsCompleted = m_transactionsFailed = m_transactionsCanceled = 0;
                m_lastExecuteTime = m_lastErrorTime = null;
                m_lastError = string.Empty;
            }
        }

        /// <summary>Counts one finished command or transaction run by its outcome.</summary>
        internal void Count(bool transaction, bool canceled, Exception error)
        {
            lock (m_lock)
            {
                m_lastExecuteTime = DateTime.Now;
                if (canceled)
                {
                    if (transaction) m_transactionsCanceled++; else m_commandsCanceled++;
                }
                else if (error != null)
                {
                    if (transaction) m_transactionsFailed++; else m_commandsFailed++;
                    m_lastErrorTime = m_lastExecuteTime;
                    m_lastError = error.Message;
                }
                else
                {
                    if (transaction) m_transactionsCompleted++; else m_commandsCompleted++;
                }
            }
        }

        internal DataTable ToTable(string name)
        {
            DataTable table = new DataTable(name);
            table.Columns.Add("ResetTime", typeof(DateTime));
            table.Columns.Add("CommandsCompleted", typeof(int));
            table.Columns.Add("CommandsFailed", typeof(int));
            table.Columns.Add("CommandsCanceled", typeof(int));
            table.Columns.Add("TransactionsCompleted", typeof(int));
            table.Columns.Add("TransactionsFailed", typeof(int));
            table.Columns.Add("TransactionsCanceled", typeof(int));
            table.Columns.Add("LastExecuteTime", typeof(DateTime));
            table.Columns.Add("LastErrorTime", typeof(DateTime));
            table.Columns.Add("LastError", typeof(string));
            lock (m_lock)
            {
                table.Rows.Add(m_resetTime, m_commandsCompleted, m_commandsFailed, m_commandsCanceled,
                    m_transactionsCompleted, m_transactionsFailed, m_transactionsCanceled,
                    (object)m_lastExecuteTime ?? DBNull.Value, (object)m_lastErrorTime ?? DBNull.Value, m_lastError);
            }
            return table;
        }
    }
}
