/*
 * Collects a comment and a signature, either a user name, domain and password or a smart card
 * certificate and PIN, and checks it before an alarm acknowledge, shelve or dismiss goes ahead.
 * The constructor picks the smart card layout when smart cards are enabled and at least one reader
 * is connected, and the password layout otherwise; the two buttons in the group box switch layouts
 * later. When the form is shown, certificates are loaded into the drop-down, and WndProc keeps
 * that list current from a registered window message. The password box shows only mask characters,
 * while the key handlers keep the real characters in a SecureString. On OK the credentials are
 * checked through the alarm client or the user authenticator, and only a passing check stores the
 * comment, user and domain and closes the dialog with OK.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElleLix.AlarmGrid.UI.Grid;
using ElleLix.AlarmGrid.UI.Shared.Util;
using ElleLix.Security;
using ElleLix.AlarmGrid.Logic.AlarmManager;
using ElleLix.AlarmGrid.UI.CommonControl;
using System;
using System.Security;

using ElleLix.AlarmGrid.UI.Action;
using ElleLix.AlarmGrid.Common.Util;

namespace ElleLix.AlarmGrid.UI.PopupWindow {
    /// <summary>
    /// SignedCommentForm will display a form to user to input user name , domain and password while performing 
    /// operations like Acknowledge when Signature needed is true. 
    ///</summary>
    /// This class is also being used for shelve signed comment functionality when signature is needed 
    public class AckSignedCommentForm : System.Windows.Forms.Form {
        #region Member
        /// <summary>
        /// State values passed to ChangeSmartCardEventHandelState: 1 when the constructor registers
        /// this window for smart card events, 0 when OK or Cancel releases it.
        /// </summary>
        private const int m_RegisterWindow = 1;
        private const int m_ReleaseWindow = 0;

        private Label lblComment;
        private Label lblUser;
        private Label lblDomain;
        private Label lblPassword;
        private TextBox txtbComment;
        private TextBox txtbUser;
        private TextBox txtbDomain;
        private TextBox txtbPassword;
        private Button btnOK;
        private Button btnCancel;
        private ComboBox combUserList;
        private Button btnUsePassword;
        private Button btnUseSmartCard;
 
        /// <summary>
        /// Chooses which layout and which login path are used; the constructor sets it, and the two
        /// layout buttons flip it.
        /// </summary>
        private bool m_bIsSmartCard=false;
        private string m_strComment = string.Empty;
        private string m_strUserName = string.Empty;
        private string m_strDomainName = string.Empty;
        private object[] m_CertificateArray = null;
        private object[] m_CredentialsArray = null;
        /// <summary>
        /// Tracks the selected drop-down index; the selection handler, GetSmartCardDetails and
        /// WndProc write it.
        /// </summary>
        private ushort m_comboIndex = 0;
        /// <summary>
        /// One-shot veto on closing: FormClosing copies it into e.Cancel and then resets it, so
        /// only the close that directly follows a failed OK click is blocked.
        /// </summary>
        private bool m_bDialogOpen = false;
        /// <summary>
        /// Number of connected readers, refreshed in the constructor and in GetSmartCardDetails;
        /// zero forces the password path everywhere.
        /// </summary>
        private int m_nReadersCount = 0;
        private SmartCardWrapper m_SmartCardWrapper = null;
        private string m_LoggedUserName = string.Empty;
        private bool m_IsUserLoggedIn = false;
        private UserAuthenticatorClass m_userAuthClass = null;
        private EAUTHMODE m_eACKAuthenticateMode = default(EAUTHMODE);
        /// <summary>
        /// Id returned when the smart card message is registered; WndProc handles only messages
        /// with this id.
        /// </summary>
        private uint m_SmartCardRegMessageId = 0;
        private GroupBox groupBox1;
        private Label label1;
        private char _passwordChar = '*';
        /// <summary>
        /// Holds the real password or PIN characters; the text box only ever shows PasswordChar
        /// repeated to the same length.
        /// </summary>
        private SecureString _securePasswordString = new SecureString();
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Properties
        /// <summary>
        /// btnOK_Click clears this string in its finally block, so after any OK click, successful
        /// or not, it is empty.
        /// </summary>
        public SecureString SecurePasswordString {
            get { return _securePasswordString; }
        }

        /// <summary>
        /// Mask character; a new value shows up the next time the display is rebuilt.
        /// </summary>
        public char PasswordChar {
            get { return _passwordChar; }
            set { _passwordChar = value; }
        }
        #endregion
        #region Constructor
      
        /// <summary>
        /// Leaves btnOK with the designer's DialogResult.OK and calls no layout method, so the
        /// smart card mode stays off here.
        /// </summary>
        public AckSignedCommentForm()
        {
            InitializeComponent();

            //Disable the short cut keys in secure password textbox
            txtbPassword.ShortcutsEnabled = false;
        }

        /// <summary>
        /// bIsSmartCard asks for smart card login, bMultipleAlarmsSelect and bDismiss only choose
        /// the title, and securityMode is kept for the later login checks.
        /// </summary>
        public AckSignedCommentForm(bool bIsSmartCard,bool bMultipleAlarmsSelect,EAUTHMODE securityMode,bool bDismiss=false) {
            InitializeComponent();
            SuspendLayout();
            // Only a sign-in that succeeds closes the dialog: btnOK_Click sets DialogResult itself.
            btnOK.DialogResult = DialogResult.None;
            
            //Disable the short cut keys in secure password textbox
            txtbPassword.ShortcutsEnabled = false;
            m_bIsSmartCard = bIsSmartCard;
            string errorMessage = string.Empty;
            // A reader count of zero after any step here, including an exception, falls back to
            // the password layout below.
            if (true == IsSmartCardConfigured) {
                try {
                    // RegisterWindowMessage reads this.Handle, so the window handle is created
                    // during construction, before the form is shown.
                    m_SmartCardWrapper = new SmartCardWrapper();
                    if (m_SmartCardWrapper != null) {
                        //Register Window Message
                        RegisterWindowMessage();        
                        //Initialize Smart Card Reader
                        if (true == m_SmartCardWrapper.InitSmartCardReader(out errorMessage)) {
                            //to get the number of connected smart card readers
                            if (true == m_SmartCardWrapper.CheckConnectedSmartCardReaders(out m_nReadersCount, out errorMessage)) {
                                if (m_nReadersCount > 0) {
                                    // The smart card layout disables the domain box; other methods
                                    // use that disabled box as part of the test for smart card
                                    // mode.
                                    LayoutForSmartCardConfigured();
                                }
                            }
                        }
                    }
                }
                catch(Exception e1) {
                    MessageUtil.LogErrorMessage("AckSignedCommentForm of ACK Signature Dialog. Error:" + e1.ToString());
                }

                if (0 == m_nReadersCount) {
                    // IsUserLogged is still false at this point unless it was set earlier, so this
                    // call normally leaves the user and domain boxes empty.
                    LayoutForUsePasswordConfigured();
                }
            }
            else {
                LayoutForUsePasswordConfigured();
            }

            //Localize Ack Title
            this.Text = bDismiss ? StringUtil.GetLocalizationString("DismissTitle").Trim() : bMultipleAlarmsSelect ? StringUtil.GetErrorMessage("ACK_ALARMS") : StringUtil.GetErrorMessage("ACK_ALARM");
           
            // This runs after the layout methods, which enable the domain box. It disables the box
            // again for ElleLix or InTouch security.
            if(EAUTHMODE.EAUTH_ELLELIX == securityMode || 
                INTOUCHSECMODE.eInTouch == AlarmClient.m_eIntouchSecMode)
            {
                txtbDomain.Enabled = false;
            }

            // GalaxySecurityAuthenticateMode returns this value, so the DomainName setter and the
            // user text handler use the caller's mode only from here on.
            m_eACKAuthenticateMode = securityMode;
            ResumeLayout(false);
        }
       
        #endregion
        #region property definition
        /// <summary>
        /// Together with LoggedUserName and DomainName, this fills the password layout and picks
        /// the drop-down entry in Shown; callers set these after construction.
        /// </summary>
        public bool IsUserLogged {
            get { return m_IsUserLoggedIn; }
			set { m_IsUserLoggedIn = value; }
        }
        /// <summary>
        /// Created lazily on first use, then reused for every later login attempt in this dialog.
        /// </summary>
        private UserAuthenticatorClass UserAuthenticator
        {
            get {
                if (null == m_userAuthClass) {
                    m_userAuthClass = new UserAuthenticatorClass();
                }
                return m_userAuthClass;
            }
        }
        private EAUTHMODE GalaxySecurityAuthenticateMode
        {
            get { return m_eACKAuthenticateMode;}
        }
        /// <summary>
        /// Setting a comment locks the comment box; UpdateComment unlocks it again.
        /// </summary>
        public string Comment {
            get { return m_strComment; }
            set {
                m_strComment = value;
                txtbComment.Text = m_strComment;
                txtbComment.Enabled = false;
            }
        }
        /// <summary>
        /// Updates only the field and the user box text; it leaves the box's enabled state alone.
        /// </summary>
        public string UserName {
            get { return m_strUserName; }
            set {
                m_strUserName = value;
                txtbUser.Text = m_strUserName;
            }
        }
        public string LoggedUserName {
            get { return m_LoggedUserName; }
			set { m_LoggedUserName = value; }
        }
        
        /// <summary>
        /// "ellelix" in any case becomes "ElleLix", and any other domain is upper-cased. The
        /// value must not be null, because ToUpper is called on it. The domain box stays disabled
        /// while the smart card layout has readers or when ElleLix authentication is used.
        /// </summary>
        public string DomainName {
             get { return m_strDomainName; }
            set {
                m_strDomainName = value;
                StringComparer Comparer = StringComparer.OrdinalIgnoreCase;
                if (0 == Comparer.Compare(m_strDomainName, "ellelix")) {
                    m_strDomainName = "ElleLix";
                }
                else {
                    m_strDomainName = m_strDomainName.ToUpper();
                }
                txtbDomain.Text = m_strDomainName;
                if (true == IsSmartCardConfigured && m_nReadersCount > 0) {
                    txtbDomain.Enabled = false;
                }
                else {
                    if (EAUTHMODE.EAUTH_ELLELIX == GalaxySecurityAuthenticateMode){
                        txtbDomain.Enabled = false;
                    }
                    else {
                        txtbDomain.Enabled = true;
                    }
                } 
            }
        }

        public bool IsSmartCardConfigured {
            get {
                return m_bIsSmartCard;
            }
        }        
        #endregion

        #region Event Handler Layout
        /// <summary>
        /// Hides the user and domain boxes, shows the certificate drop-down, relabels the password
        /// box as PIN and wipes any typed characters from the display.
        /// </summary>
        private void LayoutForSmartCardConfigured() {
            txtbUser.Enabled = false;
            txtbUser.Visible = false;
            btnUseSmartCard.Image = Properties.Resources.smartcard_disabled;
            btnUseSmartCard.Enabled = false;
            lblUser.Text = "Certificate";
            lblPassword.Text = "PIN";
            combUserList.Visible = true;
            combUserList.Enabled = true;           
            btnUsePassword.Visible = true;
            btnUsePassword.Enabled = true;
            btnUsePassword.Image = Properties.Resources.Generic_Person_Logon;
            // Domain is forced to "ElleLix" and disabled; with IsSmartCardConfigured and a nonzero
            // reader count, that disabled box marks the smart card path in ValidateControlsData,
            // btnOK_Click and Shown.
            txtbDomain.Text = "ElleLix";
            txtbDomain.Enabled = false;
            txtbDomain.Visible = false;
            lblDomain.Visible = false;
            txtbPassword.Clear();
        }

        /// <summary>
        /// Reverses the smart card layout and re-enables the domain box; it fills the user and
        /// domain boxes from the logged-in user when IsUserLogged is true.
        /// </summary>
        private void LayoutForUsePasswordConfigured() {
            combUserList.Enabled = false;
            combUserList.Visible = false;
            btnUsePassword.Image = Properties.Resources.Generic_Person_Logon_Disabled;
            btnUsePassword.Enabled = false;
            lblPassword.Text = "Password";
            lblUser.Text = "Username";
            txtbUser.Visible = true;
            txtbUser.Enabled = true;            
            btnUseSmartCard.Visible = true;
            btnUseSmartCard.Enabled = true;
            btnUseSmartCard.Image = Properties.Resources.smartcard;                  
            txtbDomain.Visible = true;
            txtbDomain.Enabled = true;
            lblDomain.Visible = true;
            // Clearing only the display leaves any characters already in the secure string;
            // btnOK_Click's finally block is where both are cleared.
            txtbPassword.Clear();
            if (IsUserLogged) {
                txtbDomain.Text = DomainName;
                txtbUser.Clear();
                txtbUser.Text = LoggedUserName;               
            }
            else {
                txtbDomain.Clear();
                txtbUser.Clear();
            }
        }
   
        /// <summary>
        /// Does not reload certificates; the drop-down keeps what Shown and WndProc put there.
        /// </summary>
        private void btnUseSmartCard_Click(object sender, EventArgs e) {
            if (0 == m_nReadersCount) {
                MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
                return;
            }
            SuspendLayout();
            m_bIsSmartCard = true;
            LayoutForSmartCardConfigured();
            ResumeLayout(false);
            Invalidate();
        }

        private void btnUsePassword_Click(object sender, EventArgs e) {
            SuspendLayout();
            m_bIsSmartCard = false;
            LayoutForUsePasswordConfigured();
            ResumeLayout(false);
            Invalidate();
        }
        #endregion

        #region Smart Card Controls
        /// <summary>
        /// On the smart card path, at least one certificate must be listed. On the password path,
        /// the user box must not be empty while it is enabled. A failure shows an error and moves
        /// focus to the control at fault.
        /// </summary>
        private bool ValidateControlsData() {
            bool isValid = true;
            if (true == IsSmartCardConfigured && false==txtbDomain.Enabled && m_nReadersCount > 0) {
                if (0 == combUserList.Items.Count) {
                    isValid = false;
                    MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card"));
                    combUserList.Focus();
                }
            }
            else {
                if (true==txtbUser.Enabled && string.Empty == txtbUser.Text) {
                    isValid = false;
                    MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_User_Empty"));
                    txtbUser.Focus();
                }
            }
            return isValid;
        }
        /// <summary>
        /// Validates, then checks the login by smart card or by password, and closes with OK only
        /// when either a security token comes back or the alarm client check returns 0.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            try {
                if (ValidateControlsData()) {
                    
                    ELOGIN eLoginStatus = default(ELOGIN);
                    string outBufUserName = null;
                    string outBufErrorString = string.Empty;
                    ISecurityToken securityToken = null;
                    string strJoinedUserName = string.Empty;
                    bool bGetCredentialStatus = false;
                    string UserName = string.Empty;
                    string Password = string.Empty;
                    int ackAuthResult = -1;

                    //Check if smart card is configured and valid
                    if (true == IsSmartCardConfigured && false == txtbDomain.Enabled && m_nReadersCount > 0) {                      
                        if (null != m_SmartCardWrapper) {
                            try {
                                // m_strUserName holds the certificate string picked in the
                                // drop-down; the wrapper returns the account name tied to that
                                // certificate in UserName.
                                bGetCredentialStatus = m_SmartCardWrapper.GetCredentialOfUserCertificate(m_strUserName, out UserName, out Password);
                                if (true == bGetCredentialStatus) 
                                {
                                    // when Ack comes from AAEventSink app , we do not have viewer handle ,to avoid showing error message
                                    // only Ack/Shelving/dismiss comes from view, we send viewer handle 
                                    // So in case of Ack/Shelving/Dismiss in AAE Event Sink , it will directly go to calling smart card login function
                                    if (INTOUCHSECMODE.eOS == AlarmClient.m_eIntouchSecMode 
                                           && AlarmClient.GetViewerHandle()!= IntPtr.Zero)
                                    {
                                        // Passes the certificate string, the PIN as a SecureString
                                        // and the certificate's account name; a return value of 0
                                        // counts as success in the test below.
                                        ackAuthResult = AlarmClient.CanPerformAckOrShelveOperationFromEAC(m_strUserName, "", this.SecurePasswordString, true, UserName);
                                    }
                                    else
                                    {
                                        // The PIN is copied to unmanaged memory only for this
                                        // call; ZeroFreeGlobalAllocUnicode overwrites that copy
                                        // before it is freed.
                                        IntPtr pszCompanyPIN = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(this.SecurePasswordString);
                                        IntPtr pszUserName = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(UserName);
                                        securityToken = UserAuthenticator.SmartCardLogIn_S("", "", m_strUserName, pszUserName, pszCompanyPIN, out eLoginStatus, out outBufUserName, out outBufErrorString);
                                        if (pszCompanyPIN != System.IntPtr.Zero) System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(pszCompanyPIN);
                                        if (pszUserName != System.IntPtr.Zero) System.Runtime.InteropServices.Marshal.FreeHGlobal(pszUserName);
                                    }
                                }
                            }
                            catch (Exception e1) {
                                MessageUtil.LogWarningMessage("Get Credential Of UserCertificate Error:" + e1.ToString());
                                bGetCredentialStatus = false;
                            }
                        }
                    }
                    else {                       
                        // Worked case: domain "CORP" and user "jdoe" become "CORP\jdoe" in the
                        // modes listed below; a user text that already contains a backslash is
                        // passed on unchanged.
                        strJoinedUserName = txtbUser.Text;

                        if (EAUTHMODE.EAUTH_INTOUCH == GalaxySecurityAuthenticateMode
                            || EAUTHMODE.EAUTH_OS == GalaxySecurityAuthenticateMode
                            || INTOUCHSECMODE.eOS == AlarmClient.m_eIntouchSecMode)
                        {
                            if (!txtbUser.Text.Contains("\\") && txtbDomain.Text != string.Empty)
                            {
                                strJoinedUserName = txtbDomain.Text + "\\" + txtbUser.Text;
                            }
                        }
                        if (INTOUCHSECMODE.eInTouch == AlarmClient.m_eIntouchSecMode
                             || INTOUCHSECMODE.eOS == AlarmClient.m_eIntouchSecMode)
                        {
                            ackAuthResult = AlarmClient.CanPerformAckOrShelveOperationFromEAC(strJoinedUserName, "", this.SecurePasswordString, false, "");
                        }
                        else
                        {

                            IntPtr pszPassword = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(this.SecurePasswordString);
                            securityToken = UserAuthenticator.ChangeLogIn_S("", "", strJoinedUserName, pszPassword, System.IntPtr.Zero, System.IntPtr.Zero, out eLoginStatus, out outBufUserName);
                            if (pszPassword != System.IntPtr.Zero) System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(pszPassword);
                        }
                    }

                    // ackAuthResult starts at -1 and only the alarm client call can set it, so a
                    // path that never gets a token and never calls that check, such as a failed
                    // certificate lookup, counts as a failed login.
                    if ((null == securityToken) && (ackAuthResult!=0)) {
                         // -- Login failed.        
                        MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_Login_Fail"));
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_Login_Fail"));
                        txtbPassword.Text = string.Empty;
                        txtbPassword.Focus();
                        // Should a close follow this click, this flag makes FormClosing cancel
                        // it, and the operator stays in the dialog to retry.
                        m_bDialogOpen = true;
                        return;
                    }

                    m_strComment = txtbComment.Text;
                    //Check If smart card is configured and valid
                    if (true == IsSmartCardConfigured) {
                        // The user box is read only when this was really a password login (domain
                        // box enabled or no readers); otherwise m_strUserName keeps the chosen
                        // certificate.
                        if (txtbDomain.Enabled || 0 == m_nReadersCount) {
                            m_strUserName = txtbUser.Text;
                        }
                        m_strDomainName = txtbDomain.Text;               
                        bool bRegisterWindow = false;
                        if (null != m_SmartCardWrapper) {
                            // Releases the window from smart card events once the login has
                            // passed.
                            bRegisterWindow = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, m_ReleaseWindow);
                            if (!bRegisterWindow) {
                                MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
                            }
                        }
                    }
                    else {
                        // "CORP\jdoe" gives domain "CORP" and user "jdoe"; a name with two or more
                        // backslashes splits into more than two parts and leaves both fields as
                        // they were.
                        if (!String.IsNullOrEmpty(strJoinedUserName) && strJoinedUserName.Contains("\\")) {
                            string[] splitted = strJoinedUserName.Split(new char[] { '\\' });
                            if (splitted.Length == 2) {
                                m_strDomainName = splitted[0];
                                m_strUserName = splitted[1];
                            }
                        }
                        else {
                            m_strDomainName = txtbDomain.Text;
                            m_strUserName = txtbUser.Text;
                        }

                    }

                    // Clears the veto so the close from DialogResult.OK goes through.
                    m_bDialogOpen = false;
                    this.DialogResult = DialogResult.OK;
                }
                else {
                    txtbPassword.Focus();
                    // Blocks the close that the button's designer DialogResult could start after a
                    // failed validation.
                    m_bDialogOpen = true;
                }
            }
            catch (Exception e1) {
                MessageUtil.LogErrorMessage("btnOK_Click of ACK Signature Dialog. Error: " + e1.ToString());
                // Any unexpected error ends the dialog as cancelled rather than leaving it half
                // done.
                this.DialogResult = DialogResult.Cancel;
            }
            finally
            {
                // Runs on every path, so a retry always starts with an empty password box and an
                // empty secure string.
                txtbPassword.Text = string.Empty;
                _securePasswordString.Clear();
            }
        }
        
        /// <summary>
        /// Releases the smart card event registration before cancelling; an error during that
        /// release is logged and the handler returns early.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            if (IsSmartCardConfigured) {
                try {
                    bool bUnRegisterWindow = false;
                    if (null != m_SmartCardWrapper) {
                        bUnRegisterWindow = m_SmartCardWrapper.ChangeSmartCardEventHandelState(this.Handle, m_ReleaseWindow);
                        if (!bUnRegisterWindow) {
                            MessageUtil.LogWarningMessage("Change Smart Card Event Handle for Unregistering Error");
                        }
                    }
                }
                catch (Exception e1) {
                    MessageUtil.LogErrorMessage("btnCancel_Click of ACK Signature Dialog. Error:" + e1.ToString());
                    return;
                }
            }
            this.DialogResult = DialogResult.Cancel;
        }
 
        /// <summary>
        /// Refreshes the reader count, then appends every certificate from the wrapper to the
        /// drop-down, sorts the list and selects the first entry. Each certificate is cast to
        /// string, so a non-string entry throws and is only logged by the outer catch.
        /// </summary>
        private void GetSmartCardDetails() {
            try { 
                string errorMessage = string.Empty;
                int readersCount = 0;
                if (null != m_CertificateArray) {
                    m_CertificateArray = null;
                }
                if (null != m_SmartCardWrapper) {
                    if (m_SmartCardWrapper.CheckConnectedSmartCardReaders(out readersCount, out errorMessage)) {
                        m_nReadersCount = readersCount;                       
                        if (readersCount > 0) {
                            bool bNoError = m_SmartCardWrapper.GetAllCertificates(out m_CertificateArray, out errorMessage);
                            if (bNoError) {
                                if (null != m_CertificateArray) {
                                    foreach (string item in m_CertificateArray) {
                                        combUserList.Items.Add(item);
                                    }
                                    if (combUserList.Items.Count > 1) {
                                        // ArrayList.Adapter wraps the drop-down's own item
                                        // collection, so Sort reorders the items in place.
                                        ArrayList temp = ArrayList.Adapter(combUserList.Items);
                                        temp.Sort();
                                    }

                                    if (combUserList.Items.Count > 0) {
                                        combUserList.SelectedIndex = 0;
                                        m_comboIndex = 0;
                                    }
                                }
                                else {
                                    MessageUtil.LogWarningMessage(errorMessage);
                                }
                            }
                        }
                    }
                    else {
                        //No smart card readers connected.
                        MessageUtil.DisplayErrorDialog(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
                        MessageUtil.LogWarningMessage(StringUtil.GetErrorMessage("ACK_No_Smart_Card_Readers"));
                    }
                }
            }
            catch(Exception e1) { 
                MessageUtil.LogErrorMessage("GetSmartCardDetails error: "+e1.ToString());
            }
        }

        /// <summary>
        /// Keeps m_strUserName equal to the selected certificate string; btnOK_Click passes it to
        /// the certificate credential lookup.
        /// </summary>
        private void combUserList_SelectedIndexChanged(object sender, EventArgs e) {
            if (combUserList.Items.Count > 0) {
                m_strUserName = combUserList.SelectedItem.ToString();
                m_comboIndex = (ushort) combUserList.SelectedIndex;
            }
        }
    
        /// <summary>
        /// Runs for every close, including Cancel and the title bar button, but only blocks one
        /// close after m_bDialogOpen was set.
        /// </summary>
        private void AckSignedCommentForm_FormClosing(object sender, FormClosingEventArgs e) {
            e.Cancel = m_bDialogOpen;
            m_bDialogOpen = false;
        }
 
        /// <summary>
        /// The certificate list is loaded here rather than in the constructor, and then only on the
        /// smart card path.
        /// </summary>
        private void AckSignedCommentForm_Shown(object sender, EventArgs e) {
            if (true == IsSmartCardConfigured && false == txtbDomain.Enabled && m_nReadersCount > 0) {  
                GetSmartCardDetails();
                if (LoggedUserName != string.Empty && DomainName != string.Empty)
                {
                    if (combUserList.Items.Count > 0)
                    {
                        // Each entry is split at the backslash and compared, ignoring case, with
                        // DomainName and LoggedUserName. With items "A\x" and "DOM\bob" and the
                        // logged user DOM\bob, the first item raises the index from -1 to 0, and
                        // the match adds 1 and stops, so index 1 is selected.
                        int itemIndex = -1;
                        StringComparer Comparer = StringComparer.OrdinalIgnoreCase;
                        foreach (string item in combUserList.Items)
                        {
                            string[] userNameToken = item.Split(new char[] { '\\' });
                            if (userNameToken.Length == 2)
                            {
                                if (Comparer.Compare(DomainName, userNameToken[0]) == 0)
                                {
                                    if (Comparer.Compare(LoggedUserName, userNameToken[1]) == 0)
                                    {
                                        itemIndex += 1;
                                        break;
                                    }
                                }
                            }
                            itemIndex += 1;
                        }

                        if (-1 != itemIndex)
                        {
                            combUserList.SelectedIndex = itemIndex;
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Reacts only on the password path. A backslash locks the domain box in INTOUCH or OS
        /// authentication and is refused with an error in other modes.
        /// </summary>
        private void txtbUser_TextChanged(object sender, EventArgs e) {
           if (!IsSmartCardConfigured) {
                string strUserName = txtbUser.Text;
                if (strUserName.Contains("\\")) {
                    if (EAUTHMODE.EAUTH_INTOUCH == GalaxySecurityAuthenticateMode
                        || EAUTHMODE.EAUTH_OS == GalaxySecurityAuthenticateMode) {
                        txtbDomain.Enabled = false;
                    }
                    else {
                        string strtInvalidChar = "Invalid character in configured authentication mode";
                        MessageUtil.DisplayErrorDialog(strtInvalidChar);
                        txtbUser.Focus();
                    }
                }
                else {
                    // The domain box is not re-enabled under ElleLix authentication or InTouch
                    // security.
                    if (EAUTHMODE.EAUTH_ELLELIX != GalaxySecurityAuthenticateMode
                        && !(INTOUCHSECMODE.eInTouch == AlarmClient.m_eIntouchSecMode)) {
                        txtbDomain.Enabled = true;
                    }
                }               
            }
        }

        /// <summary>
        /// The id is stored for WndProc to compare against; a zero id ends here with a warning, and
        /// the window is then not registered with the wrapper.
        /// </summary>
        private void RegisterWindowMessage() {
            string errorMessage = string.Empty;
            try {
                m_SmartCardRegMessageId = Win32.RegisterWindowMessage("Smartcard.Insert.Or.Remove");
                if (0 == m_SmartCardRegMessageId) {
                    MessageUtil.LogWarningMessage("Unable to Register Smart Card Window Message");
                    return;
                }
                else {
                    try {
                        IntPtr hWindow = System.IntPtr.Zero;
                        hWindow = this.Handle;
                        bool bRegisterWindow = false;
                        bRegisterWindow = m_SmartCardWrapper.ChangeSmartCardEventHandelState(hWindow, m_RegisterWindow);
                        if (!bRegisterWindow) {
                            MessageUtil.LogWarningMessage("Change Smart Card Event Handle State Error");
                        }
                    }
                    catch (Exception oSystemEx) {
                        MessageUtil.LogWarningMessage(oSystemEx.ToString());
                    } 
                }
            }
            catch (Exception e1) {
                MessageUtil.LogWarningMessage(e1.ToString());
            }
        }   
                         
        /// <summary>
        /// Every key press is handled here and marked Handled, so the text box never receives the
        /// typed character. Only the secure string and the mask display change.
        /// </summary>
        private void txtbPassword_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == (char)Keys.Back)
                ProcessBackspace();
            else
                ProcessNewCharacter(e.KeyChar);
            e.Handled = true;
        }

        /// <summary>
        /// Delete raises no KeyPress, so it is caught on KeyDown, and SuppressKeyPress stops the
        /// text box from deleting a mask character on its own.
        /// </summary>
        private void txtbPassword_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                ProcessDelete();
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Typing over a selection first removes it. Worked case: secure "abc", caret at 1, typing
        /// 'x' gives "axbc", four mask characters and the caret at 2.
        /// </summary>
        private void ProcessNewCharacter(char character) {           
            if (txtbPassword.SelectionLength > 0) {
                RemoveSelectedCharacters();
            }
            _securePasswordString.InsertAt(txtbPassword.SelectionStart, character);
            ResetDisplayCharacters(txtbPassword.SelectionStart + 1);
        }

        /// <summary>
        /// SelectionLength and SelectionStart stay fixed during the loop because the display is
        /// rebuilt only afterwards; removing at the same start n times drops the n selected
        /// characters.
        /// </summary>
        private void RemoveSelectedCharacters() {
            for (int i = 0; i < txtbPassword.SelectionLength; i++) {               
                _securePasswordString.RemoveAt(txtbPassword.SelectionStart);
            }
        }
        /// <summary>
        /// Rebuilding the text from scratch moves the caret to the start, so it is put back at
        /// caretPosition.
        /// </summary>
        private void ResetDisplayCharacters(int caretPosition) {
            txtbPassword.Text = new string(_passwordChar, _securePasswordString.Length);
            txtbPassword.SelectionStart = caretPosition;
        }
      
        /// <summary>
        /// With no selection and the caret at 0 nothing is removed; otherwise the character left of
        /// the caret goes and the caret moves back one place.
        /// </summary>
        private void ProcessBackspace() {
            if (txtbPassword.SelectionLength > 0) {
                RemoveSelectedCharacters();
                ResetDisplayCharacters(txtbPassword.SelectionStart);
            }
            else if (txtbPassword.SelectionStart > 0) {
                _securePasswordString.RemoveAt(txtbPassword.SelectionStart - 1);
                ResetDisplayCharacters(txtbPassword.SelectionStart - 1);
            }
        }

        private bool IsIgnorableKey(Keys key) {
            return key == Keys.Escape || key == Keys.Return;
        }

        /// <summary>
        /// Removes the selection or the character right of the caret; at the end of the text only
        /// the display is refreshed.
        /// </summary>
        private void ProcessDelete() {
            if (txtbPassword.SelectionLength > 0) {
                RemoveSelectedCharacters();
            }
            else if (txtbPassword.SelectionStart < txtbPassword.Text.Length) {
                _securePasswordString.RemoveAt(txtbPassword.SelectionStart);
            }
            ResetDisplayCharacters(txtbPassword.SelectionStart);
        }

        /// <summary>
        /// Handles the registered smart card message: an LParam of 0 removes the certificate named
        /// by WParam, 1 adds it and selects the first entry, and 2 empties the list. Every message
        /// then goes on to the base handler.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m) {
            if (m.Msg == m_SmartCardRegMessageId) {
                switch ((int)m.LParam) {
                    case 0:
                        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
                        string toBeRemoved = System.Runtime.InteropServices.Marshal.PtrToStringAuto(m.WParam);
                        // The loop stops right after a removal, so enumeration does not continue
                        // over the changed list.
                        foreach (string item in combUserList.Items) {
                            if (0 == comparer.Compare(toBeRemoved, item)) {
                                combUserList.Enabled = false;
                                combUserList.Items.Remove(item);
                                combUserList.Invalidate();
                                combUserList.Enabled = true;
                                break;
                            }
                        }
                        break;
                    case 1:
                        string toBeAdded = System.Runtime.InteropServices.Marshal.PtrToStringAuto(m.WParam);
                        combUserList.Items.Add(toBeAdded);
                        if (combUserList.Items.Count > 0) {
                            combUserList.SelectedIndex = 0;
                            m_comboIndex = 0;
                        }
                        break;
                    case 2:
                        combUserList.Items.Clear();
                        break;
                }
            }
            base.WndProc(ref m);
        }
        #endregion
        /// <summary>
        /// Unlike the Comment setter, this fills the box and leaves it editable.
        /// </summary>
        internal void UpdateComment(string comment) {
            txtbComment.Text = comment;
            txtbComment.Enabled = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Besides creating the controls, this wires the key, text, selection, Shown and
        /// FormClosing handlers, makes btnOK the Enter key target and btnCancel the Escape target,
        /// and gives btnOK DialogResult.OK, which the parameterised constructor resets to None.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AckSignedCommentForm));
            this.lblComment = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtbComment = new System.Windows.Forms.TextBox();
            this.txtbUser = new System.Windows.Forms.TextBox();
            this.txtbDomain = new System.Windows.Forms.TextBox();
            this.txtbPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.combUserList = new System.Windows.Forms.ComboBox();
            this.btnUsePassword = new System.Windows.Forms.Button();
            this.btnUseSmartCard = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblComment
            // 
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // lblDomain
            // 
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // txtbComment
            // 
            resources.ApplyResources(this.txtbComment, "txtbComment");
            this.txtbComment.Name = "txtbComment";
            // 
            // txtbUser
            // 
            resources.ApplyResources(this.txtbUser, "txtbUser");
            this.txtbUser.Name = "txtbUser";
            this.txtbUser.TextChanged += new System.EventHandler(this.txtbUser_TextChanged);
            // 
            // txtbDomain
            // 
            resources.ApplyResources(this.txtbDomain, "txtbDomain");
            this.txtbDomain.Name = "txtbDomain";
            // 
            // txtbPassword
            // 
            resources.ApplyResources(this.txtbPassword, "txtbPassword");
            this.txtbPassword.Name = "txtbPassword";
            this.txtbPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtbPassword_KeyPress);
            this.txtbPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbPassword_KeyDown);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // combUserList
            // 
            this.combUserList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combUserList.FormattingEnabled = true;
            resources.ApplyResources(this.combUserList, "combUserList");
            this.combUserList.Name = "combUserList";
            this.combUserList.SelectedIndexChanged += new System.EventHandler(this.combUserList_SelectedIndexChanged);
            // 
            // btnUsePassword
            // 
            this.btnUsePassword.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnUsePassword, "btnUsePassword");
            this.btnUsePassword.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnUsePassword.Image = Properties.Resources.Generic_Person_Logon_Disabled;
            this.btnUsePassword.Name = "btnUsePassword";
            this.btnUsePassword.UseVisualStyleBackColor = false;
            this.btnUsePassword.Click += new System.EventHandler(this.btnUsePassword_Click);
            // 
            // btnUseSmartCard
            // 
            resources.ApplyResources(this.btnUseSmartCard, "btnUseSmartCard");
            this.btnUseSmartCard.Image = Properties.Resources.smartcard_disabled;
            this.btnUseSmartCard.Name = "btnUseSmartCard";
            this.btnUseSmartCard.UseVisualStyleBackColor = true;
            this.btnUseSmartCard.Click += new System.EventHandler(this.btnUseSmartCard_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnUseSmartCard);
            this.groupBox1.Controls.Add(this.btnUsePassword);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // AckSignedCommentForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.combUserList);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtbPassword);
            this.Controls.Add(this.txtbDomain);
            this.Controls.Add(this.txtbUser);
            this.Controls.Add(this.txtbComment);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.lblComment);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AckSignedCommentForm";
            this.ShowIcon = false;
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.AckSignedCommentForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AckSignedCommentForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
