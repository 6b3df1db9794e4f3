using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Security;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Log;
using ElleLix.AlarmGrid.Logic.RestAccessManager;
using ElleLix.HistClient.Database;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Network helpers of the alarm grid: the historian REST server's host and port, the checks of
    /// the alarm database and the historian (over SQL and REST), and the grid's alarm history view.
    /// </summary>
    public static class NetworkUtil
    {
        // The error code of a refused log on (ISQLDataProvider.TestConnection).
        private const int ERROR_LOGON_FAILURE = 1326;

        // Log on and query timeout of the checks, in seconds.
        private const int SQL_TIMEOUT = 15;

        // The view the grid reads historical alarms from, and the views it can be made from:
        // the detailed and the consolidated alarm history of an alarm database, and the events of
        // the historian's SQL interface.
        private const string VIEW_ALARMS = "v_newalarmeventhistoryinternal";
        private const string VIEW_DETAILED = "v_alarmeventhistory";
        private const string VIEW_CONSOLIDATED = "v_alarmhistory";
        private const string VIEW_EVENTS = "events";

        /// <summary>
        /// Connects to the database and finds how it holds alarm history. Returns false when the
        /// connection fails (sqlMode is then Detailed, and isDbExist true only for a refused log
        /// on, where the server was reached) or when the database has none of the alarm history
        /// views (sqlMode Error). historianPartner is the host of the historian's HistorianPartner
        /// setting, or "" when the database has none.
        /// </summary>
        public static bool CheckSQLConnection(string domain, string server, string dbName, string userName,
            SecureString password, SQLServerAuthenticationMode authenticationMode,
            out SQLMode sqlMode, out bool isDbExist, out string historianPartner)
        {
            sqlMode = SQLMode.Detailed;
            isDbExist = false;
            historianPartner = "";
            using (ISQLDataProvider dataProvider = CreateDataProvider(domain, server, dbName, userName, password, authenticationMode))
            {
                int errorCode;
                if (!dataProvider.TestConnection(out errorCode))
                {
                    isDbExist = errorCode == ERROR_LOGON_FAILURE;
                    Logger.GetLog().Warn(string.Format("Connection to {0} on {1} failed with error code {2}.", dbName, server, errorCode));
                    return false;
                }
                isDbExist = true;
                try
                {
                    List<string> views = GetViews(dataProvider);
                    if (views.Contains(VIEW_DETAILED) || views.Contains(VIEW_ALARMS) || views.Contains(VIEW_EVENTS))
                        sqlMode = SQLMode.Detailed;
                    else if (views.Contains(VIEW_CONSOLIDATED))
                        sqlMode = SQLMode.Consolidated;
                    else
                        sqlMode = SQLMode.Error;
                }
                catch (System.Exception ex)
                {
                    Logger.GetLog().Warn("Reading the alarm history views of " + dbName + " failed: " + ex.Message);
                    sqlMode = SQLMode.Error;
                }
                string partner = GetSystemParameter(dataProvider, "HistorianPartner");
                Uri partnerUri;
                historianPartner = Uri.TryCreate(partner, UriKind.Absolute, out partnerUri) ? partnerUri.Host : partner;
                return sqlMode != SQLMode.Error;
            }
        }

        /// <summary>
        /// Makes sure the database has the grid's alarm history view: true when it exists already
        /// or when the given script (which creates it and grants the right to read it) made it;
        /// false when the account may not connect or the script fails.
        /// </summary>
        public static bool CreateInitView(string domain, string server, string dbName, string userName,
            SecureString password, SQLServerAuthenticationMode authenticationMode, string sql)
        {
            using (ISQLDataProvider dataProvider = CreateDataProvider(domain, server, dbName, userName, password, authenticationMode))
            {
                try
                {
                    if (GetViews(dataProvider).Contains(VIEW_ALARMS))
                        return true;
                    dataProvider.GetSQLDataSet(sql);
                    return GetViews(dataProvider).Contains(VIEW_ALARMS);
                }
                catch (System.Exception ex)
                {
                    Logger.GetLog().Warn("Creating the alarm history view in " + dbName + " as " + userName + " failed: " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// True when the database of the connected provider is a historian's own database (it has
        /// the historian's HistorianVersion setting) rather than a separate alarm database.
        /// </summary>
        public static bool IsUnifiedHistorian(ISQLDataProvider dataProvider)
        {
            return !string.IsNullOrEmpty(GetSystemParameter(dataProvider, "HistorianVersion"));
        }

        /// <summary>
        /// Checks the historian's REST service (the history blocks): true when it answers, with
        /// historianPartner set to the host of its partner ("" for none). isSSLError tells a
        /// failed secure connection. The database name names nothing on the REST service.
        /// </summary>
        public static bool CheckHistoryBlocksConnection(string domain, string server, string dbName, string userName,
            SecureString password, SQLServerAuthenticationMode authenticationMode, string accessToken,
            out string historianPartner, out bool isSSLError)
        {
            historianPartner = "";
            RestClient restClient = new RestClient(server);
            if (!restClient.GetConnectionStatus(authenticationMode, userName, password, domain, accessToken, out isSSLError))
                return false;
            historianPartner = restClient.GetHistorianPartner(authenticationMode, userName, password, domain, accessToken);
            return true;
        }

        /// <summary>
        /// Reads the historian's status over REST: statusCode is the text of its SysStatusMode
        /// ("1" running, "0" read-only); false when the status cannot be read.
        /// </summary>
        public static bool CheckHistorianUsingREST(ServerDetails serverDetails, string accessToken, out string statusCode)
        {
            RestClient restClient = new RestClient(serverDetails.ServerName);
            return restClient.CheckHistorianStatus(serverDetails, accessToken, out statusCode);
        }

        /// <summary>
        /// Splits "host:port" into host and port. Without a port, the REST service's default port
        /// is given: the https one when connected experience is on, else the http one.
        /// </summary>
        public static Tuple<string, string> GetServerandPortFromRestServerName(string restServerName)
        {
            string server = (restServerName ?? "").Trim();
            int colon = server.LastIndexOf(':');
            if (colon > 0 && colon < server.Length - 1 && server.IndexOf(':') == colon)
                return Tuple.Create(server.Substring(0, colon), server.Substring(colon + 1));
            string port = OidcClientWrapper.Utils.IsConnectedExperienceEnabled()
                ? ConstValues.RESTENDPOINT_DEFAULTPORT_HTTPS
                : ConstValues.RESTENDPOINT_DEFAULTPORT_HTTP;
            return Tuple.Create(server, port);
        }

        /// <summary>
        /// The name of the machine a host name stands for: this machine's name for "localhost",
        /// "." or a loopback address, else the host name as given.
        /// </summary>
        public static string GetMachineName(string hostName)
        {
            IPAddress address;
            if (string.IsNullOrEmpty(hostName) || hostName == "."
                || string.Equals(hostName, "localhost", StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(hostName, out address) && IPAddress.IsLoopback(address)))
                return Dns.GetHostName();
            return hostName;
        }

        // A provider for the database and account: integrated security, a SQL login, or an
        // impersonated Windows account (domain defaults to this machine).
        private static ISQLDataProvider CreateDataProvider(string domain, string server, string dbName, string userName,
            SecureString password, SQLServerAuthenticationMode authenticationMode)
        {
            ISQLDataProvider dataProvider = new aaSQLDataProvider();
            dataProvider.LoginTimeout = SQL_TIMEOUT;
            dataProvider.QueryTimeout = SQL_TIMEOUT;
            dataProvider.ServerName = server;
            dataProvider.DBName = dbName;
            dataProvider.IntegratedSecurity = authenticationMode != SQLServerAuthenticationMode.SqlServerMode;
            if (authenticationMode == SQLServerAuthenticationMode.SqlServerMode)
            {
                dataProvider.UserName = userName;
                dataProvider.Password = password;
            }
            else if (authenticationMode == SQLServerAuthenticationMode.WindowsAccountMode)
            {
                dataProvider.ImpersonateDomainName = string.IsNullOrEmpty(domain) ? Environment.MachineName : domain;
                dataProvider.ImpersonateUserName = userName;
                dataProvider.ImpersonatePassword = password;
            }
            return dataProvider;
        }

        // The names, in lower case, of the alarm history views the database has.
        private static List<string> GetViews(ISQLDataProvider dataProvider)
        {
            DataTable table = dataProvider.GetSQLDataSet(
                "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE LOWER(TABLE_NAME) IN (@p0, @p1, @p2, @p3)",
                VIEW_ALARMS, VIEW_DETAILED, VIEW_CONSOLIDATED, VIEW_EVENTS).Tables[0];
            List<string> views = new List<string>();
            foreach (DataRow row in table.Rows)
                views.Add(Convert.ToString(row[0]).ToLowerInvariant());
            return views;
        }

        // The value of one of the historian's system parameters, or "" when it is not set or the
        // database has no historian settings.
        private static string GetSystemParameter(ISQLDataProvider dataProvider, string name)
        {
            try
            {
                DataTable table = dataProvider.GetSQLDataSet("SELECT Value FROM SystemParameter WHERE Name = @p0", name).Tables[0];
                return table.Rows.Count > 0 ? Convert.ToString(table.Rows[0][0]).Trim() : "";
            }
            catch (System.Exception ex)
            {
                Logger.GetLog().Trace("No historian setting " + name + " in " + dataProvider.DBName + ": " + ex.Message);
                return "";
            }
        }
    }
}
