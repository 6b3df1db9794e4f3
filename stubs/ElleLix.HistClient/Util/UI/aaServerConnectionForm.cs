// Stand-in for the historian client utility library (ElleLix.HistClient.Util.UI):
// aaServerConnectionForm and its aaServerConnectionControl, the dialog that edits how to log on
// to a historian server (server name, login and password or a trusted connection).
using System;
using System.Drawing;
using System.Windows.Forms;
using ElleLix.HistClient.Database;

namespace ElleLix.HistClient.Util.UI
{
    /// <summary>The fields of a server connection.</summary>
    public class aaServerConnectionControl : UserControl
    {
        private readonly TextBox m_serverName = new TextBox();
        private readonly RadioButton m_trusted = new RadioButton();
        private readonly RadioButton m_login = new RadioButton();
        private readonly TextBox m_loginId = new TextBox();
        private readonly TextBox m_password = new TextBox();
        private readonly CheckBox m_retainPassword = new CheckBox();
        private bool m_passwordChanged;

        /// <summary>Builds the fields.</summary>
        public aaServerConnectionControl()
        {
            Size = new Size(340, 150);
            AddLabel("Server:", 8);
            m_serverName.SetBounds(110, 5, 220, 20);
            m_trusted.Text = "Use trusted connection";
            m_trusted.SetBounds(10, 33, 320, 20);
            m_login.Text = "Use login:";
            m_login.SetBounds(10, 56, 320, 20);
            AddLabel("Login name:", 84);
            m_loginId.SetBounds(110, 81, 220, 20);
            AddLabel("Password:", 110);
            m_password.SetBounds(110, 107, 220, 20);
            m_password.UseSystemPasswordChar = true;
            m_retainPassword.Text = "Remember password";
            m_retainPassword.SetBounds(110, 130, 220, 20);

            m_login.CheckedChanged += delegate { EnableLoginFields(); };
            m_password.TextChanged += delegate { m_passwordChanged = true; };
            Controls.AddRange(new Control[] { m_serverName, m_trusted, m_login, m_loginId, m_password, m_retainPassword });
            m_trusted.Checked = true;
            EnableLoginFields();
        }

        /// <summary>The server name typed (read only when the dialog edits an existing server).</summary>
        internal string ServerName
        {
            get { return m_serverName.Text.Trim(); }
        }

        internal bool ServerNameReadOnly
        {
            set { m_serverName.ReadOnly = value; }
        }

        /// <summary>Fills the fields from the server.</summary>
        internal void CopyFrom(IServerInterface server)
        {
            m_serverName.Text = server.Name;
            m_trusted.Checked = server.TrustedConnection;
            m_login.Checked = !server.TrustedConnection;
            m_loginId.Text = server.LoginID ?? string.Empty;
            m_retainPassword.Checked = server.RetainPassword;
            m_password.Text = string.Empty;
            m_passwordChanged = false;
            EnableLoginFields();
        }

        /// <summary>Writes the fields to the server: trusted connection or login and password (a password left untouched is kept), and whether to keep it.</summary>
        /// <param name="server">The server to change.</param>
        public void CopyTo(IServerInterface server)
        {
            server.TrustedConnection = m_trusted.Checked;
            if (!m_trusted.Checked)
            {
                server.LoginID = m_loginId.Text.Trim();
                if (m_passwordChanged)
                {
                    server.Password = aaUtilities.StringToSecureConvt(m_password.Text);
                }
            }
            server.RetainPassword = m_retainPassword.Checked;
        }

        private void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top, 95, 20);
            Controls.Add(label);
        }

        private void EnableLoginFields()
        {
            m_loginId.Enabled = m_password.Enabled = m_retainPassword.Enabled = m_login.Checked;
        }
    }

    /// <summary>The dialog that edits the connection of a server.</summary>
    public class aaServerConnectionForm : Form
    {
        private readonly aaServerConnectionControl m_connection = new aaServerConnectionControl();
        private IServerInterface m_server;

        /// <summary>Builds the dialog.</summary>
        /// <param name="newServer">True when a new server is entered (its name can be typed); false to edit the given Server.</param>
        public aaServerConnectionForm(bool newServer)
        {
            aaSandBox.SetUpDialog(this, newServer ? "Add Server" : "Server Connection", new Size(360, 200));

            m_connection.Location = new Point(10, 10);
            m_connection.ServerNameReadOnly = !newServer;

            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(190, 165, 75, 25);
            ok.Click += OnOk;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(275, 165, 75, 25);

            Controls.AddRange(new Control[] { m_connection, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The server edited; setting it fills the fields.</summary>
        public IServerInterface Server
        {
            get { return m_server; }
            set
            {
                m_server = value;
                if (m_server != null)
                {
                    m_connection.CopyFrom(m_server);
                }
            }
        }

        /// <summary>The fields, whose CopyTo writes them to a server after OK.</summary>
        public aaServerConnectionControl ServerConnectionControl
        {
            get { return m_connection; }
        }

        private void OnOk(object sender, EventArgs e)
        {
            if (m_connection.ServerName.Length == 0)
            {
                aaSandBox.MessageBox(this, "Enter a server name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
