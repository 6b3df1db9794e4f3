namespace ElleLix.AlarmGrid.UI.Grid
{
    #region Using Directives

    using ElleLix.AlarmGrid.Common;
    using ElleLix.AlarmGrid.Common.Constants;
    using ElleLix.AlarmGrid.Common.Localization;
    using ElleLix.AlarmGrid.Common.Util;
    using ElleLix.AlarmGrid.Entity;
    using ElleLix.AlarmGrid.Entity.Configuration;
    using ElleLix.AlarmGrid.UI.Action;
    using ElleLix.AlarmGrid.UI.Grid.GridManager;
    using ElleLix.AlarmGrid.UI.Grid.Properties;
    using ElleLix.AlarmGrid.UI.Shared.Context;
    using ElleLix.AlarmGrid.UI.Shared.Util;
    using ElleLix.AlarmGrid.UI.PropertyControl;
    using ElleLix.Visualization.GraphicLibraryPublic;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Text;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;

    #endregion Using Directives

    /// <summary>
    /// Alarm Viewer Control
    /// </summary>
    public partial class AlarmClient : UserControl, INotifyPropertyChanged, IWellKnownClientControl, IRuntimeEvents, IExpressionDataChangeCallback, IUndoRedo
    {
        #region Properties

        #region Properties - Category Others

        private void InTouchIni_OnChanged(object source, FileSystemEventArgs e)
        {
            try
            {
                // Watcher events arrive on a thread-pool thread and can still fire during
                // shutdown, so the disposed flag is checked first. Exceptions are only traced, so
                // they never leave the watcher callback.
                if(!DesignTimeMode && !m_bInTouchIniWatcherDisposed)
                {
                    ProcessLanguageChanged();
                }
            }
            catch(Exception ex)
            {
                MessageUtil.LogTraceMessage("AlarmClient::InTouchIni_OnChanged:" + ex.Message);
            }
        }

        private void ProcessLanguageChanged()
        {
            try
            {
                //m_InTouchIniWatcher maybe disposed when the process shutdown
                if(m_InTouchIniWatcher != null)
                    m_InTouchIniWatcher.EnableRaisingEvents = false;

                uint currentLangID = m_LocHelper.GetCurrentLanguageID();
                CultureInfo culture = Util.GetDefaultCultureInfo();
                // The localization-change flag is cleared only when the ini language matches the
                // default culture's LCID. Otherwise it is left as it was.
                if(culture.LCID == currentLangID)
                {
                    LocHelper.IsLocalizationChange = false;
                }

                // Content is refreshed only when the language really differs from the one last
                // applied. File writes that leave the language unchanged do nothing.
                if(m_PreLangID != currentLangID)
                {
                    RefreshLocalizedContent();
                    m_PreLangID = currentLangID;
                }
            }
            catch(Exception ex)
            {
                MessageUtil.LogTraceMessage("AlarmClient::ProcessLanguageChanged:" + ex.Message);
            }
            finally
            {

                //m_InTouchIniWatcher maybe disposed when the process shutdown
                if(m_InTouchIniWatcher != null)
                    m_InTouchIniWatcher.EnableRaisingEvents = true;
            }

        }
        internal LocalizationHelper LocHelper
        {
            get { return m_LocHelper; }
            set { m_LocHelper = value; }
        }

        #endregion Properties - Category Others

        #region Properties - Category Appearance

        /// <summary>
        /// Gets and Sets value to window color of the no record label
        /// </summary>
        [NeedSerialize("AlarmControlGrid.WindowColor")]
        [System.ComponentModel.Browsable(false)]
        public Color WindowColor
        {
            get { return m_WindowColor; }
            set
            {
                m_WindowColor = value;
                // The no-record label always takes on the window colour before the grid colours
                // are reapplied.
                this.lblNoRecordMessage.BackColor = value;
                ColorChanged(ColorProperties.WindowColor);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating GridColor.
        /// </summary>
        [NeedSerialize("AlarmControlGrid.GridColor")]
        [System.ComponentModel.Browsable(false)]
        public Color GridColor
        {
            get { return m_GridColor; }
            set
            {
                m_GridColor = value;
                ColorChanged(ColorProperties.GridColor);
            }
        }

        private void ColorChanged(ColorProperties colorProp)
        {
            // Colours are pushed to the grid first, then the control is repainted so they show up.
            ColorManager.SetGridControlColor(colorProp);
            this.Invalidate();
        }

        #endregion Properties - Category Appearance

        internal void CheckDataSource()
        {
            // Only the "History Blocks" database name, compared with the current culture and case
            // ignored, switches retrieval to REST. Every other name, including other spellings,
            // turns it off.
            if (String.Equals(Database.Name, "History Blocks", StringComparison.CurrentCultureIgnoreCase))
            {
                RetrieveUsingREST = true;
            }
            else
            {
                RetrieveUsingREST = false;
            }
        }

        internal void CallOnChangeEvent()
        {
            // The event is copied-free here: a handler removed on another thread between the null
            // check and the call could still lead to a null call.
            if(null != OnChange)
            {
                OnChange();
            }
        }

        /// <summary>
        /// Gets and Sets the AlarmColor
        /// </summary>
        [NeedSerialize("AlarmControlGrid.AlarmColor")]
        [System.ComponentModel.Browsable(false)]
        public AlarmColor AlarmColor
        {
            // A null backing field gives a new, unattached AlarmColor on each read. Changes made
            // to that object raise no ColorEvent and are not kept.
            get { return m_AlarmColor == null ? new AlarmColor() : m_AlarmColor; }
            set
            {
                m_AlarmColor = value;
                // The handler is attached on every set. Assigning the same instance twice makes
                // ColorChanged run twice per colour event. The previous instance is never
                // unhooked, and a null value throws here.
                m_AlarmColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.AlarmColor);
            }
        }

        /// <summary>
        /// Gets and Sets the EventColor.
        /// </summary>
        [NeedSerialize("AlarmControlGrid.EventColor")]
        [System.ComponentModel.Browsable(false)]
        public EventColor EventColor
        {
            // Same rule as AlarmColor: a null field gives a new, detached EventColor each time.
            get { return m_EventColor == null ? new EventColor() : m_EventColor; }
            set
            {
                m_EventColor = value;
                // The handler is added on each assignment, and the old instance keeps its
                // subscription.
                m_EventColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.EventColor);
            }
        }

        /// <summary>
        /// Gets and Sets the HeadingColor
        /// </summary>
        [NeedSerialize("AlarmControlGrid.HeadingColor")]
        [System.ComponentModel.Browsable(false)]
        public HeadingColor HeadingColor
        {
            // A null field gives a new, detached HeadingColor on each read.
            get { return m_HeadingColor == null ? new HeadingColor() : m_HeadingColor; }
            set
            {
                m_HeadingColor = value;
                // The handler is added on each assignment, and a null value throws.
                m_HeadingColor.ColorEvent += new ColorEventHandler(ColorChanged);
                ColorChanged(ColorProperties.HeadingColor);
            }
        }

        /// <summary>
        /// Property to store the color of the shelved alarms
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShelveColor")]
        [System.ComponentModel.Browsable(false)]
        public Properties.ShelveColor ShelveColor
        {
            get { return this.shelveColor; }
            set { this.shelveColor = value; }
        }

        /// <summary>
        /// Property to store the color of the latched alarms
        /// </summary>
        [NeedSerialize("AlarmControlGrid.LatchColor")]
        [System.ComponentModel.Browsable(false)]
        public Properties.LatchColor LatchColor
        {
            get { return this.latchColor; }
            set { this.latchColor = value; }
        }

        /// <summary>
        /// When true, all rows corresponding to UnAck-ed alarms will flash between alarm color and 
        /// window color at a rate specified by the flashRate property of the AlarmColor class. When false,
        /// the display rate is constant at the alarm colors .
        /// </summary>
        [NeedSerialize("AlarmControlGrid.FlashUnAckAlarms")]
        [System.ComponentModel.Browsable(false)]
        public bool FlashUnAckAlarms
        {
            get
            {
                return m_FlashUnAckAlarms;
            }
            set
            {
                m_FlashUnAckAlarms = value;
                //If design time mode dont do anything, its not yet loaded.
                if (isLoading)
                {
                    //now design time, don't do anything
                }
                else
                {
                    // Flashing starts only at run time, in distribute mode (ClientMode 1 or 2),
                    // and only when rows exist. In any other case the timer is stopped and unacked
                    // rows go back to their steady colour, so none are left mid-flash.
                    if (m_FlashUnAckAlarms && !DesignTimeMode && IsDistributeAlarm() && RowCount > 0)
                        m_TimerManager.StartFlashUnAckTimer(1);
                    else
                    {
                        m_TimerManager.StopFlashUnAckTimer();
                        m_ColorManager.SetNormalColor4Unack();
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets and Sets the ShowHeading
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShowHeading")]
        [System.ComponentModel.Browsable(false)]
        public bool ShowHeading
        {
            get
            {
                return m_ShowHeading;
            }
            set
            {
                m_ShowHeading = value;
                RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.ShowHeading);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets and Sets the ShowGroupByHeader
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShowGroupByHeader")]
        [System.ComponentModel.Browsable(false)]
        public bool ShowGroupByHeader
        {
            get
            {
                return m_ShowGroupByHeader;
            }
            set
            {
                m_ShowGroupByHeader = value;
                // At design time the value is only stored. It is applied to the grid at run time.
                if (!DesignTimeMode)
                {
                    RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.ShowGroupByHeader);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets and Sets the ShowStatusBar
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShowStatusBar")]
        [System.ComponentModel.Browsable(false)]
        public bool ShowStatusBar        
        {
            get
            {
                return m_ShowStatusBar;
            }
            set
            {
                m_ShowStatusBar = value;
                this.staAlarmStatusBar.Visible = value;
                // A resize is forced so the grid takes up or gives back the status bar's space.
                // Null sender and args are passed because the handler is called directly.
                AlarmControlGrid_Resize(null, null);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets and Sets the ShowGrid
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShowGrid")]
        [System.ComponentModel.Browsable(false)]
        public bool ShowGrid
        {
            get
            {
                return m_ShowGrid;
            }
            set
            {
                m_ShowGrid = value;
                RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.ShowGrid);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets and Sets the NoRecordMessage
        /// </summary>
        [NeedSerialize("AlarmControlGrid.NoRecordMessage")]
        [System.ComponentModel.Browsable(false)]
        public NoRecordsMessage NoRecordsMessage
        {
            get
            {
                return m_NoRecordsMessage;
            }
            set
            {
                m_NoRecordsMessage = value;                
            }
        }   

        /// <summary>
        /// Gets and Sets the ShowContextMenu
        /// </summary>
        [NeedSerialize("AlarmControlGrid.ShowContextMenu")]
        [System.ComponentModel.Browsable(false)]
        public bool ShowContextMenu
        {
            get { return m_ShowContextMenu; }
            set { m_ShowContextMenu = value; }
        }
        
        /// <summary>
        /// Gets and Sets the QueryStartup
        /// </summary>
        [NeedSerialize("AlarmControlGrid.QueryStartup")]
        [System.ComponentModel.Browsable(false)]
        public bool QueryStartup
        {
            get { return m_QueryStartup; }
            set { m_QueryStartup = value; }
        }

        /// <summary>
        /// Gets and Sets the HideErrors
        /// </summary>
        [NeedSerialize("AlarmControlGrid.HideErrors")]
        [System.ComponentModel.Browsable(false)]
        public bool HideErrors
        {
            get { return m_HideErrors; }
            set { m_HideErrors = value; }
        }

        /// <summary>
        /// Gets and Sets the RetainHidden
        /// </summary>
        [NeedSerialize("AlarmControlGrid.RetainHidden")]
        [System.ComponentModel.Browsable(false)]
        public bool RetainHidden
        {
            get { return m_RetainHidden; }
            set { m_RetainHidden = value; }
        }

        /// <summary>
        /// Gets and Sets the AutoScroll
        /// </summary>
        [NeedSerialize("AlarmControlGrid.AutoScroll")]
        [System.ComponentModel.Browsable(false)]

        public bool AutoScroll 
        {
            get { return m_AutoScroll; }
            set { m_AutoScroll = value; }
        }

        /// <summary>
        /// Gets and Sets the DisableFileBrowsing
        /// </summary>
        [NeedSerialize("AlarmControlGrid.DisableFileBrowsing")]
        [System.ComponentModel.Browsable(false)]
        public bool DisableFileBrowsing
        {
            get { return m_DisableFileBrowsing; }
            set { m_DisableFileBrowsing = value; }
        }

        /// <summary>
        /// Gets and Sets the AlaramQueryChangeAtDS
        /// </summary>
        [NeedSerialize("AlarmControlGrid.AlaramQueryChagneAtDesignTime")]
        [System.ComponentModel.Browsable(false)]
        internal bool AlaramQueryChangeAtDesignTime
        {
            get { return m_AlaramQueryChangeAtDesignTime; }
            set { m_AlaramQueryChangeAtDesignTime = value; }
        }

        /// <summary>
        /// Gets and Sets the m_SaveUserQueriesNFilters
        /// </summary>
        [NeedSerialize("AlarmControlGrid.SaveUserQueryFilter")]
        [System.ComponentModel.Browsable(false)]
        public bool SaveUserQueryFilter
        {
            get { return m_SaveUserQueriesNFilters; }
            set { m_SaveUserQueriesNFilters = value; }
        }

        /// <summary>
        /// Gets and Sets the m_SaveUserQNFPath
        /// </summary>
        [NeedSerialize("AlarmControlGrid.UserQueryFilterFilePath")]
        [System.ComponentModel.Browsable(false)]
        public string UserQueryFilterFilePath
        {
            get { return m_SaveUserQNFPath; }
            set { m_SaveUserQNFPath = value; }
        }  
      
        /// <summary>
        /// Properties "normal" means on select of a particular row, the same row is highlighted (default)
        /// Properties "highlight" meas on seelct of a row, the entire rows gets highlighted.
        /// </summary>
        [NeedSerialize("AlarmControlGrid.RowSelection")]
        [System.ComponentModel.Browsable(false)]
        public string RowSelection
        {
            get
            {
                // A null selection is read back as an empty string, so callers never see null.
                if (m_RowSelection == null)
                    return "";
                else
                    return m_RowSelection;
            }
            set
            {
                m_RowSelection = value;
                RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.RowSelection);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets and Sets the AllowColumnResize
        /// </summary>
        [NeedSerialize("AlarmControlGrid.AllowColumnResize")]
        [System.ComponentModel.Browsable(false)]
        public bool AllowColumnResize
        {
            get
            {
                return m_AllowColumnResize;
            }
            set
            {
                m_AllowColumnResize = value;
                RuntimeBehaviorManager.ChangeGridBasic(RuntimeBehaviorProperties.AllowColumnResize);
                this.Invalidate();
            }
        }

        internal int AutoResumeDurationInternal
        {
            get
            {
                return this.m_AutoResumeDuration;
            }
        }

        /// <summary>
        /// Gets and Sets the AutoResumeDuration
        /// </summary>
        [NeedSerialize("AlarmControlGrid.AutoResumeDuration")]
        [System.ComponentModel.Browsable(false)]
        public int AutoResumeDuration
        {
            get
            {
                // The stored -1 is shown to callers as 0. AutoResumeDurationInternal returns the
                // raw value, -1 included.
                if (m_AutoResumeDuration == -1)
                {                  
                    return 0;
                }
                else return m_AutoResumeDuration;
            }
            set
            {
                m_AutoResumeDuration = value;
                // A positive duration restarts the resume timer only while alarms are frozen at
                // run time. A zero duration unfreezes frozen alarms at once. A negative value only
                // stops the timer.
                if (m_AutoResumeDuration > 0 && !DesignTimeMode && m_AlarmStatusManager.IsFrozen())
                    m_TimerManager.StartAutoResumeTimer(m_AutoResumeDuration);
                else
                {
                    m_TimerManager.StopAutoResumeTimer();
                    if (m_AutoResumeDuration == 0 && !DesignTimeMode && m_AlarmStatusManager.IsFrozen())
                        m_RuntimeBehaviorManager.UnFreezeAlarms();
                }
                this.Invalidate();
            }
        }

        #region INTERNAL PROPERTIES
        /// <summary>
        /// GetColumnsManager
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal ColumnsManager ColumnsManager
        {
            get { return m_ColumnsManager; }
        }

        /// <summary>
        /// Hide Rule Manager
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal HideRuleManager HideRuleManager
        {
            get { return m_HideRuleManager; }
        }

        /// <summary>
        /// Gets Sorting Manager.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal SortingManager SortingManager
        {
            get { return m_SortingManager; }
        }

        /// <summary>
        /// Gets the Alarm Status Manager object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal AlarmStatusManager AlarmStatusManager
        {
            get { return m_AlarmStatusManager; }
        }

        /// <summary>
        /// Gets the color manager object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal ColorManager ColorManager
        {
            get { return m_ColorManager; }
        }

        /// <summary>
        /// Gets the generic grid manager object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal IGridMgr GridManager
        {
            get { return gridMgr; }
        }

        /// <summary>
        /// Gets the time format manager object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal TimeFormatManager TimeFormatManager
        {
            get { return m_TimeFormatManager; }
        }

        /// <summary>
        /// Gets RuntimeBehavior Manager.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal RuntimeBehaviorManager RuntimeBehaviorManager
        {
            get { return m_RuntimeBehaviorManager; }
        }

        /// <summary>
        /// Gets the context object used by UI classes
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal IContext UIContext
        {
            get { return m_UIContext; }
        }

        #endregion INTERNAL PROPERTIES

        /// <summary>
        /// Gets the EAC grid control
        /// </summary>
        internal UltraGrid GetGridEAC()
        {
            return grdEAC;
        }

        /// <summary>
        /// Gets the data source of the EAC grid
        /// </summary>
        internal UltraDataSource GetGridDataSource()
        {
            return ultraDataSource1;
        }

        internal AlarmStatusBar GetStatusBar()
        {
            return staAlarmStatusBar;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Check if the alarm grid is in Distribute alarm mode
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Browsable(false)]
        internal bool IsDistributeAlarm()
        {
            // Only ClientMode 1 and 2 count as distribute mode.
            if (this.ClientMode == (int)Common.Constants.AlarmControlType.CurrentAlarms || this.ClientMode == (int)Common.Constants.AlarmControlType.RecentAlarmsAndEvents)
            {
                return true;
            }
            return false;
        }

        internal void AlarmModeChanged()
        {
            // modeChanged is raised only when at least one handler is attached.
            if (null != modeChanged)
            {
                modeChanged();
            }
        }

        /// <summary>
        /// Gets the Default Column List
        /// </summary>
        internal void GetDefaultColumnList()
        {
            //First create a new configuration and new status bar messges for the default

            //Create a new ConfigInforamation becasue every time the query changes, the values have to change.
            ConfigInformation config = m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;
            if (null == config)
            {
                config = new ConfigInformation();
            }

            config.ColumnList = BuildDefaultColumnList();

            // AddParameter is only called after any existing entry under the key is deleted, so
            // the context keeps one ConfigInfo value.
            if (null != m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()))
            {
                m_UIContext.DeleteParameter(ContextKey.ConfigInfo.ToString());
            }

            m_UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), config);

            //Get the Status Bar From the Context
            StatusBarMessages message = m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()) as StatusBarMessages;
            if (null == message)
            {
                message = new StatusBarMessages();
            }
           
            if (null != m_UIContext.GetParameter(ContextKey.StatuBarMessages.ToString()))
            {
                m_UIContext.DeleteParameter(ContextKey.StatuBarMessages.ToString());
            }
            m_UIContext.AddParameter(ContextKey.StatuBarMessages.ToString(), message);
        }

        /// <summary>
        /// Pass two flags to that runtime columns list is not updated with EACDifferentiator.
        /// </summary>
        internal void UpdateColumnList()
        {
            // The runtime-mode flag is passed on only when the column details control exists. The
            // RetrieveUsingREST change is raised in both cases.
            if (this.columnsDetailsControl != null)
            {
                //Pass the flag to the column details control
                this.columnsDetailsControl.isRuntimeModeChanged = this.isRuntimeModeChanged;
            }
            OnPropertyChanged("RetrieveUsingREST");
        }

        /// <summary>
        /// Modify and Gets the Default Column List
        /// </summary>
        internal void ModifyColumnList()
        {
            //First create a new configuration and new status bar messges for the default

            //Create a new ConfigInforamation becasue every time the query changes, the values have to change.
            ConfigInformation config = m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()) as ConfigInformation;
            if (null == config)
            {
                config = new ConfigInformation();
            }


            List<Column> prevList = new List<Column>();
            prevList = config.ColumnList;

            config.ColumnList = BuildDefaultColumnList();

            // Copies the first KeptColumnCount entries of the previous column list over the freshly
            // built defaults, so those leading columns keep their earlier settings. prevList holds
            // the old list because config.ColumnList is replaced, not edited in place. Both lists
            // must hold at least KeptColumnCount entries, or the indexer throws.
            for (int col = 0; col < KeptColumnCount; col++)
            {
                config.ColumnList[col] = prevList[col];
            }

            // SingleOrDefault throws if more than one column is named InAlarm, ignoring case. When
            // no such column exists, the hide step is skipped.
            Column prevInAlarmList = config.ColumnList.SingleOrDefault(x => x.ColumnName.Equals("InAlarm", StringComparison.OrdinalIgnoreCase));
            if(prevInAlarmList!=null)
            {
                prevInAlarmList.IsVisible = false;
            }
            // Same rule for AckState: a duplicate name throws, and a missing column is skipped.
            Column prevAckStateList = config.ColumnList.SingleOrDefault(x => x.ColumnName.Equals("AckState", StringComparison.OrdinalIgnoreCase));
            if (prevAckStateList != null)
            {
                prevAckStateList.IsVisible = false;
            }

            if (null != m_UIContext.GetParameter(ContextKey.ConfigInfo.ToString()))
            {
                m_UIContext.DeleteParameter(ContextKey.ConfigInfo.ToString());
            }
            m_UIContext.AddParameter(ContextKey.ConfigInfo.ToString(), config);
        }

        internal bool IsAdvancedWithSecurityApp()
        {
            try
            {
                uint isodsEnabled;
                uint isSecurityEnabled = 0;
                string repositoryName = String.Empty;
                string Path = AlmCmtLocalization.GetIntouchPath();
                // 32767 is the buffer size given to GetPrivateProfileString, so longer repository
                // values are cut short.
                StringBuilder szReturn = new StringBuilder(32767);
                if (!string.IsNullOrEmpty(Path))
                {
                    string intouchini = System.IO.Path.Combine(Path, INTOUCH_INI);
                    isodsEnabled = NativeMethods.GetPrivateProfileInt(INTOUCH, IDEMANAGEDAPP, 0, intouchini);
                    // Only an ini value of exactly 3 leads on to the security check. Then security
                    // must be 0 and the repository name must not be empty. Any failure, including
                    // a missing path or an exception, gives false.
                    if (isodsEnabled == 3)
                    {
                        isSecurityEnabled = NativeMethods.GetPrivateProfileInt(INTOUCH, ISOSSECUIRTY, 0, intouchini);
                        if (isSecurityEnabled == 0)
                        {
                            NativeMethods.GetPrivateProfileString(INTOUCH, MODERNREPOSITORY, "", szReturn, 32767, intouchini);
                            repositoryName = szReturn.ToString();
                            return repositoryName.Length > 0;
                        }
                    }
                }
            }
            catch
            {
                // Ignore any exceptions.
            }
            return false;
        }
        
        /// <summary>
        /// The method to read the max historical alarms count from the intouch file.
        /// </summary>
        public static int ReadMaxHistoricalAlarmsCount()
        {
            // -1 is returned when the install path is empty, and is also the ini default when the
            // key is missing. Callers must treat -1 as "not set".
            int histAlarmCountFromIntrouchIni = -1;
            string Path = AlmCmtLocalization.GetIntouchPath();
            if (!string.IsNullOrEmpty(Path))
            {
                string intouchini = System.IO.Path.Combine(Path, INTOUCH_INI);
                // GetPrivateProfileInt returns an unsigned value. The cast gives back -1 for the
                // -1 default and for any stored value above int.MaxValue wraps to a negative
                // number.
                histAlarmCountFromIntrouchIni = (int)NativeMethods.GetPrivateProfileInt(INTOUCH, "MaxHistAlarmsCount", -1, intouchini);
                MessageUtil.LogTraceMessage(string.Format("MaxHistoricalAlarmsCount: {0}", histAlarmCountFromIntrouchIni));
            }
            return histAlarmCountFromIntrouchIni;
        }
       
        internal bool IsSQLInteraceEnabled()
        {
            try
            {
                Filter query = GetHistoricalQuery();
                string value = query.FilterValue;
                // The check is a plain text search for LIKE in the filter value, case ignored. A
                // null query or value throws inside the try and gives false.
                return value.ToUpper().Contains("LIKE");
            }
            catch (Exception) { }
            return false;
        }

        internal bool CanUseOldBehaviourForNewAlarmEvent()
        {
            try
            {
                uint isOldBehaviourForNewAlarmEvent;
                string Path = AlmCmtLocalization.GetIntouchPath();
                if (!string.IsNullOrEmpty(Path))
                {
                    string intouchini = System.IO.Path.Combine(Path, INTOUCH_INI);
                    isOldBehaviourForNewAlarmEvent = NativeMethods.GetPrivateProfileInt(INTOUCH, "PreviousBehaviourForNewAlarmEvent", 0, intouchini);
                    // Only the exact value 1 turns on the old behaviour. A missing key reads as 0,
                    // and any other value gives false.
                    if (isOldBehaviourForNewAlarmEvent == 1)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Ignore any exceptions.
            }
            return false;
        }
        #endregion Methods
    }
}
