// Stand-in for the historian client library's SQL data provider (ElleLix.HistClient.Database):
// ISQLDataProvider / aaSQLDataProvider run the alarm grid's given T-SQL, translated, on the
// PostgreSQL database "historian" named by ELLELIX_PG, whatever database name is set. The server
// names that answer (before any ",port", ":port" or "\instance") are this computer's names and those
// in HistorianServers.txt, less the names in the setting ELLELIX_HISTORIAN_DOWN (comma separated);
// any other name does not resolve.
// A SQL login (IntegratedSecurity false) is checked by PostgreSQL; integrated security, with or
// without impersonation, uses ELLELIX_PG's user.
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using Npgsql;

namespace ElleLix.HistClient.Database
{
    /// <summary>Runs SQL on a historian database.</summary>
    public interface ISQLDataProvider : IDisposable
    {
        /// <summary>Log on timeout in seconds.</summary>
        int LoginTimeout { get; set; }

        /// <summary>Query timeout in seconds.</summary>
        int QueryTimeout { get; set; }

        /// <summary>Server name.</summary>
        string ServerName { get; set; }

        /// <summary>Database name.</summary>
        string DBName { get; set; }

        /// <summary>True to use the account of the process.</summary>
        bool IntegratedSecurity { get; set; }

        /// <summary>SQL login name.</summary>
        string UserName { get; set; }

        /// <summary>SQL login password.</summary>
        SecureString Password { get; set; }

        /// <summary>Domain of the account to impersonate.</summary>
        string ImpersonateDomainName { get; set; }

        /// <summary>Account to impersonate.</summary>
        string ImpersonateUserName { get; set; }

        /// <summary>Password of the account to impersonate.</summary>
        SecureString ImpersonatePassword { get; set; }

        /// <summary>Connects once; false with an error code when that fails.</summary>
        bool TestConnection(out int errorCode);

        /// <summary>Runs a (T-SQL) query with the given values (@p0, @p1, ...) and returns its rows in the data set's first table.</summary>
        DataSet GetSQLDataSet(string sql, params object[] values);
    }

    /// <summary>Runs SQL on the historian database named by ELLELIX_PG.</summary>
    public class aaSQLDataProvider : ISQLDataProvider
    {
        // Error code of a refused log on.
        private const int LogonFailure = 1326;

        /// <summary>Log on timeout in seconds.</summary>
        public int LoginTimeout { get; set; }

        /// <summary>Query timeout in seconds.</summary>
        public int QueryTimeout { get; set; }

        /// <summary>Server name (every name maps to ELLELIX_PG).</summary>
        public string ServerName { get; set; }

        /// <summary>Database name (every name maps to the database "historian").</summary>
        public string DBName { get; set; }

        /// <summary>True to use ELLELIX_PG's user.</summary>
        public bool IntegratedSecurity { get; set; }

        /// <summary>SQL login name.</summary>
        public string UserName { get; set; }

        /// <summary>SQL login password.</summary>
        public SecureString Password { get; set; }

        /// <summary>Domain of the account to impersonate.</summary>
        public string ImpersonateDomainName { get; set; }

        /// <summary>Account to impersonate.</summary>
        public string ImpersonateUserName { get; set; }

        /// <summary>Password of the account to impersonate.</summary>
        public SecureString ImpersonatePassword { get; set; }

        /// <summary>
        /// Connects once. Returns false with LogonFailure when PostgreSQL refuses the login, or
        /// with -1 for any other failure.
        /// </summary>
        public bool TestConnection(out int errorCode)
        {
            errorCode = 0;
            try
            {
                using (Open())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ElleLix.Diagnostics.Logger.LogWarning("Historian connection test failed: " + ex.Message);
                PostgresException refused = ex as PostgresException;
                errorCode = (refused != null && refused.SqlState.StartsWith("28")) ? LogonFailure : -1;
                return false;
            }
        }

        /// <summary>Runs a (T-SQL) query, translated, with the given values (@p0, @p1, ...) and returns its rows in the data set's first table.</summary>
        public DataSet GetSQLDataSet(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = HistorianDb.Command(connection, HistorianDb.Translate(sql), values))
            {
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(HistorianDb.Fill(command, "Table"));
                return dataSet;
            }
        }

        /// <summary>Nothing to release: every call opens and closes its own connection.</summary>
        public void Dispose()
        {
        }

        private NpgsqlConnection Open()
        {
            string host = (ServerName ?? "").Split(',', ':', '\\')[0].Trim();
            IPAddress address;
            bool local = host.Length == 0 || host == "." || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            string[] down = (Environment.GetEnvironmentVariable("ELLELIX_HISTORIAN_DOWN") ?? "").Split(',').Select(n => n.Trim()).ToArray();
            if (!(local || aaServers.ReadSettings().Contains(host, StringComparer.OrdinalIgnoreCase))
                || down.Contains(host, StringComparer.OrdinalIgnoreCase))
            {
                throw new SocketException((int)SocketError.HostNotFound);
            }
            return HistorianDb.Open(HistorianDb.ConnectionString(IntegratedSecurity ? null : (UserName ?? ""), Password, LoginTimeout, QueryTimeout));
        }
    }
}
