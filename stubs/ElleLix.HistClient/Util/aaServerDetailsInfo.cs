// Stand-in for the historian client utility library (ElleLix.HistClient.Util):
// aaServerDetailsInfo, the dialog that shows the details of a historian server.
using System.Drawing;
using System.Windows.Forms;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.Util
{
    /// <summary>Shows the name, connection and version details of a server.</summary>
    public class aaServerDetailsInfo : Form
    {
        private readonly ListView m_details;
        private IServerInterface m_server;

        /// <summary>Builds the dialog.</summary>
        public aaServerDetailsInfo()
        {
            aaSandBox.SetUpDialog(this, "Server Details", new Size(380, 240));

            m_details = new ListView();
            m_details.View = View.Details;
            m_details.FullRowSelect = true;
            m_details.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            m_details.Location = new Point(12, 12);
            m_details.Size = new Size(356, 180);
            m_details.Columns.Add("Property", 150);
            m_details.Columns.Add("Value", 200);
            Controls.Add(m_details);
            aaSandBox.AddCloseButton(this, "Close");
        }

        /// <summary>The server shown; setting it fills the list of details.</summary>
        public IServerInterface Server
        {
            get { return m_server; }
            set
            {
                m_server = value;
                m_details.Items.Clear();
                if (m_server == null)
                {
                    return;
                }
                AddDetail("Name", m_server.Name);
                AddDetail("Logged on", m_server.LoggedOn ? "Yes" : "No");
                AddDetail("Authentication", m_server.TrustedConnection ? "Trusted connection" : "Login " + m_server.LoginID);
                AddDetail("Version", m_server.LoggedOn ? m_server.Version : string.Empty);
                AddDetail("Server type", m_server.ServerType.ToString());
                AddDetail("Case sensitive", m_server.LoggedOn ? (m_server.IsCaseSensitive ? "Yes" : "No") : string.Empty);
                AddDetail("Login timeout (s)", m_server.LoginTimeout.ToString());
                AddDetail("Query timeout (s)", m_server.QueryTimeout.ToString());
            }
        }

        private void AddDetail(string name, string value)
        {
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value ?? string.Empty);
            m_details.Items.Add(item);
        }
    }
}
