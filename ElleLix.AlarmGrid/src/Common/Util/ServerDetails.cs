using System.Security;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// The historian server to check and the account to sign in with.
    /// </summary>
    public class ServerDetails
    {
        /// <summary>The server name, with an optional ":port".</summary>
        public string ServerName { get; set; }

        /// <summary>How the account signs in.</summary>
        public SQLServerAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>The account's user name.</summary>
        public string UserName { get; set; }

        /// <summary>The account's password.</summary>
        public SecureString SecurePassword { get; set; }

        /// <summary>The account's domain.</summary>
        public string Domain { get; set; }
    }
}
