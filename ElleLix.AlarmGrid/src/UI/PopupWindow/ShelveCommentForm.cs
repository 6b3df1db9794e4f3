using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Security;

namespace ElleLix.AlarmGrid.UI.PopupWindow
{
    /// <summary>
    /// Asks for the duration, reason and comment of a shelve, or the comment of an unshelve. The
    /// signed variant also asks for a user, domain and password and closes with OK only when the
    /// sign-in succeeds.
    /// </summary>
    public class ShelveCommentForm : Form
    {
        private Label lblDuration;
        private TextBox txtDuration;
        private Label lblReason;
        private TextBox txtReason;
        private Label lblComment;
        private TextBox txtComment;
        private GroupBox grpSignature;
        private Label lblUser;
        private TextBox txtUser;
        private Label lblDomain;
        private TextBox txtDomain;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;

        private bool m_bSigned = false;
        private bool m_bIsSmartCard = false;
        private bool m_bShelveMode = true;
        private bool m_IsUserLogged = false;
        private string m_LoggedUserName = string.Empty;
        private EAUTHMODE m_eAuthenticateMode = default(EAUTHMODE);

        /// <summary>
        /// Creates the dialog without signature fields.
        /// </summary>
        public ShelveCommentForm()
        {
            InitializeComponent();
            grpSignature.Visible = false;
            ClientSize = new System.Drawing.Size(ClientSize.Width, grpSignature.Top + btnOK.Height + 12);
            ShelveMode = true;
        }

        /// <summary>
        /// Creates the dialog with signature fields.
        /// </summary>
        /// <param name="bIsSmartCard">true when a smart-card sign-in is configured.</param>
        /// <param name="bMultipleAlarmsSelect">true when more than one alarm is selected.</param>
        /// <param name="securityMode">The sign-in mode; ElleLix security has no domain.</param>
        public ShelveCommentForm(bool bIsSmartCard, bool bMultipleAlarmsSelect, EAUTHMODE securityMode)
        {
            InitializeComponent();
            m_bSigned = true;
            m_bIsSmartCard = bIsSmartCard;
            m_eAuthenticateMode = securityMode;
            txtDomain.Enabled = securityMode != EAUTHMODE.EAUTH_ELLELIX;
            ShelveMode = true;
        }

        /// <summary>
        /// Gets or sets whether alarms are shelved (true) or unshelved (false); an unshelve asks
        /// for no duration and no reason.
        /// </summary>
        public bool ShelveMode
        {
            get { return m_bShelveMode; }
            set
            {
                m_bShelveMode = value;
                txtDuration.Enabled = value;
                txtReason.Enabled = value;
                Text = StringUtil.GetLocalizationString(value ? "ShelveCommentForm_ShelveTitle" : "ShelveCommentForm_UnShelveTitle");
            }
        }

        /// <summary>
        /// Gets the duration in minutes as typed (more than 0 to shelve). Empty for an unshelve.
        /// </summary>
        public string DurationString
        {
            get { return m_bShelveMode ? txtDuration.Text.Trim() : string.Empty; }
        }

        /// <summary>
        /// Gets the reason as typed; empty for an unshelve.
        /// </summary>
        public string Reason
        {
            get { return m_bShelveMode ? txtReason.Text.Trim() : string.Empty; }
        }

        /// <summary>
        /// Gets the comment as typed.
        /// </summary>
        public string ShelveCommandString
        {
            get { return txtComment.Text; }
        }

        /// <summary>
        /// Gets or sets the signing user.
        /// </summary>
        public string UserName
        {
            get { return txtUser.Text; }
            set { txtUser.Text = value; }
        }

        /// <summary>
        /// Gets or sets the signing user's domain.
        /// </summary>
        public string DomainName
        {
            get { return txtDomain.Text; }
            set { txtDomain.Text = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// Gets or sets the name of the user logged on to the host.
        /// </summary>
        public string LoggedUserName
        {
            get { return m_LoggedUserName; }
            set { m_LoggedUserName = value; }
        }

        /// <summary>
        /// Gets or sets whether a user is logged on to the host.
        /// </summary>
        public bool IsUserLogged
        {
            get { return m_IsUserLogged; }
            set { m_IsUserLogged = value; }
        }

        /// <summary>
        /// Gets whether the dialog was opened for a smart-card sign-in.
        /// </summary>
        public bool IsSmartCardConfigured
        {
            get { return m_bIsSmartCard; }
        }

        /// <summary>
        /// Checks the fields, and the sign-in for the signed variant; the dialog stays open on an
        /// error.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string message = ValidateFields();
            if (message.Length == 0 && m_bSigned && !SignIn())
                message = StringUtil.GetErrorMessage("ACK_Login_Fail");
            if (message.Length > 0)
            {
                MessageUtil.DisplayErrorDialog(message);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The message of the first field in error, or an empty string.
        /// </summary>
        private string ValidateFields()
        {
            if (m_bShelveMode)
            {
                double minutes;
                // An empty or zero duration would unshelve (the unshelve path sends no duration).
                if (!double.TryParse(DurationString, NumberStyles.Float, CultureInfo.CurrentCulture, out minutes) || minutes <= 0)
                    return StringUtil.GetErrorMessage("SHELVE_DURATION_EMPTY");
                if (Reason.Length == 0)
                    return StringUtil.GetErrorMessage("SHELVE_REASON_EMPTY");
            }
            if (m_bSigned && txtUser.Text.Trim().Length == 0)
                return StringUtil.GetErrorMessage("ACK_User_Empty");
            return string.Empty;
        }

        /// <summary>
        /// Signs in the typed user (domain\user when a domain is typed) with the typed password.
        /// </summary>
        private bool SignIn()
        {
            string user = txtUser.Text.Trim();
            if (txtDomain.Enabled && txtDomain.Text.Trim().Length > 0 && !user.Contains("\\"))
                user = txtDomain.Text.Trim() + "\\" + user;
            IntPtr password = Marshal.StringToHGlobalUni(txtPassword.Text);
            try
            {
                ELOGIN status;
                string loggedUser;
                ISecurityToken token = new UserAuthenticatorClass().ChangeLogIn_S("", "", user, password, IntPtr.Zero, IntPtr.Zero, out status, out loggedUser);
                if (token == null)
                {
                    txtPassword.Text = string.Empty;
                    txtPassword.Focus();
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_Login_Fail"));
                }
                return token != null;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(password);
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShelveCommentForm));
            this.lblDuration = new Label();
            this.txtDuration = new TextBox();
            this.lblReason = new Label();
            this.txtReason = new TextBox();
            this.lblComment = new Label();
            this.txtComment = new TextBox();
            this.grpSignature = new GroupBox();
            this.lblUser = new Label();
            this.txtUser = new TextBox();
            this.lblDomain = new Label();
            this.txtDomain = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.grpSignature.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.lblDuration, "lblDuration");
            this.lblDuration.Name = "lblDuration";
            resources.ApplyResources(this.txtDuration, "txtDuration");
            this.txtDuration.Name = "txtDuration";
            resources.ApplyResources(this.lblReason, "lblReason");
            this.lblReason.Name = "lblReason";
            resources.ApplyResources(this.txtReason, "txtReason");
            this.txtReason.Name = "txtReason";
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            resources.ApplyResources(this.txtComment, "txtComment");
            this.txtComment.Name = "txtComment";
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            resources.ApplyResources(this.txtDomain, "txtDomain");
            this.txtDomain.Name = "txtDomain";
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.ShortcutsEnabled = false;
            resources.ApplyResources(this.grpSignature, "grpSignature");
            this.grpSignature.Name = "grpSignature";
            this.grpSignature.TabStop = false;
            this.grpSignature.Controls.Add(this.lblUser);
            this.grpSignature.Controls.Add(this.txtUser);
            this.grpSignature.Controls.Add(this.lblDomain);
            this.grpSignature.Controls.Add(this.txtDomain);
            this.grpSignature.Controls.Add(this.lblPassword);
            this.grpSignature.Controls.Add(this.txtPassword);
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
            this.Controls.Add(this.lblDuration);
            this.Controls.Add(this.txtDuration);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.txtReason);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.grpSignature);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ShelveCommentForm";
            this.grpSignature.ResumeLayout(false);
            this.grpSignature.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
