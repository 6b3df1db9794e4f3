using System;
using System.Net;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// Network helpers of the alarm grid: the historian REST server's host and port.
    /// </summary>
    public static class NetworkUtil
    {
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
    }
}
