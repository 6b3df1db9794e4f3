using System;
using System.ComponentModel;
using System.Security;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Asks for a database login allowed to create the alarm history view, when the grid's own
    /// login and the built-in accounts could not create it, and creates the view with it.
    /// </summary>
    public class CreateAlarmDBViewForm : BaseForm
    {
        private Label lblMessage;
        private Label lblServer;
        private TextBox txtServer;
        private Label lblDatabase;
        private TextBox txtDatabase;
        private Label lblUser;
        private TextBox txtUser;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        private string m_Domain = string.Empty;
        private SQLMode m_SqlMode = SQLMode.Detailed;
        private bool m_IsSuccess = false;

        /// <summary>
        /// Creates the dialog for the grid.
        /// </summary>
        /// <param name="gridControl">The grid whose database is used.</param>
        public CreateAlarmDBViewForm(AlarmClient gridControl)
        {
            InitializeComponent();
            GridControl = gridControl;
        }

        /// <summary>
        /// Gets whether the view was created.
        /// </summary>
        public bool IsSuccess
        {
            get { return m_IsSuccess; }
        }

        /// <summary>
        /// Fills the dialog with the connection that failed to create the view.
        /// </summary>
        /// <param name="authenticationMode">The grid's authentication mode (not used: the view is
        /// created with a database login).</param>
        /// <param name="domain">The domain of the connection.</param>
        /// <param name="server">The database server.</param>
        /// <param name="dbName">The database.</param>
        /// <param name="userName">The login tried; it is offered again.</param>
        /// <param name="password">The password tried (not shown).</param>
        /// <param name="sqlMode">Whether the detailed or the consolidated view is created.</param>
        /// <param name="credentials">The named credentials of the grid (not used).</param>
        public void SetData(string authenticationMode, string domain, string server, string dbName, string userName,
            SecureString password, SQLMode sqlMode, string credentials)
        {
            m_Domain = domain == null ? string.Empty : domain;
            m_SqlMode = sqlMode;
            txtServer.Text = server;
            txtDatabase.Text = dbName;
            txtUser.Text = userName;
        }

        /// <summary>
        /// Creates the view with the typed login; a failure is reported and the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtUser.Text.Trim().Length == 0)
            {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("Error_NoUserName"));
                return;
            }
            string script = StringUtil.GetErrorMessage(m_SqlMode == SQLMode.Detailed
                ? "SqlNewAlarmEventHistoryDetail" : "SqlNewAlarmEventHistoryConsolidate")
                + " " + StringUtil.GetErrorMessage("SqlAddPrivilageSelect");
            m_IsSuccess = NetworkUtil.CreateInitView(m_Domain, txtServer.Text, txtDatabase.Text, txtUser.Text.Trim(),
                ElleLix.AlarmGrid.Common.Util.Util.StringToSecureConvt(txtPassword.Text), SQLServerAuthenticationMode.SqlServerMode, script);
            if (!m_IsSuccess)
            {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("NoAddViewSufficientPriviledge"));
                return;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateAlarmDBViewForm));
            this.lblMessage = new Label();
            this.lblServer = new Label();
            this.txtServer = new TextBox();
            this.lblDatabase = new Label();
            this.txtDatabase = new TextBox();
            this.lblUser = new Label();
            this.txtUser = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            this.txtServer.ReadOnly = true;
            resources.ApplyResources(this.lblDatabase, "lblDatabase");
            this.lblDatabase.Name = "lblDatabase";
            resources.ApplyResources(this.txtDatabase, "txtDatabase");
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.ReadOnly = true;
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.txtServer);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.txtDatabase);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "CreateAlarmDBViewForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
