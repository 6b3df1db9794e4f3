/*
 * Renders a status strip for an alarm grid showing alarm mode, unacknowledged and suppressed
 * counts, frozen state, row range, query, filter, progress, server and database connection and
 * time zone, plus a separate requery button. Callers set the plain properties and then call
 * BindData, which rewrites label texts, icons and tooltips from them on the dispatcher thread
 * captured at construction. SetStatusBarType and SetDesignTimeMode rebuild which labels sit on the
 * strip. Texts come from default localized templates or, in most cases only when the current
 * language differs from the default, from indexed entries of a supplied StatusBarMessages. Whether
 * each translated template differs from its default is cached in static flags shared by all
 * instances until ResetStatusBarOverrideFields clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ElleLix.HistClient.Util;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Localization;
using ElleLix.AlarmGrid.Common;

namespace ElleLix.AlarmGrid.UI.Grid
{
    /// <summary>
    /// UserControl holding one StatusStrip and a requery Button as sibling child controls; the
    /// button is not a strip item, so only its Visible flag follows the strip layout.
    /// </summary>
    internal class AlarmStatusBar : UserControl
    {
        #region Member Variables


        /// <summary>
        /// Starts as CurrentAlarms, so a first SetStatusBarType(CurrentAlarms) call hits the early
        /// return and does not rebuild the strip.
        /// </summary>
        private AlarmControlType m_alarmControlType = AlarmControlType.CurrentAlarms;

        /// <summary>
        /// Kept as a field because OnResize and BtnRequery_MouseHover read strings from it after
        /// InitializeComponent, whose own resource manager is local.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmStatusBar));

        /// <summary>
        /// Derived from m_alarmControlType in SetStatusBarType; only read, never set, through the
        /// public StatusBarType property.
        /// </summary>
        private AlarmStatusBarType m_StatusBarType = AlarmStatusBarType.Current;
        /// <summary>
        /// Starts true, so SetDesignTimeMode(true) returns early and the strip is first filled only
        /// once a value actually changes.
        /// </summary>
        private bool m_DesignTimeMode = true;

        /// <summary>
        /// These values are only stored by their setters; the labels show them after the next
        /// BindData call.
        /// </summary>
        private int m_UnackedAlarms = 0;
        private string m_QueryName = "";
        private string m_FilterName = "";
        private int m_QueryProgress = 0;
        private int m_DisplayItemFrom = 0;
        private int m_DisplayItemTo = 0;
        private int m_DisplayItemAll = 0;

        private bool m_Frozen = false;
        private int m_SuppressedAlarms = 0;
        private string m_DBName = "";
        private string m_ServerName = "";

        /// <summary>
        /// Separators are added between labels by InitStatusBar; the same instances are re-added on
        /// every rebuild after the strip is cleared.
        /// </summary>
        private ToolStripSeparator m_AlarmModeSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_UnAckedAlarmSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_SuppressedSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_FrozenSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_DisplayStatusSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_QueryNameSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_FilterNameSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_QueryStatusSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_RequeryButtonSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_DBInfoSeparator = new ToolStripSeparator();
        private ToolStripSeparator m_ServerStatusSeparator = new ToolStripSeparator();

        private string m_ServerConnectionStatus = "";

        /// <summary>
        /// Stays null until SetLocalizedStatuBarMessages is called; every translation check tests
        /// it through a null-conditional, so null means default texts are shown.
        /// </summary>
        private StatusBarMessages _statusBarMessages = null;

        private System.ComponentModel.IContainer components = null;
        private ToolStripStatusLabel LblUnAckAlarm;
        private ToolStripStatusLabel LblSuppressed;
        private ToolStripStatusLabel LblFrozen;
        private ToolStripStatusLabel LblDisplayStatus;
        private ToolStripStatusLabel LblQueryStatus;
        private ToolStripStatusLabel LblTimeZone;
        private ToolStripStatusLabel LblDBInfoStatus;
        private ToolStripStatusLabel LblServerStatus;
        private ToolStripStatusLabel lblAlarmMode;
        private ToolStripStatusLabel LblQueryName;
        private ToolStripStatusLabel LblFilterName;
        private ToolTip toolTip1;
        private StatusStrip statusStrip1;
        /// <summary>
        /// Internal so code outside this class in the assembly can reach the button directly.
        /// </summary>
        internal Button BtnRequery;

        #endregion

        /// <summary>
        /// Order matters: the dispatcher must be captured before BindData, because
        /// GenerateStatusInfo calls CheckAccess on it, and the labels must exist first.
        /// </summary>
        public AlarmStatusBar()
        {
            // The thread that constructs the control becomes the thread all later label updates
            // are marshalled to.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            InitializeComponent();
            BindData();
        }

        #region Properties



        public AlarmGrid.Common.Constants.AlarmStatusBarType StatusBarType
        {
            get { return m_StatusBarType; }
        }

        public bool DesignTimeMode
        {
            get { return m_DesignTimeMode; }
        }

        /// <summary>
        /// Only stores the messages; labels change on the next BindData call, and the override
        /// caches are not cleared here, so ResetStatusBarOverrideFields may also be needed when the
        /// set changes.
        /// </summary>
        internal void SetLocalizedStatuBarMessages(StatusBarMessages statusBarMessages)
        {
            _statusBarMessages = statusBarMessages;
        }

        /// <summary>
        /// Replacing this changes which thread InitStatusBar and GenerateStatusInfo marshal their
        /// work onto.
        /// </summary>
        public System.Windows.Threading.Dispatcher CurrentDispatcher
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds the strip only when the mode changes; the labels' content is not refreshed
        /// until BindData runs.
        /// </summary>
        public void SetDesignTimeMode(bool designMode)
        {
            if (designMode == m_DesignTimeMode)
            {
                return;
            }

            m_DesignTimeMode = designMode;

            InitStatusBar();
        }

        /// <summary>
        /// Maps the three historical control types to the Historical bar and every other type to
        /// Current, then rebuilds the strip and resets the button width. For example
        /// HistoricalEvents yields Historical, RecentAlarmsAndEvents yields Current.
        /// </summary>
        public void SetStatusBarType(AlarmControlType alarmControlType)
        {
            if (m_alarmControlType == alarmControlType)
            {
                return;
            }

            m_alarmControlType = alarmControlType;
            switch(alarmControlType)
            {
                case AlarmControlType.HistoricalAlarms:
                case AlarmControlType.HistoricalEvents:
                case AlarmControlType.HistoricalAlarmsAndEvents:
                    m_StatusBarType = AlarmStatusBarType.Historical;
                    break;
                default:
                    m_StatusBarType = AlarmStatusBarType.Current;
                    break;
            }

            InitStatusBar();
            // Called with null arguments; OnResize ignores both.
            OnResize(null, null);
        }

        public int UnackedAlarms
        {
            set { m_UnackedAlarms = value; }
            get { return m_UnackedAlarms; }
        }

        public string QueryName
        {
            set { m_QueryName = value; }
            get { return m_QueryName; }
        }

        public string FilterName
        {
            set { m_FilterName = value; }
            get { return m_FilterName; }
        }

        public int QueryProgress
        {
            set { m_QueryProgress = value; }
            get { return m_QueryProgress; }
        }

        public int DisplayItemFrom
        {
            set { m_DisplayItemFrom = value; }
            get { return m_DisplayItemFrom; }
        }

        public int DisplayItemTo
        {
            set { m_DisplayItemTo = value; }
            get { return m_DisplayItemTo; }
        }

        public int DisplayItemAll
        {
            set { m_DisplayItemAll = value; }
            get { return m_DisplayItemAll; }
        }

        public bool Frozen
        {
            set { m_Frozen = value; }
            get { return m_Frozen; }
        }

        public int SuppressedAlarms
        {
            set { m_SuppressedAlarms = value; }
            get { return m_SuppressedAlarms; }
        }

        public string DBName
        {
            set { m_DBName = value; }
            get { return m_DBName; }
        }

        public string ServerName
        {
            set { m_ServerName = value; }
            get { return m_ServerName; }
        }

        public string ServerConnectionStatus
        {
            set { m_ServerConnectionStatus = value; }
            get { return m_ServerConnectionStatus; }
        }

        /// <summary>
        /// Null leaves the time zone label and its Tag empty on the next BindData.
        /// </summary>
        private aaTimeZone m_TimeZone;

        public aaTimeZone TimeZone
        {
            set { m_TimeZone = value; }
            get { return m_TimeZone; }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Clears the strip and re-adds one of three layouts: design time shows only the mode
        /// label; Current shows mode, unacknowledged, suppressed, frozen, display range, query,
        /// filter, progress and time zone; Historical shows mode, display range, database info,
        /// server status and time zone. Only Historical makes the requery button visible, and
        /// BindData sets the button text only while it is visible, so this should run before
        /// BindData.
        /// </summary>
        private void InitStatusBar()
        {
            System.Action initStatusBar = () =>
            {
                this.statusStrip1.Items.Clear();
                if (DesignTimeMode)
                {
                    this.statusStrip1.Items.AddRange(new ToolStripItem[] { lblAlarmMode, m_AlarmModeSeparator });
                    this.BtnRequery.Visible = false;
                }
                else
                {
                    if (this.StatusBarType == AlarmStatusBarType.Current)
                    {
                        this.statusStrip1.Items.AddRange(new ToolStripItem[] { lblAlarmMode, 
                        m_AlarmModeSeparator,LblUnAckAlarm, 
                        m_UnAckedAlarmSeparator,LblSuppressed, 
                        m_SuppressedSeparator,LblFrozen, 
                        m_FrozenSeparator, LblDisplayStatus, 
                        m_DisplayStatusSeparator, LblQueryName,
                        m_QueryNameSeparator,LblFilterName, 
                        m_FilterNameSeparator, LblQueryStatus, 
                        m_QueryStatusSeparator, LblTimeZone });
                        this.BtnRequery.Visible = false;
                     }
                    else
                    {
                        this.statusStrip1.Items.AddRange(new ToolStripItem[] { lblAlarmMode, 
                        m_AlarmModeSeparator, LblDisplayStatus, 
                        m_DisplayStatusSeparator, LblDBInfoStatus, 
                        m_DBInfoSeparator, LblServerStatus, 
                        m_ServerStatusSeparator, LblTimeZone });
                        this.BtnRequery.Visible = true;
                    }
                }
            };
            // Dispatcher.Invoke with Send priority runs the rebuild synchronously on the owning
            // thread when called from another thread, so the caller sees the finished layout on
            // return.
            if (CurrentDispatcher.CheckAccess())
                initStatusBar();
            else
                CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, initStatusBar);
        }
        #endregion
        /// <summary>
        /// Width comes from the "BtnRequeryWidth" resource string; int.Parse throws if that string
        /// is missing or not an integer.
        /// </summary>
        public void OnResize(object sender, EventArgs e)
        {
            this.BtnRequery.Width = int.Parse(resources.GetString("BtnRequeryWidth"));
        }
        #region Public Methods
        /// <summary>
        /// The single public refresh entry point; property setters do not touch the labels, so this
        /// must be called after changing them.
        /// </summary>
        public void BindData()
        {            
            GenerateStatusInfo();
        }
        #endregion
        #region private Mehtods
        /// <summary>
        /// Matches the status case-insensitively against the ConnectStatus enum names, so
        /// "connected" and "Connected" both match; any other value, including empty, yields an
        /// empty string. Translated entries 0, 8 and 9 are used whenever any translations exist,
        /// without the language check other texts apply.
        /// </summary>
        private string GetDisplayStatus4DB(string connectStatus)
        {
            // With no messages object the null-conditional makes the comparison null > 0, which is
            // false, so defaults are used.
            bool bShowTrans = _statusBarMessages?.TranslatedStatusMessages.Count > 0;
            if (string.Compare(connectStatus, AlarmGrid.Common.Constants.ConnectStatus.Connected.ToString(), true) == 0)
            {
                return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[0] : EAC.StatusBar_Connected;
            }
            else if (string.Compare(connectStatus, AlarmGrid.Common.Constants.ConnectStatus.InProgress.ToString(), true) == 0)
            {
                return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[8] : EAC.StatusBar_InProgress;
            }
            else if (string.Compare(connectStatus, AlarmGrid.Common.Constants.ConnectStatus.NotConnected.ToString(), true) == 0)
            {
                return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[9] : EAC.StatusBar_NotConnected;
            }
            else
                return "";
        }

        /// <summary>
        /// Same marshalling pattern as InitStatusBar, so BindData may be called from any thread.
        /// </summary>
        private void GenerateStatusInfo()
        {
            if (CurrentDispatcher.CheckAccess())
                Do_GenerateStatusInfo();
            else
                CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, (System.Action)Do_GenerateStatusInfo);
        }

        /// <summary>
        /// Instance method that clears static state, so every AlarmStatusBar recomputes its
        /// override checks afterwards; the cached override values are recomputed on the next check
        /// rather than cleared here.
        /// </summary>
        internal void ResetStatusBarOverrideFields()
        {
            displayStatusOverridenInitialzed = false;
            queryOverridenInitialzed = false;
            filterOverridenInitialzed = false;
            progressOverridenInitialzed = false;
        }
        /// <summary>
        /// Static pairs of cached result and initialized flag, one per template; a FormatException
        /// fallback sets the result to false while the flag stays true, so the default text sticks
        /// until a reset.
        /// </summary>
        static bool displayStatusOverriden = false;
        static bool displayStatusOverridenInitialzed = false;

        static bool queryOverridenInitialzed = false;
        static bool queryOverriden = false;

        static bool filterOverridenInitialzed = false;
        static bool filterOverriden = false;

        static bool progressOverridenInitialzed = false;
        static bool progressOverriden = false;

        private const int MAX_FILTERS_LEN = 80;
        /// <summary>
        /// The parameter carries whether the current language differs from the default. With the
        /// translated entry 2 in use and From=1, To=50, All=200, the three values fill placeholders
        /// {0}, {1} and {2} in that order.
        /// </summary>
        private void UpdateDispalyStatus(bool bLanguageChanged)
        {
            bool bShowOverridenString = false;

            // Both nested conditions must hold before the override check runs, so an empty message
            // list never reaches the indexed lookup.
            if (bLanguageChanged)
                if (_statusBarMessages?.TranslatedStatusMessages.Count > 0)
                    bShowOverridenString = CheckIfDispalyStausOverriden();

            if (bShowOverridenString)
            {
                try
                {
                    string strDisplayStatus = string.Format(_statusBarMessages.TranslatedStatusMessages[2],
                        DisplayItemFrom, DisplayItemTo, DisplayItemAll);
                    LblDisplayStatus.Text = strDisplayStatus;
                }
                catch (System.FormatException)
                {
                    // Turns the cached override off so later refreshes skip the broken translated
                    // template.
                    displayStatusOverriden = false;
                    LblDisplayStatus.Text = StringUtil.GetLocalizationString("StatusBar_DisplayStatus",
                        DisplayItemFrom, DisplayItemTo, DisplayItemAll);
                }
            }
            else
            {
                LblDisplayStatus.Text = StringUtil.GetLocalizationString("StatusBar_DisplayStatus",
                   DisplayItemFrom, DisplayItemTo, DisplayItemAll);
            }
        }

        /// <summary>
        /// Treats translated entry 10 as overridden when it differs, culture-sensitively, from the
        /// default progress template; the result is computed once and then served from the static
        /// cache.
        /// </summary>
        private bool CheckIfQueryProgessrOverriden()
        {
            if (progressOverridenInitialzed)
                return progressOverriden;

            var defTemplate = StringUtil.GetLocalizationString("StatusBar_Progress", null);
            var translatedTemplate = _statusBarMessages?.TranslatedStatusMessages[10]; 
            progressOverriden = string.Compare(defTemplate, translatedTemplate, StringComparison.CurrentCulture) != 0;
            progressOverridenInitialzed = true;
            return progressOverriden;
        }

        /// <summary>
        /// Same caching scheme for translated entry 11 against the default query template.
        /// </summary>
        private bool CheckIfQueryOverriden()
        {
            if (queryOverridenInitialzed)
                return queryOverriden;

            var defTemplate = StringUtil.GetLocalizationString("StatusBar_Query", null);
            var translatedTemplate = _statusBarMessages?.TranslatedStatusMessages[11]; 
            queryOverriden = string.Compare(defTemplate, translatedTemplate, StringComparison.CurrentCulture) != 0;
            queryOverridenInitialzed = true;
            return queryOverriden;
        }

        /// <summary>
        /// Same caching scheme for translated entry 3 against the default filter template.
        /// </summary>
        private bool CheckIfFilterOverriden()
        {
            if (filterOverridenInitialzed)
                return filterOverriden;

            var defTemplate = StringUtil.GetLocalizationString("StatusBar_Filter", null);
            var translatedTemplate = _statusBarMessages?.TranslatedStatusMessages[3]; 
            filterOverriden = string.Compare(defTemplate,  translatedTemplate, StringComparison.CurrentCulture) != 0;
            filterOverridenInitialzed = true;
            return filterOverriden;
        }

        /// <summary>
        /// Same caching scheme for translated entry 2 against the default display-status template.
        /// </summary>
        private bool CheckIfDispalyStausOverriden()
        {
            if (displayStatusOverridenInitialzed)
                return displayStatusOverriden;

            var defTemplate = StringUtil.GetLocalizationString("StatusBar_DisplayStatus", null);
            var translatedTemplate = _statusBarMessages?.TranslatedStatusMessages[2]; 
            displayStatusOverriden = string.Compare(defTemplate, translatedTemplate, StringComparison.CurrentCulture) != 0;
            displayStatusOverridenInitialzed = true;
            return displayStatusOverriden;
        }

        /// <summary>
        /// Returns the mode tooltip text; with translations shown it uses entries 1, 12, 5, 6 and 7
        /// for the five modes, and any other control type yields an empty string.
        /// </summary>
        private string GetAlarmModeName(AlarmControlType alarmmode, bool bLanguageChanged)
        {
            bool bShowTrans = bLanguageChanged && (_statusBarMessages?.TranslatedStatusMessages.Count > 0);
            switch (alarmmode)
            {
                case AlarmControlType.CurrentAlarms:
                    return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[1] : EAC.StatusBar_CurrentAlarms;
                case AlarmControlType.RecentAlarmsAndEvents:
                    return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[12] : EAC.StatusBar_RecentAlarmsAndEvents;
                case AlarmControlType.HistoricalAlarms:
                    return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[5] : EAC.StatusBar_HistoricalAlarms;
                case AlarmControlType.HistoricalEvents:
                    return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[6] : EAC.StatusBar_HistoricalEvents;
                case AlarmControlType.HistoricalAlarmsAndEvents:
                    return bShowTrans ? _statusBarMessages.TranslatedStatusMessages[7] : EAC.StatusBar_HistoricalAlarmsAndEvents;
                default:
                    return "";
            }
        }
        #endregion
        #region Action Methods
        //execution of mouse hover on given status block
        private void StatusBarItem_MouseHover(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            if (item != null && item.Tag != null)
            {
                string textToDisplay = item.Tag.ToString().Trim();
                if (!string.IsNullOrEmpty(textToDisplay) && textToDisplay.Length > 0)
                {
                    System.Drawing.Point locationToDisplay = new System.Drawing.Point();
                    locationToDisplay = new System.Drawing.Point(MousePosition.X + 20, MousePosition.Y + 20);
                    locationToDisplay = this.PointToClient(locationToDisplay);
                }
            }
        }
        //Gets called when mouse leaves the control
        private void StatusBarItem_MouseLeave(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Raises the requery event directly with null sender and arguments, so subscribers cannot
        /// tell which status bar fired it.
        /// </summary>
        private void BtnRequery_Click(object sender, EventArgs e)
        {
            StatusBar_RequaryEvent(null, null);
        }
        public event EventHandler StatusBar_RequaryEvent; 

        /// <summary>
        /// Shows translated entry 13 as the tooltip when the language is not the default and
        /// translations exist, otherwise the resource tooltip; it appears 20 pixels below the
        /// cursor, converted to this control's coordinates.
        /// </summary>
        private void BtnRequery_MouseHover(object sender, EventArgs e)
        {
            bool bShowTrans = AlmCmtLocalization.CurrentLanguageID != AlmCmtLocalization.DefaultLanguageID;
            string i18nToolTip = string.Empty;

            if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0)
            {
                i18nToolTip = _statusBarMessages.TranslatedStatusMessages[13];
            }
            else
            {
                i18nToolTip = resources.GetString("BtnRequery.ToolTip");
            }

            if (!string.IsNullOrEmpty(i18nToolTip))
            {
                System.Drawing.Point locationToDisplay = new System.Drawing.Point(MousePosition.X, MousePosition.Y + 20);
                locationToDisplay = this.PointToClient(locationToDisplay);
                toolTip1.Show(i18nToolTip, this, locationToDisplay);
            }
        }

        /// <summary>
        /// Hides the tooltip that the hover handler showed on this control.
        /// </summary>
        private void BtnRequery_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(this);
        }

        /// <summary>
        /// Runs on the dispatcher thread. The icon blocks for unacknowledged, suppressed and frozen
        /// state show only on a Current bar; the remaining texts are filled only outside design
        /// time, while design time blanks them and keeps just the mode icon and tooltip.
        /// </summary>
        private void Do_GenerateStatusInfo()
        {
            // Computed once per refresh and passed to the helpers as their language-changed flag.
            bool bShowTrans = AlmCmtLocalization.CurrentLanguageID != AlmCmtLocalization.DefaultLanguageID;
            // The old image is disposed before a new one is assigned on every refresh, so repeated
            // BindData calls do not accumulate images.
            if (LblUnAckAlarm.Image != null)
            {
                LblUnAckAlarm.Image.Dispose();
            }
            // An empty translated entry 15 falls back to the default template because of the
            // Length check below; a bad placeholder in it falls back through the FormatException
            // catch.
            if (this.UnackedAlarms > 0 && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblUnAckAlarm.Image = global::ElleLix.AlarmGrid.Properties.Resources.UnackAlarm_16x16;
                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && _statusBarMessages.TranslatedStatusMessages[15].Length > 0)
                {
                    try
                    {
                        LblUnAckAlarm.ToolTipText = string.Format(_statusBarMessages?.TranslatedStatusMessages[15], this.UnackedAlarms);
                    }
                    catch (System.FormatException)
                    {
                        LblUnAckAlarm.ToolTipText = StringUtil.GetLocalizationString("StatusBar_UnAck", (object)this.UnackedAlarms);
                    }
                }
                else
                {
                    LblUnAckAlarm.ToolTipText = StringUtil.GetLocalizationString("StatusBar_UnAck", (object)this.UnackedAlarms);
                }
            }
            else
            {
                // Assigns an empty image instead of null so the label keeps showing an image, just
                // a blank one.
                LblUnAckAlarm.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;
                LblUnAckAlarm.ToolTipText = "";
            }

            if (LblSuppressed.Image != null)
            {
                LblSuppressed.Image.Dispose();
            }
            // Mirrors the unacknowledged block using translated entry 14 and the suppressed count.
            if (this.SuppressedAlarms > 0 && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblSuppressed.Image = global::ElleLix.AlarmGrid.Properties.Resources.HiddenAlarm_16x16;
                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && _statusBarMessages.TranslatedStatusMessages[14].Length > 0)
                {
                    try
                    {
                        LblSuppressed.ToolTipText = string.Format(_statusBarMessages?.TranslatedStatusMessages[14], this.SuppressedAlarms);
                    }
                    catch (System.FormatException)
                    {
                        LblSuppressed.ToolTipText = StringUtil.GetLocalizationString("StatusBar_Suppress", (object)this.SuppressedAlarms);
                    }
                }
                else
                {
                    LblSuppressed.ToolTipText = StringUtil.GetLocalizationString("StatusBar_Suppress", SuppressedAlarms);
                }
            }
            else
            {
                LblSuppressed.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;
                LblSuppressed.ToolTipText = "";
            }

            if (LblFrozen.Image != null)
            {
                LblFrozen.Image.Dispose();
            }
            if (this.Frozen && m_StatusBarType == AlarmStatusBarType.Current)
            {
                LblFrozen.Image = global::ElleLix.AlarmGrid.Properties.Resources.Freeze_Display_16x16;
                // Entry 4 is used as plain text with no placeholders, so no FormatException
                // handling is needed here.
                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && _statusBarMessages.TranslatedStatusMessages[4].Length > 0)
                {
                    LblFrozen.ToolTipText = _statusBarMessages?.TranslatedStatusMessages[4];
                }
                else
                {
                    LblFrozen.ToolTipText = StringUtil.GetLocalizationString("StatusBar_Frozen");
                }
            }
            else
            {
                LblFrozen.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;
                LblFrozen.ToolTipText = "";
            }

            if (lblAlarmMode.Image != null)
            {
                lblAlarmMode.Image.Dispose();
            }


            if (!this.DesignTimeMode)
            {
                if (StatusBarType == AlarmStatusBarType.Current)
                {


                    // Both branches refresh the display range the same way and differ only in the
                    // mode icon.
                    UpdateDispalyStatus(bShowTrans);

                    lblAlarmMode.Image = global::ElleLix.AlarmGrid.Properties.Resources.DistributeAlarm;

                }
                else
                {
                    UpdateDispalyStatus(bShowTrans);
                    lblAlarmMode.Image = global::ElleLix.AlarmGrid.Properties.Resources.DBAlarm;
                }

                lblAlarmMode.ToolTipText = GetAlarmModeName(m_alarmControlType, bShowTrans);
                // Copies the text UpdateDispalyStatus just wrote, so it must stay after that call.
                LblDisplayStatus.ToolTipText = LblDisplayStatus.Text;

                // The override check runs last in the condition, so its cache is filled only when
                // translations are actually in use.
                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && CheckIfQueryOverriden())
                {
                    try
                    {
                        LblQueryName.Text = string.Format(_statusBarMessages.TranslatedStatusMessages[11], QueryName);
                    }
                    catch (System.FormatException)
                    {
                        // Disables the query override for later refreshes after its translated
                        // template failed to format.
                        queryOverriden = false;
                        LblQueryName.Text = StringUtil.GetLocalizationString("StatusBar_Query", QueryName);
                    }
                }
                else
                {
                    LblQueryName.Text = StringUtil.GetLocalizationString("StatusBar_Query", QueryName);
                }
                LblQueryName.ToolTipText = LblQueryName.Text;

                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && CheckIfFilterOverriden())
                {
                    try
                    {
                        LblFilterName.Text = string.Format(_statusBarMessages.TranslatedStatusMessages[3], FilterName);
                    }
                    catch (System.FormatException)
                    {
                        // Same fallback for the filter template.
                        filterOverriden = false;
                        LblFilterName.Text = StringUtil.GetLocalizationString("StatusBar_Filter", FilterName);
                    }
                }
                else
                {
                    LblFilterName.Text = StringUtil.GetLocalizationString("StatusBar_Filter", FilterName);
                }
                LblFilterName.ToolTipText = LblFilterName.Text;

                if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0 && CheckIfQueryProgessrOverriden())
                {
                    try
                    {
                        LblQueryStatus.Text = string.Format(_statusBarMessages.TranslatedStatusMessages[10], QueryProgress);
                    }
                    catch (System.FormatException)
                    {
                        // Same fallback for the progress template.
                        progressOverriden = false;
                        LblQueryStatus.Text = StringUtil.GetLocalizationString("StatusBar_Progress", QueryProgress);
                    }
                }
                else
                {
                    LblQueryStatus.Text = StringUtil.GetLocalizationString("StatusBar_Progress", QueryProgress);
                }
                LblQueryStatus.ToolTipText = LblQueryStatus.Text;


                // Shows the server name, with " - " and the database name appended only when the
                // name is non-empty; for example "SRV" and "Hist" give "SRV - Hist".
                LblDBInfoStatus.Text = this.ServerName;
                if (!string.IsNullOrEmpty(this.DBName))
                {
                    LblDBInfoStatus.Text += " - " + DBName;
                }
                LblDBInfoStatus.ToolTipText = LblDBInfoStatus.Text;

                LblServerStatus.Text = GetDisplayStatus4DB(this.ServerConnectionStatus);
                // Bold is applied only when the shown text equals the default in-progress string,
                // so a translated in-progress text stays in the current font.
                if (LblServerStatus.Text == EAC.StatusBar_InProgress)
                    LblServerStatus.Font = new Font(LblServerStatus.Font, FontStyle.Bold);
                LblServerStatus.ToolTipText = LblServerStatus.Text;

                // A null time zone blanks the label; otherwise the label gets the shortened name
                // from DateUtil and the tooltip the full display name.
                if (this.TimeZone == null)
                {
                    LblTimeZone.Text = "";
                    LblTimeZone.Tag = "";
                }
                else
                {
                    if (this.TimeZone != null)
                    {
                        LblTimeZone.Text = DateUtil.GetTimeZoneString(TimeZone.DisplayName);
                        LblTimeZone.ToolTipText = TimeZone.DisplayName;
                    }
                    else
                    {
                        LblTimeZone.Text = DateUtil.GetTimeZoneString(System.TimeZoneInfo.Local.DisplayName);
                        LblTimeZone.ToolTipText = System.TimeZoneInfo.Local.DisplayName;
                    }
                }

                // Visibility is set by InitStatusBar, so the button text follows the last strip
                // rebuild; the same entry 13 also serves as its tooltip.
                if (BtnRequery.Visible)
                {
                    if (bShowTrans && _statusBarMessages?.TranslatedStatusMessages.Count > 0)
                    {
                        BtnRequery.Text = _statusBarMessages.TranslatedStatusMessages[13];
                    }
                    else
                    {
                        BtnRequery.Text = StringUtil.GetLocalizationString("StatusBar_Requery");
                    }
                }
            }
            else
            {
                // Design time blanks all texts and icons, yet still picks the mode icon from the
                // bar type so the strip is not empty.
                LblUnAckAlarm.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;
                LblSuppressed.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;
                LblFrozen.Image = global::ElleLix.AlarmGrid.Properties.Resources.empty;

                LblDisplayStatus.Text = "";
                LblQueryName.Text = "";
                LblFilterName.Text = "";
                LblQueryStatus.Text = "";
                LblServerStatus.Text = "";
                LblDBInfoStatus.Text = "";
                LblTimeZone.Text = "";
                if (StatusBarType == AlarmStatusBarType.Current)
                {
                    lblAlarmMode.Image = global::ElleLix.AlarmGrid.Properties.Resources.DistributeAlarm;
                }
                else
                {
                    lblAlarmMode.Image = global::ElleLix.AlarmGrid.Properties.Resources.DBAlarm;
                }
                // The mode tooltip is still computed here, so a design-time bar shows the alarm
                // mode name.
                lblAlarmMode.ToolTipText = GetAlarmModeName(m_alarmControlType, bShowTrans);
            }

        }

        /// <summary>
        /// Disposing the components container also disposes toolTip1, which was created with that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all labels and the button, applies their localized resources, forces the button
        /// font family to tahoma while keeping its size, style and unit, starts the button hidden
        /// and auto-sized, and enables item tooltips on the strip so each label's ToolTipText
        /// appears on hover.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmStatusBar));
            this.LblUnAckAlarm = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblSuppressed = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblFrozen = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblDisplayStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblQueryStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblTimeZone = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblDBInfoStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblServerStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblAlarmMode = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblQueryName = new System.Windows.Forms.ToolStripStatusLabel();
            this.LblFilterName = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.BtnRequery = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.SuspendLayout();
            // 
            // LblUnAckAlarm
            // 
            this.LblUnAckAlarm.Name = "LblUnAckAlarm";
            resources.ApplyResources(this.LblUnAckAlarm, "LblUnAckAlarm");
            // 
            // LblSuppressed
            // 
            this.LblSuppressed.Name = "LblSuppressed";
            resources.ApplyResources(this.LblSuppressed, "LblSuppressed");
            // 
            // LblFrozen
            // 
            this.LblFrozen.Name = "LblFrozen";
            resources.ApplyResources(this.LblFrozen, "LblFrozen");
            // 
            // LblDisplayStatus
            // 
            this.LblDisplayStatus.Name = "LblDisplayStatus";
            resources.ApplyResources(this.LblDisplayStatus, "LblDisplayStatus");
            // 
            // LblQueryStatus
            // 
            this.LblQueryStatus.Name = "LblQueryStatus";
            resources.ApplyResources(this.LblQueryStatus, "LblQueryStatus");
            // 
            // LblTimeZone
            // 
            this.LblTimeZone.Name = "LblTimeZone";
            resources.ApplyResources(this.LblTimeZone, "LblTimeZone");
            this.LblTimeZone.Spring = true;
            // 
            // LblDBInfoStatus
            // 
            this.LblDBInfoStatus.Name = "LblDBInfoStatus";
            resources.ApplyResources(this.LblDBInfoStatus, "LblDBInfoStatus");
            // 
            // LblServerStatus
            // 
            this.LblServerStatus.Name = "LblServerStatus";
            resources.ApplyResources(this.LblServerStatus, "LblServerStatus");
            // 
            // lblAlarmMode
            // 
            this.lblAlarmMode.Name = "lblAlarmMode";
            resources.ApplyResources(this.lblAlarmMode, "lblAlarmMode");
            // 
            // LblQueryName
            // 
            this.LblQueryName.Name = "LblQueryName";
            resources.ApplyResources(this.LblQueryName, "LblQueryName");
            // 
            // LblFilterName
            // 
            this.LblFilterName.Name = "LblFilterName";
            resources.ApplyResources(this.LblFilterName, "LblFilterName");
            // 
            // BtnRequery
            // 
            this.BtnRequery.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.BtnRequery, "BtnRequery");
            this.BtnRequery.BackgroundImage = global::ElleLix.AlarmGrid.Properties.Resources.btnbk;
            this.BtnRequery.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BtnRequery.Name = "BtnRequery";
            this.toolTip1.SetToolTip(this.BtnRequery, resources.GetString("BtnRequery.ToolTip"));
            this.BtnRequery.UseVisualStyleBackColor = false;
            this.BtnRequery.MouseLeave += new System.EventHandler(this.BtnRequery_MouseLeave);
            this.BtnRequery.Click += new System.EventHandler(this.BtnRequery_Click);
            this.BtnRequery.MouseHover += new System.EventHandler(this.BtnRequery_MouseHover);
            this.BtnRequery.Text = resources.GetString("BtnRequery.ToolTip");
            System.Drawing.FontFamily requeryFontFamily = new System.Drawing.FontFamily("tahoma");
            this.BtnRequery.Font = new System.Drawing.Font(requeryFontFamily, this.BtnRequery.Font.Size, this.BtnRequery.Font.Style, this.BtnRequery.Font.Unit);
            this.BtnRequery.Visible = false;
            this.BtnRequery.AutoSize = true;
            this.BtnRequery.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BtnRequery.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.BtnRequery.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            // 
            // AlarmStatusBar
            // 
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.BtnRequery);
            this.Name = "AlarmStatusBar";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
