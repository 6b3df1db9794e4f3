// Stand-in for the historian client utility library (ElleLix.HistClient.Util):
// aaServerNotifications, which shows a server list's notices to the user.
using System.Windows.Forms;
using ElleLix.Diagnostics;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.Util
{
    /// <summary>Shows the notices of a server list.</summary>
    public static class aaServerNotifications
    {
        /// <summary>Shows the notice of a server in a message box owned by the control; returns true when it was shown.</summary>
        /// <param name="owner">The control that owns the message box.</param>
        /// <param name="server">The server the notice is about.</param>
        /// <param name="notice">The kind of notice.</param>
        /// <param name="message">The text of the notice.</param>
        /// <param name="data">Data of the notice; passed back unchanged.</param>
        public static bool NotifyUser(Control owner, IServerInterface server, aaUserNotification notice, string message, ref object data)
        {
            string serverName = server == null ? string.Empty : server.Name;
            Logger.LogWarning(string.Format("Notice {0} from server {1}: {2}", notice, serverName, message));
            aaSandBox.MessageBox(owner, message, serverName + " - " + notice.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }
    }
}
