// Stands in for DCMConnection of the connection manager "DCM" (ElleLix.Database.ConnectionManager):
// one PostgreSQL connection string, a queue worked off by a worker thread, and diagnostics.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using ElleLix.Diagnostics;
using Npgsql;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>A connection: creates commands and transactions and runs their queued work.</summary>
    public class DCMConnection
    {
        private readonly string m_connectionString;
        private readonly Queue<Action> m_queue = new Queue<Action>();
        private Thread m_worker;
        private bool m_impersonationLogged;
        internal readonly DCMCounters m_counters = new DCMCounters();

        internal DCMConnection(DCMProviderType providerType, string connectionString)
        {
            ProviderType = providerType;
            m_connectionString = connectionString;
            ConnectionStatus = DCMConnectionStatus.Created;
            ConnectionName = string.Empty;
            isValid = true;
        }

        /// <summary>False once disposed.</summary>
        public bool isValid { get; private set; }

        /// <summary>The caller's object.</summary>
        public object Tag { get; set; }

        /// <summary>The name shown in diagnostics.</summary>
        public string ConnectionName { get; set; }

        /// <summary>Result of the last attempt to open the connection.</summary>
        public DCMConnectionStatus ConnectionStatus { get; private set; }

        /// <summary>The provider style (parameters by name or by position).</summary>
        public DCMProviderType ProviderType { get; private set; }

        /// <summary>Run as a Windows user: there is no Windows logon here, the database credentials are used.</summary>
        public bool Impersonate { get; set; }

        /// <summary>Windows user name for impersonation.</summary>
        public string ImpersonateUserName { get; set; }

        /// <summary>Windows password for impersonation.</summary>
        public string ImpersonatePassword { get; set; }

        /// <summary>Windows domain for impersonation.</summary>
        public string ImpersonateDomainName { get; set; }

        /// <summary>Creates a command on this connection.</summary>
        public DCMCommand CreateCommand(DCMExecuteType executeType)
        {
            return new DCMCommand(this, executeType, null);
        }

        /// <summary>Creates a transaction on this connection.</summary>
        public DCMTransaction CreateTransaction()
        {
            return new DCMTransaction(this);
        }

        /// <summary>This connection's diagnostics: one table.</summary>
        public DataSet GetDiagnostics()
        {
            DataTable table = m_counters.ToTable(ConnectionName);
            table.Columns.Add("ConnectionName", typeof(string)).SetOrdinal(0);
            table.Columns.Add("ProviderType", typeof(string)).SetOrdinal(1);
            table.Columns.Add("ConnectionStatus", typeof(string)).SetOrdinal(2);
            table.Columns.Add("QueuedWork", typeof(int)).SetOrdinal(3);
            DataRow row = table.Rows[0];
            row["ConnectionName"] = ConnectionName;
            row["ProviderType"] = ProviderType.ToString();
            row["ConnectionStatus"] = ConnectionStatus.ToString();
            row["QueuedWork"] = QueueLength;
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }

        /// <summary>Sets this connection's counters back to zero.</summary>
        public void ResetDiagnostics()
        {
            m_counters.Reset();
        }

        /// <summary>Takes the connection out of the manager; queued work still runs.</summary>
        public void Dispose()
        {
            isValid = false;
            DCMConnectionMgr.Instance().Remove(this);
        }

        internal int QueueLength
        {
            get
            {
                lock (m_queue)
                {
                    return m_queue.Count;
                }
            }
        }

        /// <summary>Opens a new provider connection (from the pool) and records the status.</summary>
        internal NpgsqlConnection Open()
        {
            if (Impersonate && !m_impersonationLogged)
            {
                m_impersonationLogged = true;
                Logger.LogInfo(string.Format("DCM: no Windows logon here; '{0}\\{1}' is not impersonated, connecting with the database credentials", ImpersonateDomainName, ImpersonateUserName));
            }
            ConnectionStatus = DCMConnectionStatus.Connecting;
            NpgsqlConnection connection = new NpgsqlConnection(m_connectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                ConnectionStatus = DCMConnectionStatus.Disconnected;
                throw;
            }
            ConnectionStatus = DCMConnectionStatus.Connected;
            return connection;
        }

        /// <summary>Counts a finished run here and globally.</summary>
        internal void Count(bool transaction, bool canceled, Exception error)
        {
            m_counters.Count(transaction, canceled, error);
            DCMConnectionMgr.Instance().m_counters.Count(transaction, canceled, error);
        }

        /// <summary>Queues work; one worker thread per connection runs it in order.</summary>
        internal void Enqueue(Action work)
        {
            lock (m_queue)
            {
                m_queue.Enqueue(work);
                if (m_worker == null)
                {
                    m_worker = new Thread(Work);
                    m_worker.IsBackground = true;
                    m_worker.Name = "DCM worker";
                    m_worker.Start();
                }
            }
        }

        private void Work()
        {
            while (true)
            {
                Action work;
                lock (m_queue)
                {
                    if (m_queue.Count == 0)
                    {
                        m_worker = null;
                        return;
                    }
                    work = m_queue.Dequeue();
                }
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Logger.LogError("DCM worker: " + e.Message);
                }
            }
        }
    }
}
