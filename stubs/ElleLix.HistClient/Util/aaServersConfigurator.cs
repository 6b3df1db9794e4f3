// Stand-in for the historian client utility library (ElleLix.HistClient.Util):
// aaServersConfigurator, the dialog that edits a server list: add, change the connection of,
// log on to, and remove servers.
using System;
using System.Drawing;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util.UI;

namespace ElleLix.HistClient.Util
{
    /// <summary>Edits a server list in a dialog.</summary>
    public static class aaServersConfigurator
    {
        /// <summary>Shows the server list of servers; the current server is selected first.</summary>
        /// <param name="servers">The list edited.</param>
        /// <param name="owner">The owner of the dialog.</param>
        /// <param name="current">The server selected at start, or null.</param>
        public static void EditServersList(IServersInterface servers, IWin32Window owner, IServerInterface current)
        {
            using (ServersForm form = new ServersForm(servers, current))
            {
                form.ShowDialog(owner);
            }
        }

        private class ServersForm : Form
        {
            private readonly IServersInterface m_servers;
            private readonly ListBox m_list = new ListBox();
            private readonly Button m_edit;
            private readonly Button m_remove;

            public ServersForm(IServersInterface servers, IServerInterface current)
            {
                m_servers = servers;
                aaSandBox.SetUpDialog(this, "Server Configuration", new Size(360, 230));

                m_list.SetBounds(10, 10, 250, 210);
                Button add = NewButton("Add...", 10, OnAdd);
                m_edit = NewButton("Connect...", 40, OnEdit);
                m_remove = NewButton("Remove", 70, OnRemove);
                Button close = NewButton("Close", 195, null);
                close.DialogResult = DialogResult.OK;
                CancelButton = close;
                m_list.SelectedIndexChanged += delegate { EnableButtons(); };
                m_list.DoubleClick += OnEdit;
                Controls.AddRange(new Control[] { m_list, add, m_edit, m_remove, close });

                FillList(current);
            }

            private Button NewButton(string text, int top, EventHandler click)
            {
                Button button = new Button();
                button.Text = text;
                button.SetBounds(270, top, 80, 25);
                if (click != null)
                {
                    button.Click += click;
                }
                return button;
            }

            private IServerInterface Selected
            {
                get { return m_list.SelectedItem as IServerInterface; }
            }

            private void FillList(IServerInterface select)
            {
                m_list.Items.Clear();
                foreach (IServerInterface server in m_servers.Items)
                {
                    m_list.Items.Add(server);
                }
                if (select != null && m_list.Items.Contains(select))
                {
                    m_list.SelectedItem = select;
                }
                EnableButtons();
            }

            private void EnableButtons()
            {
                m_edit.Enabled = m_remove.Enabled = Selected != null;
            }

            private void OnAdd(object sender, EventArgs e)
            {
                using (aaServerConnectionForm dialog = new aaServerConnectionForm(true))
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        IServerInterface server = m_servers.Add(dialog.ServerConnectionControl.ServerName, false);
                        Connect(server, dialog);
                        FillList(server);
                    }
                }
            }

            private void OnEdit(object sender, EventArgs e)
            {
                IServerInterface server = Selected;
                if (server == null)
                {
                    return;
                }
                using (aaServerConnectionForm dialog = new aaServerConnectionForm(false))
                {
                    dialog.Server = server;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        if (server.LoggedOn)
                        {
                            server.LogOff();
                        }
                        Connect(server, dialog);
                        FillList(server);
                    }
                }
            }

            private void Connect(IServerInterface server, aaServerConnectionForm dialog)
            {
                dialog.ServerConnectionControl.CopyTo(server);
                server.Update();
                string reason;
                if (!server.LogOn(out reason))
                {
                    aaSandBox.MessageBox(this, reason, "Could not connect to " + server.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            private void OnRemove(object sender, EventArgs e)
            {
                IServerInterface server = Selected;
                if (server != null)
                {
                    m_servers.Remove(server);
                    FillList(null);
                }
            }
        }
    }
}
