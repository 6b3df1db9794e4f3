// Stand-in for the historian client library's server list (ElleLix.HistClient.Database):
// IServerBase, IServerInterface, IServersInterface, aaServer, aaServers, aaServersFactory and their
// events. The list starts with the server names in HistorianServers.txt beside this assembly; every
// server name maps to the PostgreSQL database "historian" named by ELLELIX_PG (the name itself is
// never dialled). Log on opens a connection with the server's login (or ELLELIX_PG's user for a
// trusted connection), so a wrong password fails with PostgreSQL's reason.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security;
using ElleLix.HistClient.Util;
using Npgsql;

namespace ElleLix.HistClient.Database
{
    /// <summary>State of a server connection.</summary>
    public enum aaServerState
    {
        /// <summary>Not logged on.</summary>
        LoggedOff = 0,
        /// <summary>Log on in progress.</summary>
        LoggingOn = 1,
        /// <summary>Logged on.</summary>
        LoggedOn = 2,
    }

    /// <summary>Kind of historian server.</summary>
    public enum aaServerType
    {
        /// <summary>Not known (not logged on yet).</summary>
        aaServerType_UNK = 0,
        /// <summary>A historian server.</summary>
        aaAvantiHistorian = 1,
        /// <summary>A replication server.</summary>
        Replication = 2,
        /// <summary>A process historian server with security, groups and replication.</summary>
        aaHistorian = 3,
    }

    /// <summary>Notices a server list passes to the user interface.</summary>
    public enum aaUserNotification
    {
        /// <summary>The connection to a server's database was lost.</summary>
        DCS_ERROR = 1,
    }

    /// <summary>Arguments of server list changes.</summary>
    public class aaServerListChangeArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public aaServerListChangeArgs(IServerInterface server)
        {
            Server = server;
        }

        /// <summary>The server added, removed or updated.</summary>
        public IServerInterface Server { get; private set; }
    }

    /// <summary>Arguments of server state changes.</summary>
    public class aaServerStateChangeArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public aaServerStateChangeArgs(IServerInterface server, aaServerState state)
        {
            Server = server;
            State = state;
        }

        /// <summary>The server.</summary>
        public IServerInterface Server { get; private set; }

        /// <summary>Its new state.</summary>
        public aaServerState State { get; private set; }
    }

    /// <summary>Handles server list changes.</summary>
    public delegate void ServerListChangeDelegate(object sender, aaServerListChangeArgs args);

    /// <summary>Handles server state changes.</summary>
    public delegate void ServerStateChangeDelegate(object sender, aaServerStateChangeArgs args);

    /// <summary>Shows a notice to the user; returns true when it was shown.</summary>
    public delegate bool NotifyUserDelegate(IServerInterface server, aaUserNotification notice, string message, ref object data);

    /// <summary>Name and version checks of a server.</summary>
    public interface IServerBase
    {
        /// <summary>Server name.</summary>
        string Name { get; }

        /// <summary>True for a server of version 9 or higher.</summary>
        bool IsVersion9OrHigher { get; }
    }

    /// <summary>A historian server.</summary>
    public interface IServerInterface : IServerBase, IGroup
    {
        /// <summary>Server name.</summary>
        new string Name { get; }

        /// <summary>Login name (used when TrustedConnection is false).</summary>
        string LoginID { get; set; }

        /// <summary>Password of the login.</summary>
        SecureString Password { get; set; }

        /// <summary>True when the password is to be kept.</summary>
        bool RetainPassword { get; set; }

        /// <summary>True to log on with the account of the process (ELLELIX_PG's user).</summary>
        bool TrustedConnection { get; set; }

        /// <summary>Log on timeout in seconds (0: the default).</summary>
        short LoginTimeout { get; set; }

        /// <summary>Query timeout in seconds (0: the default).</summary>
        short QueryTimeout { get; set; }

        /// <summary>True while logged on.</summary>
        bool LoggedOn { get; }

        /// <summary>The historian version, read at log on.</summary>
        string Version { get; }

        /// <summary>True for version 2.3.1 or higher.</summary>
        bool IsVersion231OrHigher { get; }

        /// <summary>True for version 10.2 or higher.</summary>
        bool IsVersion10Pt2OrHigher { get; }

        /// <summary>True when names are compared with case.</summary>
        bool IsCaseSensitive { get; }

        /// <summary>Kind of server.</summary>
        aaServerType ServerType { get; }

        /// <summary>True when the picker shows only the restricted group.</summary>
        bool RestrictedMode { get; set; }

        /// <summary>True when the restricted group was found.</summary>
        bool RestrGroupFound { get; set; }

        /// <summary>The dotted path of the restricted group.</summary>
        string RestrictedPath { get; set; }

        /// <summary>Lock to hold around the NoLock calls.</summary>
        object ConnectionLock { get; }

        /// <summary>Logs on; on failure returns false with the reason.</summary>
        bool LogOn(out string reason);

        /// <summary>Logs off.</summary>
        void LogOff();

        /// <summary>Publishes changed connection settings to the server list.</summary>
        void Update();

        /// <summary>The restricted group.</summary>
        IGroup GetRestrictedGrpNode();

        /// <summary>Sets the restricted group.</summary>
        void SetRestrictedGrpNode(IGroup group);

        /// <summary>Runs a (T-SQL) query whose first column of the first row is a number; hold ConnectionLock.</summary>
        int ExecuteSingleIntValueCommandNoLock(string sql);

        /// <summary>Runs a (T-SQL) query and returns its rows; hold ConnectionLock.</summary>
        DataView CreateDataViewNoLock(string sql);
    }

    /// <summary>A list of historian servers.</summary>
    public interface IServersInterface
    {
        /// <summary>The servers.</summary>
        IServerInterface[] Items { get; }

        /// <summary>Number of servers.</summary>
        int Count { get; }

        /// <summary>Name of the application using the list.</summary>
        string ApplicationName { get; set; }

        /// <summary>Raised after a server was added.</summary>
        event ServerListChangeDelegate OnServerAdded;

        /// <summary>Raised after a server was removed.</summary>
        event ServerListChangeDelegate OnServerRemoved;

        /// <summary>Raised after a server's settings changed.</summary>
        event ServerListChangeDelegate OnServerUpdated;

        /// <summary>Raised when a server logs on or off.</summary>
        event ServerStateChangeDelegate OnServerStateChange;

        /// <summary>Raised with notices for the user.</summary>
        event NotifyUserDelegate OnNotifyUser;

        /// <summary>Returns the server of that name (case ignored), or null.</summary>
        IServerInterface GetServer(string name);

        /// <summary>Adds a server (or returns the one of that name); the stand-in never prompts.</summary>
        IServerInterface Add(string name, bool prompt);

        /// <summary>Removes a server; false when it was not in the list.</summary>
        bool Remove(IServerInterface server);

        /// <summary>
        /// Returns the tag of a server: read from the server when it is logged on; of type
        /// aaUnknown when it is not, or has no such tag. Null when the server is not in the list
        /// (unless addServer adds it).
        /// </summary>
        aaTag CreateTag(string serverName, string tagName, bool addServer);

        /// <summary>Logs every server off and empties the list.</summary>
        void DisposeServersCollection();

        /// <summary>Takes the authentication token of the user.</summary>
        void SetAuthenticationToken(SecureString token);

        /// <summary>Takes whether the user is entitled to the servers.</summary>
        void SetEntitled(bool entitled);
    }

    /// <summary>Creates server lists.</summary>
    public static class aaServersFactory
    {
        /// <summary>Creates a server list from the settings file.</summary>
        public static IServersInterface Create()
        {
            return new aaServers();
        }

        /// <summary>Creates a server list from the settings file; the flag changes nothing in the stand-in.</summary>
        public static IServersInterface Create(bool flag)
        {
            return new aaServers();
        }
    }

    /// <summary>A list of historian servers.</summary>
    public class aaServers : IServersInterface
    {
        // The settings file beside this assembly: one server name a line.
        private const string SettingsFileName = "HistorianServers.txt";

        private readonly List<aaServer> m_servers = new List<aaServer>();

        /// <summary>Creates the list from the settings file.</summary>
        public aaServers()
        {
            ApplicationName = "";
            foreach (string name in ReadSettings())
            {
                m_servers.Add(new aaServer(this, name));
            }
        }

        /// <summary>The servers.</summary>
        public IServerInterface[] Items
        {
            get { return m_servers.ToArray(); }
        }

        /// <summary>Number of servers.</summary>
        public int Count
        {
            get { return m_servers.Count; }
        }

        /// <summary>Name of the application using the list.</summary>
        public string ApplicationName { get; set; }

        /// <summary>The time zones of this computer.</summary>
        public aaTimeZoneList TimeZones
        {
            get { return new aaTimeZoneList(); }
        }

        /// <summary>Raised after a server was added.</summary>
        public event ServerListChangeDelegate OnServerAdded;

        /// <summary>Raised after a server was removed.</summary>
        public event ServerListChangeDelegate OnServerRemoved;

        /// <summary>Raised after a server's settings changed.</summary>
        public event ServerListChangeDelegate OnServerUpdated;

        /// <summary>Raised when a server logs on or off.</summary>
        public event ServerStateChangeDelegate OnServerStateChange;

        /// <summary>Raised with notices for the user.</summary>
        public event NotifyUserDelegate OnNotifyUser;

        /// <summary>Returns the server of that name (case ignored), or null.</summary>
        public IServerInterface GetServer(string name)
        {
            foreach (aaServer server in m_servers)
            {
                if (string.Compare(server.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return server;
                }
            }
            return null;
        }

        /// <summary>Adds a server (or returns the one of that name); the stand-in never prompts.</summary>
        public IServerInterface Add(string name, bool prompt)
        {
            IServerInterface existing = GetServer(name);
            if (existing != null)
            {
                return existing;
            }
            aaServer server = new aaServer(this, name.Trim());
            m_servers.Add(server);
            if (OnServerAdded != null)
            {
                OnServerAdded(this, new aaServerListChangeArgs(server));
            }
            return server;
        }

        /// <summary>Removes a server (logging it off); false when it was not in the list.</summary>
        public bool Remove(IServerInterface server)
        {
            aaServer item = server as aaServer;
            if (item == null || !m_servers.Remove(item))
            {
                return false;
            }
            item.LogOff();
            if (OnServerRemoved != null)
            {
                OnServerRemoved(this, new aaServerListChangeArgs(item));
            }
            return true;
        }

        /// <summary>
        /// Returns the tag of a server: read from the server when it is logged on; of type
        /// aaUnknown when it is not, or has no such tag. Null when the server is not in the list
        /// (unless addServer adds it).
        /// </summary>
        public aaTag CreateTag(string serverName, string tagName, bool addServer)
        {
            aaServer server = (addServer ? Add(serverName, false) : GetServer(serverName)) as aaServer;
            if (server == null)
            {
                return null;
            }
            if (server.LoggedOn)
            {
                DataTable table = server.Query("select " + aaTag.TagColumns + " from " + aaTag.TagFrom + " where t.TagName = @p0", tagName);
                if (table.Rows.Count > 0)
                {
                    return aaTag.FromRow(server, table.Rows[0]);
                }
            }
            aaTag tag = new aaTag();
            tag.Server = server;
            tag.Name = tag.HierarchicalName = tag.Alias = tagName;
            tag.TypeAsTagType = aaTagType.aaUnknown;
            return tag;
        }

        /// <summary>Logs every server off and empties the list.</summary>
        public void DisposeServersCollection()
        {
            foreach (aaServer server in m_servers.ToArray())
            {
                Remove(server);
            }
        }

        /// <summary>Takes the authentication token of the user; unused, as servers log on with their PostgreSQL login.</summary>
        public void SetAuthenticationToken(SecureString token)
        {
        }

        /// <summary>Takes whether the user is entitled to the servers; unused, as PostgreSQL decides at log on.</summary>
        public void SetEntitled(bool entitled)
        {
        }

        internal void RaiseStateChange(aaServer server, aaServerState state)
        {
            if (OnServerStateChange != null)
            {
                OnServerStateChange(this, new aaServerStateChangeArgs(server, state));
            }
        }

        internal void RaiseUpdated(aaServer server)
        {
            if (OnServerUpdated != null)
            {
                OnServerUpdated(this, new aaServerListChangeArgs(server));
            }
        }

        internal void RaiseNotifyUser(aaServer server, aaUserNotification notice, string message)
        {
            if (OnNotifyUser != null)
            {
                object data = null;
                OnNotifyUser(server, notice, message, ref data);
            }
        }

        internal static IEnumerable<string> ReadSettings()
        {
            // CodeBase is the assembly's own folder even when a test runner runs a shadow copy.
            string folder = Path.GetDirectoryName(new Uri(typeof(aaServers).Assembly.CodeBase).LocalPath);
            string path = Path.Combine(folder, SettingsFileName);
            List<string> names = new List<string>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string name = line.Trim();
                    if (name.Length > 0 && !name.StartsWith("#"))
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }
    }

    /// <summary>A historian server; every name maps to the PostgreSQL database named by ELLELIX_PG.</summary>
    public class aaServer : aaGroup, IServerInterface
    {
        private readonly aaServers m_list;
        private readonly object m_lock = new object();
        private NpgsqlConnection m_connection;
        private System.Version m_version = new System.Version(0, 0);
        private IGroup m_restrictedGroup;

        internal aaServer(aaServers list, string name)
            : base(null, Kind.Server, name, aaFilterTagType.All, 0, 0)
        {
            m_list = list;
            TrustedConnection = true;
            LoginID = "";
            RestrictedPath = "";
            Version = "";
        }

        /// <summary>Login name (used when TrustedConnection is false).</summary>
        public string LoginID { get; set; }

        /// <summary>Password of the login.</summary>
        public SecureString Password { get; set; }

        /// <summary>True when the password is to be kept.</summary>
        public bool RetainPassword { get; set; }

        /// <summary>True to log on with ELLELIX_PG's user.</summary>
        public bool TrustedConnection { get; set; }

        /// <summary>Log on timeout in seconds (0: the default).</summary>
        public short LoginTimeout { get; set; }

        /// <summary>Query timeout in seconds (0: the default).</summary>
        public short QueryTimeout { get; set; }

        /// <summary>True while logged on.</summary>
        public bool LoggedOn
        {
            get { return m_connection != null; }
        }

        /// <summary>The historian version (SystemParameter HistorianVersion), read at log on.</summary>
        public string Version { get; private set; }

        /// <summary>True for version 9 or higher.</summary>
        public bool IsVersion9OrHigher
        {
            get { return m_version >= new System.Version(9, 0); }
        }

        /// <summary>True for version 2.3.1 or higher.</summary>
        public bool IsVersion231OrHigher
        {
            get { return m_version >= new System.Version(2, 3, 1); }
        }

        /// <summary>True for version 10.2 or higher.</summary>
        public bool IsVersion10Pt2OrHigher
        {
            get { return m_version >= new System.Version(10, 2); }
        }

        /// <summary>False: names are compared without case.</summary>
        public bool IsCaseSensitive
        {
            get { return false; }
        }

        /// <summary>aaServerType_UNK until logged on, then a process historian.</summary>
        public aaServerType ServerType
        {
            get { return LoggedOn ? aaServerType.aaHistorian : aaServerType.aaServerType_UNK; }
        }

        /// <summary>True when the picker shows only the restricted group.</summary>
        public bool RestrictedMode { get; set; }

        /// <summary>True when the restricted group was found.</summary>
        public bool RestrGroupFound { get; set; }

        /// <summary>The dotted path of the restricted group.</summary>
        public string RestrictedPath { get; set; }

        /// <summary>Lock to hold around the NoLock calls.</summary>
        public object ConnectionLock
        {
            get { return m_lock; }
        }

        /// <summary>
        /// Logs on: opens a connection to the historian database with the login (or ELLELIX_PG's
        /// user when TrustedConnection) and reads the version. On failure returns false with
        /// PostgreSQL's reason.
        /// </summary>
        public bool LogOn(out string reason)
        {
            reason = "";
            if (LoggedOn)
            {
                return true;
            }
            m_list.RaiseStateChange(this, aaServerState.LoggingOn);
            try
            {
                NpgsqlConnection connection = HistorianDb.Open(ConnectionString());
                lock (m_lock)
                {
                    m_connection = connection;
                }
                DataTable version = Query("select Value from SystemParameter where Name = @p0", "HistorianVersion");
                Version = version.Rows.Count > 0 ? (string)version.Rows[0][0] : "";
                System.Version parsed;
                m_version = System.Version.TryParse(Version, out parsed) ? parsed : new System.Version(0, 0);
            }
            catch (Exception ex)
            {
                reason = ex.Message;
                ElleLix.Diagnostics.Logger.LogWarning("Log on to historian " + Name + " failed: " + ex.Message);
                CloseConnection();
                m_list.RaiseStateChange(this, aaServerState.LoggedOff);
                return false;
            }
            m_list.RaiseStateChange(this, aaServerState.LoggedOn);
            return true;
        }

        /// <summary>Logs off (closes the connection).</summary>
        public void LogOff()
        {
            if (!LoggedOn)
            {
                return;
            }
            CloseConnection();
            m_list.RaiseStateChange(this, aaServerState.LoggedOff);
        }

        /// <summary>Raises the list's OnServerUpdated for this server.</summary>
        public void Update()
        {
            m_list.RaiseUpdated(this);
        }

        /// <summary>The restricted group.</summary>
        public IGroup GetRestrictedGrpNode()
        {
            return m_restrictedGroup;
        }

        /// <summary>Sets the restricted group.</summary>
        public void SetRestrictedGrpNode(IGroup group)
        {
            m_restrictedGroup = group;
        }

        /// <summary>Runs a (T-SQL) query whose first column of the first row is a number; hold ConnectionLock.</summary>
        public int ExecuteSingleIntValueCommandNoLock(string sql)
        {
            using (NpgsqlCommand command = HistorianDb.Command(OpenConnection(), HistorianDb.Translate(sql)))
            {
                object value = Run(() => command.ExecuteScalar());
                return (value == null || value is DBNull) ? 0 : Convert.ToInt32(value);
            }
        }

        /// <summary>Runs a (T-SQL) query and returns its rows; hold ConnectionLock.</summary>
        public DataView CreateDataViewNoLock(string sql)
        {
            using (NpgsqlCommand command = HistorianDb.Command(OpenConnection(), HistorianDb.Translate(sql)))
            {
                return Run(() => HistorianDb.Fill(command, "Table")).DefaultView;
            }
        }

        /// <summary>Runs a parameterised query (values are @p0, @p1, ...) under the connection lock.</summary>
        internal DataTable Query(string sql, params object[] values)
        {
            lock (m_lock)
            {
                using (NpgsqlCommand command = HistorianDb.Command(OpenConnection(), sql, values))
                {
                    return Run(() => HistorianDb.Fill(command, "Table"));
                }
            }
        }

        /// <summary>Runs a parameterised statement under the connection lock; returns the rows affected.</summary>
        internal int Execute(string sql, params object[] values)
        {
            lock (m_lock)
            {
                using (NpgsqlCommand command = HistorianDb.Command(OpenConnection(), sql, values))
                {
                    return Run(() => command.ExecuteNonQuery());
                }
            }
        }

        /// <summary>Opens a connection of its own for work on another thread; the caller disposes it.</summary>
        internal NpgsqlConnection OpenSeparateConnection()
        {
            if (!LoggedOn)
            {
                throw new InvalidOperationException("Server " + Name + " is not logged on.");
            }
            return HistorianDb.Open(ConnectionString());
        }

        private string ConnectionString()
        {
            return HistorianDb.ConnectionString(TrustedConnection ? null : LoginID, Password, LoginTimeout, QueryTimeout);
        }

        private NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = m_connection;
            if (connection == null)
            {
                throw new InvalidOperationException("Server " + Name + " is not logged on.");
            }
            return connection;
        }

        // Runs a database call; a broken connection logs the server off and notifies the user.
        private T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (NpgsqlException ex)
            {
                if (!(ex is PostgresException) && m_connection != null && m_connection.State != ConnectionState.Open)
                {
                    m_list.RaiseNotifyUser(this, aaUserNotification.DCS_ERROR, ex.Message);
                    LogOff();
                }
                throw;
            }
        }

        private void CloseConnection()
        {
            lock (m_lock)
            {
                if (m_connection != null)
                {
                    m_connection.Dispose();
                    m_connection = null;
                }
            }
        }
    }
}
