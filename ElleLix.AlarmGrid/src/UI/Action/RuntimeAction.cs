namespace ElleLix.AlarmGrid.UI.Action
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Constants = ElleLix.AlarmGrid.Common.Constants;
    using Grid = ElleLix.AlarmGrid.UI.Grid;
    using Log = ElleLix.AlarmGrid.Common.Log;
    using Localization = ElleLix.AlarmGrid.Common.Localization;
    using Security = ElleLix.Security;
    using SharedUtil = ElleLix.AlarmGrid.UI.Shared.Util;
    using PopupWindow = ElleLix.AlarmGrid.UI.PopupWindow;
    using System.IO;
    using ElleLix.AlarmGrid.Entity.Alarm;
    using Infragistics.Win.UltraWinGrid;
    using System.Xml;
    using UICommon = ElleLix.AlarmGrid.UI.CommonControl.Win32;
    using System.Xml.XPath;
    using Infragistics.Win.UltraWinDataSource;

    /// <summary>
    /// Class that creates UI Actions that will be bound to the events fired by UI Common.
    /// This class acts as bridge between UI Common and Action classes.
    /// </summary>
    public class RuntimeAction : BaseAction
    {
        /// <summary>
        /// private static member variable to store signature
        /// </summary>
        private static uint m_SuppressRequireAckSignature=0;

        /// <summary>
        /// static variable to read suppress ack from file only once.
        /// </summary>
        private static bool supressAckRequiredRead = false;

        /// <summary>
        /// The value is read from InTouch.ini once and then cached in static fields, so every
        /// instance in the process shares it. The flag is set only on a successful read. After an
        /// exception the property returns 0 and tries the file again on the next access.
        /// </summary>
        public static uint SuppressRequireAckSignature
        {
            get
            {
                if (supressAckRequiredRead)
                {
                    return m_SuppressRequireAckSignature;
                }
                else
                {
                    try
                    {
                        string m_inTouchAppPath = Localization.AlmCmtLocalization.InTouchAppPath;
                        const string inTouchIni = "InTouch.ini";
                        string strIniPath = Path.Combine(m_inTouchAppPath, inTouchIni);

                        // See if our INI file exists, if not use zero
                        if (File.Exists(strIniPath))
                        {
                            // GetPrivateProfileInt returns the default 0 when the key or section
                            // is absent. The cast to uint turns a negative entry into a large
                            // nonzero value, so -1 becomes 4294967295 and still counts as
                            // "suppress".
                            m_SuppressRequireAckSignature = Localization.NativeMethods.GetPrivateProfileInt("InTouch", "SuppressRequireAckSignature", 0, strIniPath);
                        }
                        else
                        {
                            m_SuppressRequireAckSignature = 0;
                        }
                        // The cached value is final only from this point on. Edits to InTouch.ini
                        // after the first read are not seen until the process restarts.
                        supressAckRequiredRead = true;
                    }
                    catch (Exception ex)
                    {
                        // An empty or invalid application path makes Path.Combine or the INI read
                        // throw. Falling back to 0 keeps the prefixed comment format.
                        m_SuppressRequireAckSignature = 0;
                        Log.Logger.GetLog().Trace("Error occurs when get SuppressRequireAckSignature: " + ex.ToString());
                    }
                }
                
                return m_SuppressRequireAckSignature;
            }
        }

        /// <summary>
        /// Standard Acknoledge Status flag
        /// True: for standard acknowledgment
        /// </summary>        
        internal bool standardAckStatus
        {
            get
            {
                return m_standardAckStatus;
            }
            set
            {
                m_standardAckStatus = value;
            }
        }
        
        /// <summary>
        /// Standard Acknoledge comment
        /// </summary>
        internal string standardAckComment
        {
            get
            {
                return m_standardAckComment;
            }
            set
            {
                m_standardAckComment = value;
            }
        }

        /// <summary>
        /// It gives whether the shelve signature is required by the grid control
        /// </summary>
        internal bool ShelveSignatureRequired
        {
            get
            {
                if (GridControl != null)
                {
                    return GridControl.RequiresShelveSignature;
                }
                return false;
            }
        }

        internal bool StandardShelveStatus
        {
            get
            {
                return m_standardShelveStatus;
            }
            set
            {
                m_standardShelveStatus = value;
            }
        }

        internal string StandardShelveComment
        {
            get
            {
                return m_standardShelveComment;
            }
            set
            {
                m_standardShelveComment = value;
            }
        }

        /// <summary>
        /// Represents Grid manager instance
        /// </summary>
        private Grid.IGridMgr gridMgr = null;        

        /// <summary>
        /// Enum to hold the value for ACK and dismiss
        /// </summary>
        Constants.AlarmACKType eAckType = Constants.AlarmACKType.AckNone;
        Constants.AlarmDismissType eDismissType = Constants.AlarmDismissType.DismissNone;

        /// <summary>
        /// Enum to hold the value for Shelve/Unshelve
        /// </summary>
        private Constants.AlarmShelveType eShelveType = ElleLix.AlarmGrid.Common.Constants.AlarmShelveType.ShelveNone;
        private Constants.AlarmUnshelveType eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveNone;

        private bool m_bIsSmartCardEnable = false;
        private bool m_bAreSmartConditionsMeet = false;
        private bool m_bIsSignedACKEnable = false;

        private string m_loginUserName = string.Empty;
        private string m_loginUserDomain = string.Empty;

        private bool m_IsMultipleAlarms = false;

        private bool m_standardAckStatus = false;
        private string m_standardAckComment = string.Empty;


        // Acknowledge by ack group regardless of "Alarm Runtime Behavior" settings
        private string m_strAckGroup = string.Empty;
        private string m_strAckProvider = string.Empty;

        //shelve
        private bool m_standardShelveStatus = false;
        private string m_standardShelveComment = string.Empty;

        /// <summary>
        /// Stores the config file security mode(old galaxy)
        /// This is for old galaxy only
        /// </summary>
        private Security.EAUTHMODE m_eAuthenticateMode = Security.EAUTHMODE.EOS_AUTH;

        /// <summary>
        /// Private default constructor.
        /// </summary>
        private RuntimeAction()
        {

        }

        public string AckGroupName
        {
            get { return m_strAckGroup; }
            set { m_strAckGroup = value; }
        }

        public string AckProviderName
        {
            get { return m_strAckProvider; }
            set { m_strAckProvider = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controlGrid"></param>
        public RuntimeAction(Grid.AlarmClient controlGrid)
        {
            GridControl = controlGrid;
            gridMgr = new Grid.GridMgr(controlGrid);
            
            // The smart-card and signed-ack checks run before the security mode is known. Both
            // results are only flags here and are combined later in GetComment and
            // GetShelveComment.
            this.m_bIsSmartCardEnable = this.IsSmartCardAuthenticationConfigured();
            m_bIsSignedACKEnable = IsSignedAckEnable();            
            
            Grid.AlarmClient.m_eIntouchSecMode = GetConfiguredInTouchSecurity();

            if (String.IsNullOrEmpty(Localization.AlmCmtLocalization.InTouchAppPath) ||
                Grid.AlarmClient.m_eIntouchSecMode == INTOUCHSECMODE.eElleLix)
            {
                // This must run before AreSmartConditionsMet, which only reads the mode stored by
                // this call. If the call fails, the mode keeps its initial EOS_AUTH and the
                // conditions evaluate to false.
                this.GetGalaxyAuthenticationMode();

                // Determine if we need to ask for signed Ack comments or not
                //again we need to do this only for new galaxy
                m_bAreSmartConditionsMeet = AreSmartConditionsMet();
            }
            else if (Grid.AlarmClient.m_eIntouchSecMode == INTOUCHSECMODE.eNone ||
                Grid.AlarmClient.m_eIntouchSecMode == INTOUCHSECMODE.eInTouch)
            {
                // Suppress Digital Signature when:
                //1. SecurityConfiguration tag is not configured in SecConfig.xml 
                //2. AuthenticationType is configured as InTouch_Security in SecConfig.xml 
                m_bAreSmartConditionsMeet = false;
            }
            else if (Grid.AlarmClient.m_eIntouchSecMode == INTOUCHSECMODE.eOS)
            {
                // OS security is reported only when the AccessControlListFilename attribute is
                // present. That is the smart-card case, so the smart conditions are treated as met
                // without asking the galaxy.
                m_bAreSmartConditionsMeet = true;
            }           
        }

        #region Toolbar Command

        public void Freeze()
        {
            // The freeze state is toggled from the current state, so two calls in a row return the
            // display to where it started.
            bool bIsFrozen = GridControl.AlarmStatusManager.IsFrozen();
            bIsFrozen = !bIsFrozen;

            gridMgr.FreezeDisplay(bIsFrozen);
        }

        public void QueryFilters()
        {
            gridMgr.ShowQueryFavorites();
        }

        public void Requery()
        {
            // Client modes up to 2 rerun the query on the existing connection, and higher modes
            // reconnect.
            if (GridControl.ClientMode <= (int)Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
                gridMgr.Requery();
            else
                gridMgr.Connect();
        }

        public void ResetWidths()
        {
            gridMgr.Reset();
        }

        public void Sort()
        {
            gridMgr.ShowSort();
        }

        public void Statistics()
        {
            gridMgr.ShowStatistics();
        }

        #endregion

        #region Alarm RuntimeBehavior


        public void AckAll(bool bFiredFromScript = false)
        {
            eAckType = Constants.AlarmACKType.AckAll;

            // acknowledge the all alarms with the comment entered by the user
            DialogResult dialogResult = DialogResult.OK;            
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            // Cancel leaves the alarms untouched. eAckType has already been updated and keeps the
            // new kind.
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckAll(comment);
        }

        public void AckSelected(bool bFiredFromScript = false)
        {
            if (!HasUnackedAlarm())
                return;

            eAckType = Constants.AlarmACKType.AckSelected;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckSelected(comment);
        }

        public void AckSelectedGroups(bool bFiredFromScript = false)
        {
            eAckType = Constants.AlarmACKType.AckSelectedGroup;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            // We need not look at what the dispay term is.
            string comment = GetComment(ref dialogResult, bFiredFromScript);            
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckSelectedGroup(comment);
        }

        public void AckGroup(bool bFiredFromScript = false)
        {
            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            // We need not look at what the dispay term is.
            eAckType = Constants.AlarmACKType.AckGroup;
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckGroup(m_strAckProvider, m_strAckGroup, comment);
        }

        public void AckSelectedPriorities(bool bFiredFromScript = false)
        {
            eAckType = Constants.AlarmACKType.AckSelectedPriorites;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckSelectedPriority(comment);
        }
        
        public void AckSelectedTags(bool bFiredFromScript = false)
        {
            eAckType = Constants.AlarmACKType.AckSelectedTags;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckSelectedTag(comment);
        }

        public void AckVisible(bool bFiredFromScript = false)
        {
            eAckType = Constants.AlarmACKType.AckVisible;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.AckVisible(comment);
        }

        internal void DismissAll(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissAll;

            // acknowledge the all alarms with the comment entered by the user
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript,true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissAll(comment);
        }

        internal void DismissSelected(bool bFiredFromScript = false)
        {
            if (!HasUnackedAlarm())
                return;

            eDismissType = Constants.AlarmDismissType.DismissSelected;

            // acknowledge the selected rows (represents alarms) with the comment
            var comment = "";
            DialogResult dialogResult = DialogResult.OK;
            comment = GetComment(ref dialogResult, bFiredFromScript,true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissSelected(comment);
        }


        internal void DismissSelectedGroups(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissSelectedGroup;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;            
            string comment = GetComment(ref dialogResult, bFiredFromScript,true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissSelectedGroup(comment);
        }

        internal void DismissGroup(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissGroup;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;            
            string comment = GetComment(ref dialogResult, bFiredFromScript, true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            // Dismiss by group
            gridMgr.DismissGroup(m_strAckProvider, m_strAckGroup, comment);
        }

        internal void DismissVisible(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissVisible;
            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript, true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissVisible(comment);
        }
        
        internal void DismissSelectedPriorities(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissSelectedPriorites;
            
            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;
            string comment = GetComment(ref dialogResult, bFiredFromScript,true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissSelectedPriority(comment);
        }

        internal void DismissSelectedTags(bool bFiredFromScript = false)
        {
            eDismissType = Constants.AlarmDismissType.DismissSelectedTags;

            // acknowledge the selected rows (represents alarms) with the comment
            DialogResult dialogResult = DialogResult.OK;            
            string comment = GetComment(ref dialogResult, bFiredFromScript,true);
            if (dialogResult == DialogResult.Cancel)
            {
                // no need to exit, just dont ack the alarms.
                return;
            }
            gridMgr.DismissSelectedTag(comment);
        }


        public void HideAll()
        {
            // Once the filter limit is exceeded, the error message is shown and nothing is hidden.
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideAll();
            }
        }

        public void HideSelected()
        {
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideSelected();
            }
        }

        public void HideSelectedGroups()
        {
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideSelectedGroup();
            }
        }

        public void HideSelectedPriorities()
        {
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideSelectedPriority();
            }
        }

        public void HideSelectedTags()
        {
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideSelectedTag();
            }
        }

        public void HideVisible()
        {
            if (!IsExceedFilterLimit())
            {
                gridMgr.HideVisible();
            }
        }

        public void ShowHidden()
        {
            gridMgr.ShowHidden();
        }

        public void UnhideAll()
        {
            gridMgr.UnHideAll();
        }

        private DialogResult ShelveComment(out string comment, ref string ShelveDuration, ref string ShelveReason)
        {
            DialogResult dialogResult = DialogResult.OK;
            // The ref values are reset before the dialog opens, so a cancelled dialog hands back
            // empty duration and reason strings.
            ShelveDuration = string.Empty;
            ShelveReason = string.Empty;
            // true selects shelve mode in the dialog, and UnShelveComment passes false.
            comment = GetShelveComment(ref dialogResult, true, ref ShelveDuration, ref ShelveReason);
            if (dialogResult == DialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        public void ShelveSelected()
        {
            eShelveType = Constants.AlarmShelveType.ShelveSelected;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            // The shelve call runs only when the dialog returns OK.
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelected(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveAll()
        {
            eShelveType = Constants.AlarmShelveType.ShelveAll;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveAll(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveSelectedGroups()
        {
            eShelveType = Constants.AlarmShelveType.ShelveSelectedGroup;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedGroup(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveSelectedPriorities()
        {
            eShelveType = Constants.AlarmShelveType.ShelveSelectedPriorites;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedPriority(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveSelectedSeverities()
        {
            eShelveType = Constants.AlarmShelveType.ShelveSelectedSeverities;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedSeverity(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveSelectedTags()
        {
            eShelveType = Constants.AlarmShelveType.ShelveSelectedTags;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedTag(comment, ShelveDuration, ShelveReason);
        }

        public void ShelveVisible()
        {
            eShelveType = Constants.AlarmShelveType.ShelveVisible;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (ShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveVisible(comment, ShelveDuration, ShelveReason);
        }

        private DialogResult UnShelveComment(out string comment, ref string ShelveDuration, ref string ShelveReason)
        {
            DialogResult dialogResult = DialogResult.OK;
            ShelveDuration = string.Empty;
            ShelveReason = string.Empty;
            // The same comment dialog is used with ShelveMode false.
            comment = GetShelveComment(ref dialogResult, false, ref ShelveDuration, ref ShelveReason);
            if (dialogResult == DialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        public void UnshelveSelected()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveSelected;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelected(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveAll()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveAll;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveAll(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveSelectedGroups()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveSelectedGroup;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedGroup(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveSelectedPriorities()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveSelectedPriorites;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedPriority(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveSelectedSeverities()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveSelectedSeverities;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedSeverity(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveSelectedTags()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveSelectedTags;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveSelectedTag(comment, ShelveDuration, ShelveReason);
        }

        public void UnshelveVisible()
        {
            eUnshelveType = ElleLix.AlarmGrid.Common.Constants.AlarmUnshelveType.UnshelveVisible;
            string comment;
            string ShelveDuration = string.Empty;
            string ShelveReason = string.Empty;
            if (UnShelveComment(out comment, ref ShelveDuration, ref ShelveReason) == DialogResult.OK)
                gridMgr.ShelveVisible(comment, ShelveDuration, ShelveReason);
        }

        #endregion

        #region Private Member Function

        /// <summary>
        /// Test method to check if SmartCard Authentication is configured
        /// </summary>
        /// <returns>bool value to represent true or false for SmartCard authentication</returns>
        private bool IsSmartCardAuthenticationConfigured()
        {
            // The result is true only if menu.bin marks smart-card use and SecConfig.xml also
            // names ElleLix_Security, or OS_Security with AccessControlListFilename. A missing
            // file or any exception gives false.
            bool bStatus = false;

            //first check if this is an OS Security or InTouch_Security system
            if (String.IsNullOrEmpty(Localization.AlmCmtLocalization.InTouchAppPath))
            {
                return false;
            }


            // This will be configured only if a smart card is configured in the system
            //this is checked by reading the menu.bin file
            try
            {
                bool bIsSCConfigured = false;
                string InTouchAppPath = Localization.AlmCmtLocalization.InTouchAppPath;
                string openFileFullPath = InTouchAppPath + "\\menu.bin";


                //no use of going forward if this file does not exist
                if (!File.Exists(openFileFullPath))
                {
                    return false;
                }
                using (var fileBinaryReader = new System.IO.BinaryReader(File.OpenRead(openFileFullPath)))
                {
                    // The whole file is read into memory in one call. The int cast limits this to
                    // files under 2 GB.
                    int fileSize = (int)fileBinaryReader.BaseStream.Length;
                    byte[] fileContents = fileBinaryReader.ReadBytes(fileSize);

                    for (int index = 0; index < fileContents.Length; index++)
                    {
                        //we know that '67' is a value in the file, the second byte after it is
                        //what we are interested in to check if smartcard authentication
                        //is configured. If it is '1' then yes.
                        if (fileContents[index] == 0x67)
                        {
                            //make sure there is another byte available.
                            if ((index + 2) < fileContents.Length)
                            {
                                if (0x1 == fileContents[(index + 2)])
                                {
                                    bIsSCConfigured = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!bIsSCConfigured)
                {
                    return false;
                }


                //now as this system is deemed to be configured for a smart card, we check
                //the AuthenticationType tag in SecConfig.xml.
                // It is confirmed that it is okay to check for an OS security only system by going
                //through the SecConfig.xml and checking the AuthenticationType tag.

                string configFilePath = InTouchAppPath + "\\SecConfig.xml";
                String secAuthtype = string.Empty;

                if (!File.Exists(configFilePath))
                {
                    return false;
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(configFilePath);
                XmlElement xRootElement = xDoc.DocumentElement;

                // The XML must have SecurityConfiguration as its root and AuthenticationType as
                // its first child node. A comment or whitespace node placed first makes the check
                // fail and returns false. Element names and values are compared case-sensitively.
                if (xRootElement != null && xRootElement.Name.Equals("SecurityConfiguration"))
                {
                    XmlNode xNode = xRootElement.FirstChild;

                    if (xNode != null && xNode.Name.Equals("AuthenticationType"))
                    {
                        secAuthtype = xNode.InnerText;

                        if (secAuthtype.Equals("ElleLix_Security"))
                        {
                            //smart card is possible only at new galaxy
                            bStatus = true;
                        }
                        else if (secAuthtype.Equals("OS_Security"))
                        {
                            //could still be a smart card.
                            XmlAttributeCollection xAttributes = xNode.Attributes;
                            foreach (XmlAttribute attribute in xAttributes)
                            {
                                if (attribute.Name.Equals("AccessControlListFilename"))
                                {
                                    bStatus = true;
                                }

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage("IsSmartCardAuthenticationConfigured error: " + ex.ToString());
            }

            return bStatus;
        }

        /// <summary>
        /// Checks if a signed acknowledgement is required
        /// </summary>
        /// <returns>bool value to represent true or false for signed acknowledgement</returns>
        internal bool IsSignedAckEnable()
        {
            // This also updates m_bIsSignedACKEnable, but only ever to true. A later call that
            // finds signatures not required leaves an earlier true in place.
            bool bSigEnable = false;
            if (GridControl != null)
            {
                if (GridControl.AckSignature.Required)
                {
                    m_bIsSignedACKEnable = bSigEnable = true;
                }
            }
            return bSigEnable;
        }

        /// <summary>
        /// Check to see if the user is logged in and then proceed with the rest of the decision making.
        ///  If user is logged in, use switch user form to ack
        ///  else go to ack form directly.
        /// </summary>
        /// <returns></returns>
        private bool IsAnyUserLoggedIn()
        {
            // The operator name and domain fields are not cleared at the start of a call. A
            // missing context parameter therefore leaves the values from an earlier call in place,
            // and those still count as logged in.
            bool bIsUserLoggedIn = false;

            if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorName.ToString()) != null)
            {
                // The operator id is tried first. The display name is used only when the id is
                // missing or an empty string.
                this.m_loginUserName = Convert.ToString(GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperator.ToString()));

                if (string.Empty == this.m_loginUserName)
                {
                    if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorName.ToString()) != null)
                    {
                        this.m_loginUserName = GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorName.ToString()).ToString();
                    }
                }
            }

            if (GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorDomain.ToString()) != null)
            {
                m_loginUserDomain = GridControl.UIContext.GetParameter(Constants.ContextKey.LoginOperatorDomain.ToString()).ToString();                    
            }

            if (m_loginUserName != string.Empty)
            {
                bIsUserLoggedIn = true;
            }

            return bIsUserLoggedIn;
        }

        /// <summary>
        /// Errors from the security component are only logged. The stored mode then stays as it
        /// was, EOS_AUTH unless set earlier.
        /// </summary>
        private void GetGalaxyAuthenticationMode()
        {
            try
            {
                Security.EAUTHMODE m_authenticateMode = Security.EAUTHMODE.EOS_AUTH;

                Security.UserAuthenticatorClass objAuthenticator = new Security.UserAuthenticatorClass();

                // An empty node name is passed, and the call fills in the mode through its out
                // parameter.
                objAuthenticator.GetAuthenticationMode("", out m_authenticateMode);

                this.m_eAuthenticateMode = m_authenticateMode;
            }
            catch (Exception ex)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogErrorMessage( "GetGalaxyAuthenticatioMode of RuntimeAction class. Error: " + ex.ToString());
            }
        }

        private INTOUCHSECMODE GetConfiguredInTouchSecurity()
        {
            // eNone is the result for a missing file, a missing AuthenticationType node, an
            // unknown value, OS_Security without an ACL file name, and any exception, including an
            // empty or null application path.
            INTOUCHSECMODE eIntouchSecMode = INTOUCHSECMODE.eNone;

            try
            {

                string m_inTouchAppPath = Localization.AlmCmtLocalization.InTouchAppPath;

                //
                // The SecConfig.xml will have the authentication type as authentication type
                // process the XML file and read the contents of it.
                //

                string configFilePath = Path.Combine(m_inTouchAppPath, "SecConfig.xml");

                string secAuthtype = string.Empty;

                if (File.Exists(configFilePath))
                {
                    XPathDocument doc = new XPathDocument(configFilePath);
                    XPathNavigator nav = doc.CreateNavigator();

                    // The "//" prefix matches the element anywhere in the document, so the root
                    // need not be SecurityConfiguration, unlike the check in
                    // IsSmartCardAuthenticationConfigured.
                    XPathNavigator node = nav.SelectSingleNode("//SecurityConfiguration/AuthenticationType");

                    if (node != null)
                    {
                        secAuthtype = node.Value;

                        switch (secAuthtype)
                        {
                            case "ElleLix_Security":
                                eIntouchSecMode = INTOUCHSECMODE.eElleLix;
                                break;
                            case "InTouch_Security":
                                eIntouchSecMode = INTOUCHSECMODE.eInTouch;
                                break;
                            case "OS_Security":
                                //InTouch has backward compatibility for OS security with SmartCard. 
                                //First check if the AuthenticationType tag in SecConfig.xml has attribute AccessControlListFilename.
                                //If yes, then the security mode should be SmartCard.
                                //Else it is just OS Security mode (without SmartCard).
                                if (node.HasAttributes)
                                {
                                    string acsFileName = node.GetAttribute("AccessControlListFilename", String.Empty);

                                    // An empty attribute value counts the same as no attribute and
                                    // leaves the mode at eNone.
                                    if (!String.IsNullOrEmpty(acsFileName))
                                    {
                                        eIntouchSecMode = INTOUCHSECMODE.eOS;
                                    }
                                }
                                break;
                            default:
                                eIntouchSecMode = INTOUCHSECMODE.eNone;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.LogInfoMessage("GetConfiguredInTouchSecurity error: " + ex.ToString());
            }

            return eIntouchSecMode;
        }

        /// <summary>
        /// Check if the selected rows has signed alarms
        /// </summary>
        /// <param name="eAlarmSelection"></param>
        /// <returns></returns>
        internal bool IsAlarmsInSignedAckPriorityRange(Constants.AlarmACKType eAlarmSelection)
        {
            bool Flag = false;
           
            if (eAlarmSelection != Constants.AlarmACKType.AckNone)
            {
                switch (eAlarmSelection)
                {
                    case Constants.AlarmACKType.AckAll:
                        Flag = SignedPriorityRange_AckAll();
                        break;
                    case Constants.AlarmACKType.AckVisible:
                        Flag = SignedPriorityRange_AckVisible();
                        break;
                    case Constants.AlarmACKType.AckGroup:
                        Flag = IsAlarmGroupInSignedAckPriorityRange(m_strAckGroup,Constants.AlarmACKType.AckGroup);
                        break;
                    case Constants.AlarmACKType.AckSelected:
                    case Constants.AlarmACKType.AckSelectedGroup:
                    case Constants.AlarmACKType.AckSelectedPriorites:
                    case Constants.AlarmACKType.AckSelectedTags:
                        Flag = SignedPriorityRange_AckSelected();
                        break;

                    default:
                        break;
                }            
            }
                
            return Flag;
        }

        /// <summary>
        /// Check if the selected rows has signed alarms
        /// </summary>
        /// <param name="eAlarmSelection"></param>
        /// <returns></returns>
        internal bool IsAlarmsInSignedAckPriorityRange(Constants.AlarmDismissType eAlarmSelection)
        {
            bool Flag = false;            
            if (eAlarmSelection != Constants.AlarmDismissType.DismissNone)
            {
                switch (eAlarmSelection)
                {
                    case Constants.AlarmDismissType.DismissAll:
                        Flag = SignedPriorityRange_AckAll();
                        break;
                    case Constants.AlarmDismissType.DismissVisible:
                        Flag = SignedPriorityRange_AckVisible();
                        break;
                    case Constants.AlarmDismissType.DismissGroup:
                        // Dismiss by group reuses the ack-group check with the same group name.
                        Flag = IsAlarmGroupInSignedAckPriorityRange(m_strAckGroup, Constants.AlarmACKType.AckGroup);
                        break;
                    case Constants.AlarmDismissType.DismissSelected:
                    case Constants.AlarmDismissType.DismissSelectedGroup:
                    case Constants.AlarmDismissType.DismissSelectedPriorites:
                    case Constants.AlarmDismissType.DismissSelectedTags:
                        Flag = SignedPriorityRange_AckSelected();
                        break;

                    default:
                        break;
                }
            }
            
            return Flag;
        }

        /// <summary>
        /// Checks if any alarm of the given group is in the signed priority range
        /// </summary>
        /// <param name="sGroup"></param>
        /// <returns></returns>
        internal bool IsAlarmGroupInSignedAckPriorityRange(string sGroup, Constants.AlarmACKType eAlarmGroup)
        {
            bool bFlag = false;

            // An empty group name never requires a signature.
            if (sGroup == string.Empty)
                return bFlag;

            if (eAlarmGroup == Constants.AlarmACKType.AckGroup)
            {
                foreach (UltraGridRow row in this.GridControl.GetGridEAC().Rows)
                {
                    UltraDataRow objBase = row.ListObject as UltraDataRow;
                    if (objBase != null)
                    {
                        Alarm alarm = objBase.Tag as Alarm;
                        if (alarm != null && alarm.Group == sGroup && ValidateSignedPriority(alarm.Priority))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            return bFlag;
        }

        private bool ValidateSignedPriority(int iPriorityVal)
        {
            // Both bounds are inclusive. For example, with MinPriority 1 and MaxPriority 500,
            // alarms of priority 1 and 500 both need a signature, while 501 does not.
            if (iPriorityVal >= this.GridControl.AckSignature.MinPriority &&
                iPriorityVal <= this.GridControl.AckSignature.MaxPriority)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// method to check if any of the alarms in the signed priority range is exist for Acknowledge/Dismiss AllAlarms
        /// </summary>
        /// <returns></returns>
        private bool SignedPriorityRange_AckAll()
        {
            // Every grid row counts here, including rows that are not alarms. With two rows of
            // which only one holds an Alarm, the form is still told there are multiple alarms.
            if (this.GridControl.GetGridEAC().Rows.Count > 1)
                m_IsMultipleAlarms = true;
            else
                m_IsMultipleAlarms = false;

            // Rows whose list object is not an UltraDataRow carrying an Alarm are skipped. The
            // first alarm found in the signed range ends the scan.
            foreach (UltraGridRow row in this.GridControl.GetGridEAC().Rows)
            {
                 
                UltraDataRow objBase = row.ListObject as UltraDataRow;
                    if (objBase != null)
                    {
                        Alarm alarm = objBase.Tag as Alarm;
                        if (alarm != null  && ValidateSignedPriority(alarm.Priority))
                        {
                            return true;
                        }
                    }
            }
            return false;
        }

        /// <summary>
        /// --ACK/Dismiss Method to check if any of the alarms in the signed priority range is exist for.
        ///  Like AckSelected, AckSelectedGroup,AckSelectedPriorities & AckSelectedtags
        ///  Dismiss Selected, dissmiss selected group, dissmiss selected priorities & dissmiss selected tags 
        /// </summary>
        /// <returns></returns>
        private bool SignedPriorityRange_AckSelected()
        {
            // Only the rows currently selected in the grid are checked. Selecting by group,
            // priority or tag still looks at the selected rows, not at all rows sharing that
            // group, priority or tag.
            if (this.GridControl.GetGridEAC().Selected.Rows.Count > 1)
            {
                m_IsMultipleAlarms = true;
            }
            else
            {
                m_IsMultipleAlarms = false;
            }

            foreach (UltraGridRow row in this.GridControl.GetGridEAC().Selected.Rows)
            {

                UltraDataRow objBase = row.ListObject as UltraDataRow;
                if (objBase != null)
                {
                    Alarm alarm = objBase.Tag as Alarm;
                    if (alarm != null && ValidateSignedPriority(alarm.Priority))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// --ACK/Dismiss Method to check if any of the alarms in the signed priority range is exist for.
        /// Both ack visible and Dismiss visible
        /// </summary>
        /// <returns></returns>
        /// both Ack visible and DismissVisible only
        private bool SignedPriorityRange_AckVisible()
        {
            // Only the rows in the active scroll region's visible set are checked, so rows
            // scrolled out of view are not considered.
            if (this.GridControl.GetGridEAC().ActiveRowScrollRegion.VisibleRows.Count > 1)
            {
                m_IsMultipleAlarms = true;
            }
            else
            {
                m_IsMultipleAlarms = false;
            }
            foreach (Infragistics.Win.UltraWinGrid.VisibleRow row in this.GridControl.GetGridEAC().ActiveRowScrollRegion.VisibleRows)
            {                
                    UltraDataRow objBase = row.Row.ListObject as UltraDataRow;
                    if (objBase != null)
                    {
                        Alarm alarm = objBase.Tag as Alarm;
                        if (alarm != null && ValidateSignedPriority(alarm.Priority))
                        {
                            return true;
                        }
                    }
            }          
            return false;
        }
              
        
        /// <summary>
        /// Method to see if pre condition of Old Galaxy with OS-security are met
        /// </summary>
        /// <returns></returns>
        private bool AreSmartConditionsMet()
        {
            // Only ElleLix and smart-card galaxy authentication qualify, and OS authentication
            // does not.
            if (m_eAuthenticateMode == Security.EAUTHMODE.EARCH_AUTH  || m_eAuthenticateMode == Security.EAUTHMODE.ESMARTCARD_AUTH)
            {
                return true;
            }
           else
           {
                return false;
           }
        }

        /// <summary>
        /// Creates a form for confirmation of a comment and invokes the same.
        /// </summary>
        /// <param name="dialogResult">value returned from the ack/dimiss comment form</param>
        /// <returns>returns the comment if it is typed or picked from preset message if preset messages are enables</returns>
        private string GetComment(ref DialogResult dialogResult, bool bFiredFromScript, bool bDismiss = false)
        {
            string comment = string.Empty;
            PopupWindow.AckSignedCommentForm ackSigCommentForm = null;

            try
            {
                bool bIsUserLoggedIn = IsAnyUserLoggedIn();
                // Besides the yes/no answer, this check sets m_IsMultipleAlarms for the All,
                // Visible and Selected kinds. It must therefore run before either signed form is
                // constructed below. The Group kind leaves that flag as the previous action set
                // it.
                bool bIsSignedAlarmspresent = bDismiss ? IsAlarmsInSignedAckPriorityRange(eDismissType) : IsAlarmsInSignedAckPriorityRange(eAckType);

                // When Administration is awailable then login/logout not applicable
                //so in this case we do not have to check the SmartCard configuration
                // Script checks
                //in OS_Security without scripts check, if the comment dialog is suppressed, then the login failed bacause of invalid username/password 
                bool bIsAdministrationAvailable = String.IsNullOrEmpty(Localization.AlmCmtLocalization.InTouchAppPath);

                // Suppress Digital Signature when both conditions are false					
                if ((m_bIsSignedACKEnable && Grid.AlarmClient.m_eIntouchSecMode != INTOUCHSECMODE.eNone)||
                    (m_bIsSignedACKEnable && bIsAdministrationAvailable &&
                    m_eAuthenticateMode != Security.EAUTHMODE.EOS_AUTH))
                {
                    //below is for digital signature = true and not that case. 
                    if (!bIsSignedAlarmspresent)
                    {
                        if (bIsUserLoggedIn)
                        {
                            if (GridControl.AckComment.UseDefault)
                            {
                                // so, return the default value, no need to show the comment form.
                                dialogResult = DialogResult.OK;
                                comment = GridControl.AckComment.DefaultValue;
                            }
                            else
                            {
                                using (PopupWindow.AckCommentFrom commentForm = new PopupWindow.AckCommentFrom(bDismiss))
                                {
                                    if (bFiredFromScript && GridControl.ParentForm == null)
                                        SendMessageToView();

                                    dialogResult = commentForm.ShowDialog(GridControl.ParentForm);
                                    comment = commentForm.Comment;
                                }
                            }
                            // In this path the "Std" prefix is added whatever
                            // SuppressRequireAckSignature says. On Cancel the comment is still
                            // returned, but every caller discards it.
                            return bDismiss ? "Std DISMISS - " + comment : "Std ACK - " + comment;
                        }
                    }

                    //the same in script if it's comment then we need to return
                    if (this.m_bIsSmartCardEnable && m_bAreSmartConditionsMeet)
                    {
                        // The first argument tells the form that a smart-card login is possible.
                        // That requires both a smart card configured in menu.bin/SecConfig.xml and
                        // smart conditions met for the current security mode.
                        ackSigCommentForm = new PopupWindow.AckSignedCommentForm(true,
                            m_IsMultipleAlarms, m_eAuthenticateMode, bDismiss);
                    }
                    else
                    {
                        ackSigCommentForm = new PopupWindow.AckSignedCommentForm(false,
                            m_IsMultipleAlarms, m_eAuthenticateMode, bDismiss);
                    }

                    // The default comment only pre-fills the signed form. Unlike the unsigned
                    // path, the dialog is still shown because credentials are needed.
                    if (GridControl.AckComment.UseDefault)
                    {
                        ackSigCommentForm.Comment = GridControl.AckComment.DefaultValue;
                    }
                   
                        // The logged-in user is pre-filled, but the form may change it. The
                        // signing user is read back from the form after ShowDialog, not taken from
                        // these fields.
                        if (bIsUserLoggedIn)
                        {
                            ackSigCommentForm.UserName = this.m_loginUserName;
                            ackSigCommentForm.DomainName = m_loginUserDomain;
                            ackSigCommentForm.LoggedUserName = this.m_loginUserName;
                            ackSigCommentForm.IsUserLogged = bIsUserLoggedIn;
                        }

                    // This flag is set before the dialog opens and stays set even if the operator
                    // cancels.
                    GridControl.IsSignatureComment = true;


                    // Passing the comments in case of standard acknowledgment
                    //updating the comments if the standard acknowledgment is being used.
                    if (this.m_standardAckStatus)
                    {
                        ackSigCommentForm.UpdateComment(this.standardAckComment);                        
                    }
                    

                    if (bFiredFromScript && GridControl.ParentForm == null)
                        SendMessageToView();

                    dialogResult = ackSigCommentForm.ShowDialog(this.GridControl.ParentForm);
                    // The signing user, domain and smart-card state are copied to the grid after
                    // every close, Cancel included. They overwrite the values from any earlier
                    // signature.
                    GridControl.SigLoginOperatorName = ackSigCommentForm.UserName;
                    GridControl.SigLoginOpeatorDomain = ackSigCommentForm.DomainName;
                    GridControl.IsSmartCardLogin = ackSigCommentForm.IsSmartCardConfigured;

                    // The "Signed ACK - " or "Signed DISMISS - " prefix is added only while
                    // SuppressRequireAckSignature reads 0. Any nonzero INI value passes the dialog
                    // text through unchanged.
                    if (SuppressRequireAckSignature == 0)
                        comment = bDismiss ? "Signed DISMISS - " + ackSigCommentForm.Comment : "Signed ACK - " + ackSigCommentForm.Comment;
                    else
                        comment = ackSigCommentForm.Comment;
                }
                // Suppress Digital Signature when there is no active security. 
                //Just show the comment dialog for Ack/Dismissal
                else
                {
                    if (GridControl.AckComment.UseDefault)
                    {
                        // so, return the default value, no need to show the comment form.
                        dialogResult = DialogResult.OK;
                        comment = GridControl.AckComment.DefaultValue;
                    }
                    else
                    {
                        if (bFiredFromScript && GridControl.ParentForm == null)
                            SendMessageToView();

                        using (PopupWindow.AckCommentFrom commentForm = new PopupWindow.AckCommentFrom(bDismiss))
                        {
                            dialogResult = commentForm.ShowDialog(GridControl.ParentForm);
                            comment = commentForm.Comment;
                        }
                    }

                    // Without the prefix, the comment is stored exactly as typed or as the
                    // configured default.
                    if (SuppressRequireAckSignature == 0)
                        comment = bDismiss ? "Std DISMISS - " + comment : "Std ACK - " + comment;
                }

            }
            finally
            {
                // The signed form is created outside a using block because it is built in one of
                // two branches. Disposing it in finally releases it even when ShowDialog or the
                // security calls throw.
                if (ackSigCommentForm != null)
                {
                    ackSigCommentForm.Dispose();
                }

            }
            return comment;
        }

        /// <summary>
        /// Creates a form for confirmation of a comment and invokes the same.
        /// </summary>
        /// <param name="dialogResult">value returned from the ack/dimiss comment form</param>
        /// <returns>returns the comment if it is typed or picked from preset message if preset messages are enables</returns>
        private string GetShelveComment(ref DialogResult dialogResult, bool ShelveMode, ref string ShelveDuration, ref string ShelveReason)
        {
            string comment = string.Empty;
            PopupWindow.ShelveCommentForm shelveSigCommentForm = null;
            try
            {
                bool bIsUserLoggedIn = IsAnyUserLoggedIn();               
                bool bIsAdministrationAvailable = String.IsNullOrEmpty(Localization.AlmCmtLocalization.InTouchAppPath);
                
                // This follows the same rule as the ack signature check, but it is driven by the
                // grid's shelve signature setting instead of the ack one. Shelve and unshelve
                // share this method and are told apart only by ShelveMode.
                if ((ShelveSignatureRequired && Grid.AlarmClient.m_eIntouchSecMode != INTOUCHSECMODE.eNone)||
                    (ShelveSignatureRequired && bIsAdministrationAvailable &&
                    m_eAuthenticateMode != Security.EAUTHMODE.EOS_AUTH))
                {
                    
                    //the same in script if it's comment then we need to return
                    if (this.m_bIsSmartCardEnable && m_bAreSmartConditionsMeet)
                    {
                        // m_IsMultipleAlarms is not recomputed for shelving. It keeps whatever the
                        // last ack or dismiss check left, and false before any such check.
                        shelveSigCommentForm = new PopupWindow.ShelveCommentForm(true,
                            m_IsMultipleAlarms, m_eAuthenticateMode);
                    }
                    else
                    {
                        shelveSigCommentForm = new PopupWindow.ShelveCommentForm(false,
                            m_IsMultipleAlarms, m_eAuthenticateMode);                        
                    }

                    shelveSigCommentForm.ShelveMode = ShelveMode;
                    
                    if (bIsUserLoggedIn)
                    {
                        shelveSigCommentForm.UserName = this.m_loginUserName;
                        shelveSigCommentForm.DomainName = m_loginUserDomain;
                        shelveSigCommentForm.LoggedUserName = this.m_loginUserName;
                        shelveSigCommentForm.IsUserLogged = bIsUserLoggedIn;
                    }

                    GridControl.IsSignatureComment = true;

                    // As with acks, the signer details are copied back whether or not the dialog
                    // was cancelled.
                    dialogResult = shelveSigCommentForm.ShowDialog(this.GridControl.ParentForm);
                    GridControl.SigLoginOperatorName = shelveSigCommentForm.UserName;
                    GridControl.SigLoginOpeatorDomain = shelveSigCommentForm.DomainName;
                    GridControl.IsSmartCardLogin = shelveSigCommentForm.IsSmartCardConfigured;
                    // Duration and reason come back through the ref parameters. They are empty
                    // strings unless the form fills them.
                    comment = shelveSigCommentForm.ShelveCommandString;
                    ShelveDuration = shelveSigCommentForm.DurationString;
                    ShelveReason = shelveSigCommentForm.Reason;
                }
                else
                {
                    // Suppress Digital Signature when there is no active security. 
                    //Just show the comment dialog for Shelve/Unshelve
                    using (PopupWindow.ShelveCommentForm commentForm = new PopupWindow.ShelveCommentForm())
                    {
                        commentForm.ShelveMode = ShelveMode;
                        dialogResult = commentForm.ShowDialog(GridControl.ParentForm);
                        comment = commentForm.ShelveCommandString;
                        ShelveDuration = commentForm.DurationString;
                        ShelveReason = commentForm.Reason;
                        
                    }

                }
            }
            finally
            {
                if (shelveSigCommentForm != null)
                {
                    shelveSigCommentForm.Dispose();
                }
            }
            return comment;
        }

        internal bool HasUnackedAlarm()
        {
            var provider = this.GridControl.AlarmProvider;
            // The provider is asked how many entries a fixed list holds. Any nonzero count means
            // true. The same query form is used by the three checks below, each with its own list
            // id.
            var iListID = 70100;
            uint uiCount = 0;
            provider.SFGetListCount(iListID, ref uiCount);
            return (uiCount != 0);
        }

        internal bool AnyHiddenAlarm()
        {
            var provider = this.GridControl.AlarmProvider;
            var iListID = 70201;
            uint uiCount = 0;
            provider.SFGetListCount(iListID, ref uiCount);
            return (uiCount != 0);
        }

        internal bool CanUnshelveAlarm()
        {
            var provider = this.GridControl.AlarmProvider;
            var iListID = 70001;
            uint uiCount = 0;
            provider.SFGetListCount(iListID, ref uiCount);
            return (uiCount != 0);
        }

        internal bool CanShelveAlarm()
        {
            var provider = this.GridControl.AlarmProvider;
            var iListID = 70000;
            uint uiCount = 0;
            provider.SFGetListCount(iListID, ref uiCount);
            return (uiCount != 0);
        }

        private bool IsExceedFilterLimit()
        {
            // The error is shown here as a side effect, so callers must not show their own message
            // when this returns true.
            bool exceedLimit = GridControl.RuntimeBehaviorManager.IsFilterExceedLimit();
            if (exceedLimit)
            {
                ElleLix.AlarmGrid.UI.Shared.Util.MessageUtil.ShowErrorMessage(EAC_Error.Error_HidingLimitExceed);
            }
            return exceedLimit;
        }
        private void SendMessageToView()
        {
            //SendMessge to View process
            Process currentProcess = Process.GetCurrentProcess();
            // The message goes to the main window of the current process and is posted without
            // waiting. If the process has no main window, the handle is zero.
            UICommon.PostMessage(currentProcess.MainWindowHandle, 1118u, (IntPtr)0, (IntPtr)0);
                
        }

        #endregion

    }
}
